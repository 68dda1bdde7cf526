/*
 * Defines the row cell for one ordered item and four nested variants that differ only in which
 * frame corners are rounded and whether the row is indented. The base constructor builds a grid
 * with an image, a title over a quantity line, and a price, binds them by property name, and wraps
 * the grid in a CustomFrame. Each variant's constructor runs after the base one, so it can adjust
 * MainFrame or remove grid children that already exist. Stacked rows join into one block, with
 * rounded corners only where a top or bottom variant is used.
 */
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Controls;
using FFImageLoading.Forms;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Settings;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Orders.Cells
{
    public class OrderItemCell : Xamarin.Forms.ViewCell
    {
        public CachedImage Image { get; set; }

        public Label Title { get; set; }

        public Label Subtitle { get; set; }

        public Label Price { get; set; }

        public Grid MainGrid { get; set; }

        public CustomFrame MainFrame { get; set; }

        public OrderItemCell()
        {
            // Disabled so the list does not treat these rows as selectable items.
            IsEnabled = false;

            // One value sets the requested and minimum width and height, keeping the image a fixed
            // 30-unit square. DownsampleToViewSize decodes the picture at that size rather than at
            // full resolution.
            var itemSize = 30;
            Image = new CachedImage
            {
                WidthRequest = itemSize,
                HeightRequest = itemSize,
                MinimumHeightRequest = itemSize,
                MinimumWidthRequest = itemSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit
            };

            /*Item Label*/
            Title = new LabelDarkPrimary()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            /*Quantity Label*/
            Subtitle = new LabelDarkSecondary()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            /*Price*/
            Price = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Fonts.LargeSize,
            };

            MainGrid = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = Layouts.PaddingHorizontal,
            };

            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

            // The auto columns at both ends size to the image and the price, and the star middle
            // column takes what remains. A long title therefore narrows its own column instead of
            // pushing the price out.
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            // Image and price each span both rows, so they sit vertically centred beside the
            // title-over-quantity pair in the middle column.
            MainGrid.Children.Add(Image, 0, 1, 0, 2);
            MainGrid.Children.Add(Title, 1, 2, 0, 1);
            MainGrid.Children.Add(Subtitle, 1, 2, 1, 2);
            MainGrid.Children.Add(Price, 2, 3, 0, 2);

            /*Main Frame*/
            MainFrame = new CustomFrame()
            {
                BackgroundColor = Colors.CommonCellBackground,
                Padding = Layouts.Padding,
                Margin = new Thickness(Layouts.Margin, 0, Layouts.Margin, 0),
                Content = MainGrid
            };

            // Bindings name properties only, so the binding context needs ImageUrl,
            // ItemDescription, Quantity, PriceTotal and CurrencyCode under those names. The names
            // are taken from two different model types.
            Image.SetBinding(CachedImage.SourceProperty, nameof(Models.Orders.OrderDetail.ImageUrl));
            Title.SetBinding(Label.TextProperty, nameof(Solnenia_MobileApiModels.ResponseModels.OrderDetailReply.ItemDescription));
            Subtitle.SetBinding(Label.TextProperty, nameof(OrderDetailReply.Quantity), stringFormat: Localization.Resources.Labels.QuantityFormat);
            // Binds the whole item (".") because the converter needs two of its properties, the
            // amount and the currency code, whose names are passed here.
            Price.SetBinding(Label.TextProperty, ".", converter: new CurrencyAmountConverter() { AmountProperty = nameof(OrderDetailReply.PriceTotal), CurrencyProperty = nameof(OrderDetailReply.CurrencyCode) });

            View = MainFrame;
        }

        /// <summary>
        /// Rounds only the top two corners, which makes this row the start of a block. MainFrame is
        /// already built by the base constructor when this runs.
        /// </summary>
        public class OrderTopItemCell : OrderItemCell
        {
            public OrderTopItemCell()
            {
                MainFrame.TopLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.TopRightCornerRadius = Layouts.FrameCornerRadius;
            }
        }
        public class OrderBottomItemCell : OrderItemCell
        {
            public OrderBottomItemCell()
            {
                MainFrame.BottomLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.BottomRightCornerRadius = Layouts.FrameCornerRadius;
            }
        }

        /// <summary>
        /// Indents a child row by four margins on the left and removes image and price, leaving
        /// title and quantity in the middle column. The emptied auto columns then take no width
        /// beyond the column spacing.
        /// </summary>
        public class OrderChildItemCell : OrderItemCell
        {
            public OrderChildItemCell()
            {
                MainFrame.Padding = new Thickness(Layouts.Margin * 4, Layouts.Margin, Layouts.Margin, Layouts.Margin);
                /*Remove unused elements*/
                MainGrid.Children.Remove(Price);
                MainGrid.Children.Remove(Image);
            }
        }

        /// <summary>
        /// Derives from the bottom variant, so it keeps the rounded bottom corners while applying
        /// the same child indent and removals as OrderChildItemCell.
        /// </summary>
        public class OrderChildItemBottomCell : OrderItemCell.OrderBottomItemCell
        {
            public OrderChildItemBottomCell()
            {
                MainFrame.Padding = new Thickness(Layouts.Margin * 4, Layouts.Margin, Layouts.Margin, Layouts.Margin);
                /*Remove unused elements*/
                MainGrid.Children.Remove(Image);
                MainGrid.Children.Remove(Price);
            }
        }
    }
}

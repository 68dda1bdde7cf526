/*
 * Builds a disabled list cell for one auto order item: a small image, the description, the
 * quantity and a currency-formatted line price, inside a frame with no vertical margin. Two nested
 * subclasses run the base constructor and then round only the top or only the bottom corners of
 * that frame. A template selector can then give the first and last rows of a group rounded ends,
 * while middle rows use the base cell unchanged.
 */
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;
using CyvaLio.Models.AutoOrders;
using CyvaLio.Settings;
using FFImageLoading.Transformations;

namespace CyvaLio.Views.AutoOrders.Cells
{
	public class AutoOrderItemCell : ViewCell
	{
        public class AutoOrderTopItemCell : AutoOrderItemCell
        {
            public AutoOrderTopItemCell()
            {
                // MainFrame already exists here because the base constructor runs before this
                // body.
                MainFrame.TopLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.TopRightCornerRadius = Layouts.FrameCornerRadius;
            }
        }

        public class AutoOrderBottomItemCell : AutoOrderItemCell
        {
            public AutoOrderBottomItemCell()
            {
                MainFrame.BottomLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.BottomRightCornerRadius = Layouts.FrameCornerRadius;
            }
        }

        public CachedImage Image { get; set; }
        public Label Title { get; set; }
        public Label Subtitle { get; set; }
        public Label Price { get; set; }
        public Grid MainGrid { get; set; }
        public CustomFrame MainFrame { get; set; }

        public AutoOrderItemCell()
        {
			// The cell is created disabled, so the list does not treat item rows as selectable.
			IsEnabled = false;

            // The image is pinned at 30 by 30 with matching minimums, and DownsampleToViewSize
            // decodes it at that size rather than at the source's full size.
            var imageSize = 30;
            Image = new CachedImage
            {
                WidthRequest = imageSize,
                HeightRequest = imageSize,
                MinimumHeightRequest = imageSize,
                MinimumWidthRequest = imageSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit
            };

            Title = new LabelDarkPrimary
            {
				VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            Subtitle = new LabelDarkSecondary
            {
				VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            Price = new LabelDarkPrimary
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = Fonts.LargeSize
            };

            MainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = Layouts.PaddingHorizontal,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)}
                }
            };

            // The image and the price each span both rows at the two ends; the title sits over the
            // subtitle in the star column between them.
            MainGrid.Children.Add(Image, 0, 1, 0, 2);
            MainGrid.Children.Add(Title, 1, 2, 0, 1);
            MainGrid.Children.Add(Subtitle, 1, 2, 1, 2);
            MainGrid.Children.Add(Price, 2, 3, 0, 2);

            // Only the horizontal margin is set, so stacked item cells meet without gaps and read
            // as one block.
            MainFrame = new CustomFrame
            {
                BackgroundColor = Colors.CommonCellBackground,
                Padding = Layouts.Padding,
                Margin = new Thickness(Layouts.Margin, 0, Layouts.Margin, 0),
                Content = MainGrid
            };

            Image.SetBinding(CachedImage.SourceProperty, nameof(AutoOrderDetailResponse.ImageUrl));
            Title.SetBinding(Label.TextProperty, nameof(AutoOrderDetailResponse.ItemDescription));
            // The quantity goes through the localized QuantityFormat string rather than a
            // converter.
            Subtitle.SetBinding(Label.TextProperty, nameof(AutoOrderDetailResponse.Quantity), stringFormat: Labels.QuantityFormat);
            // Path "." passes the whole item so the converter can pair PriceTotal with that item's
            // CurrencyCode.
            Price.SetBinding(Label.TextProperty, ".", converter: new CurrencyAmountConverter { AmountProperty = nameof(AutoOrderDetailResponse.PriceTotal), CurrencyProperty = nameof(AutoOrderDetailResponse.CurrencyCode) });

            View = MainFrame;
        }

    }
}

/*
 * Builds a list cell for one auto order: a framed grid with the order ID, next run date, status
 * and total, plus up to two short item lines. Labels bind by property name to the cell's binding
 * context, and the status text and color come from two nested converters reading the same status
 * ID. The context's Items list feeds a bindable property whose change callback rebuilds the item
 * lines each time a new list arrives, so a reused cell shows the new order's items.
 */
using System;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Settings;
using CyvaLio.Styles;
using System.Collections.Generic;

using Xamarin.Forms;

using Color = Xamarin.Forms.Color;
using SolneniaFonts = CyvaLio.Styles.Fonts;

namespace CyvaLio.Views.AutoOrders.Cells
{
    public class AutoOrderCell : ViewCell
    {
        /// <summary>
        /// Bound to the context's Items in the constructor; each new value runs
        /// OnItemsPropertyChanged, which rebuilds StackDetails.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(List<AutoOrderDetailResponse>), typeof(AutoOrderCell), default(List<AutoOrderDetailResponse>), BindingMode.OneWay, null, OnItemsPropertyChanged);

        private class AutoOrderStatusTextConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return CyvaLio.Settings.Lookups.AutoOrderStatuses.GetDescription((int)value).ToUpper();
            }

            /// <summary>
            /// The status bindings only flow from source to label, so ConvertBack is not reached.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        private class AutoOrderStatusColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Maps status 0, 1 and 2 to the active, inactive and deleted colors; any other
                // value falls back to Color.Accent, so a status of 7 yields the accent color.
                switch ((int)value)
                {
                    case 0:
                        return Colors.AutoOrderStatusActive;
                    case 1:
                        return Colors.AutoOrderStatusInactive;
                    case 2:
                        return Colors.AutoOrderStatusDeleted;
                    default:
                        return Color.Accent;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        public Label OrderId;
        public Label Date;
        public Label Status;
        public Label Total;
        public StackLayout StackDetails;
        public Grid MainGrid;
        public Frame MainFrame;

        public List<AutoOrderDetailResponse> Items
        {
            get { return (List<AutoOrderDetailResponse>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Static because BindableProperty callbacks are static; s is the cell whose Items changed
        /// and n is the new list.
        /// </summary>
        private static void OnItemsPropertyChanged(BindableObject s, object o, object n)
        {
            var cell = s as AutoOrderCell;
            var list = n as List<AutoOrderDetailResponse>;

            // A null or non-list value returns before clearing, so the labels from the previous
            // list stay on screen.
            if (cell == null || list == null)
                return;

            // Clearing first keeps labels from an earlier order out of a recycled cell.
            cell.StackDetails.Children.Clear();

            var visibleItems = 0;
            foreach (var item in list)
            {
                // Quantity uses N0, so 1200 of an item reads "1,200x" plus its description in a
                // culture with comma grouping; long lines are cut at the tail.
                var detailLabel = new LabelDarkSecondary()
                {
                    FontSize = SolneniaFonts.SmallSize,
                    Text = $"{item.Quantity:N0}x {item.ItemDescription}",
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
                cell.StackDetails.Children.Add(detailLabel);

                visibleItems++;
                // Caps the preview at two lines: a list of five items adds labels for the first
                // two and then stops.
                if (visibleItems >= 2)
                    break;
            }
        }

        public AutoOrderCell()
        {
            OrderId = new LabelDarkPrimary
            {
                FontAttributes = FontAttributes.Bold
            };

            Date = new LabelDarkSecondary
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = SolneniaFonts.SmallSize
            };

            Status = new LabelDarkPrimary
            {
                HorizontalOptions = LayoutOptions.End
            };

            Total = new LabelDarkPrimary
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End
            };

            StackDetails = new StackLayout()
            {
                Spacing = 0,
                Margin = new Thickness(Layouts.Padding.Left, 0, 0, 0)
            };

            // Three auto-height rows, with a star column beside an auto column: the left side
            // holds the ID above the item lines, and the right side stacks date, status and total.
            MainGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                }
            };

            // The arguments are left, right, top and bottom with exclusive ends, so (0, 1, 0, 1)
            // is column 0, row 0.
            MainGrid.Children.Add(OrderId, 0, 1, 0, 1);

            MainGrid.Children.Add(Date, 1, 2, 0, 1);
            MainGrid.Children.Add(Status, 1, 2, 1, 2);
            MainGrid.Children.Add(Total, 1, 2, 2, 3);

            // Spans rows 1 and 2 so the two item lines sit beside the status and total.
            MainGrid.Children.Add(StackDetails, 0, 1, 1, 3);

            MainFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = MainGrid
            };

            OrderId.SetBinding(Label.TextProperty, nameof(AutoOrderResponse.AutoOrderID), stringFormat: Labels.AutoOrderIDFormat);

            Date.SetBinding(Label.TextProperty, nameof(AutoOrderResponse.NextRunDate), converter: new DatetimeToHumanTextConverter { Parameter = DatetimeToHumanTextStyle.Long });

            // Path "." hands the whole order to the converter, which reads Total and CurrencyCode
            // by the names given.
            Total.SetBinding(Label.TextProperty, ".", converter: new CurrencyAmountConverter { AmountProperty = nameof(AutoOrderResponse.Total), CurrencyProperty = nameof(AutoOrderResponse.CurrencyCode) });
            // Text and color are two bindings on the same status ID, so both update together.
            Status.SetBinding(Label.TextProperty, nameof(AutoOrderResponse.AutoOrderStatusID), converter: new AutoOrderStatusTextConverter());
            Status.SetBinding(Label.TextColorProperty, nameof(AutoOrderResponse.AutoOrderStatusID), converter: new AutoOrderStatusColorConverter());

            // Hooks the context's Items list to ItemsProperty, which is what triggers the detail
            // rebuild.
            SetBinding(ItemsProperty, new Binding(nameof(AutoOrderResponse.Items)));

            View = MainFrame;
        }
    }
}

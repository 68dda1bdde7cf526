/*
 * Builds a list cell that summarises one order. It is a rounded frame around a three-row grid
 * showing the order number, date, status, total and up to two item lines. The cell reads
 * everything from its binding context through bindings set in the constructor. The order's Details
 * array is turned into a list and pushed into the Items bindable property, whose change callback
 * rebuilds the item lines inside StackDetails. StackDetails must exist before that binding first
 * fires, so the constructor creates it before setting the Items binding.
 */
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Orders;
using CyvaLio.Settings;
using CyvaLio.Settings.Lookups;
using CyvaLio.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace CyvaLio.Views.Orders.Cells
{
    public class OrderCell : Xamarin.Forms.ViewCell
    {
        /// <summary>
        /// Makes Items a binding target whose last argument is the change callback, run whenever a
        /// new list arrives, so the item preview is redrawn as soon as Details changes. The Details
        /// binding only converts an array of OrderDetailReply, so any other value arrives here as
        /// null.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            nameof(Items),
            typeof(List<OrderDetailReply>),
            typeof(OrderCell),
            null,
            BindingMode.OneWay,
            null,
            (s, o, n) => OnItemsPropertyChanged(s, o, n)
            );

        public List<OrderDetailReply> Items
        {
            get { return (List<OrderDetailReply>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Static because BindableProperty callbacks get the owning object as s. It clears
        /// StackDetails and adds one label per detail, stopping once two have been added. A list of
        /// five details therefore shows only its first two, and a one-item list shows one. A new
        /// value that is not a List&lt;OrderDetailReply&gt;, null included, leaves the stack
        /// untouched.
        /// </summary>
        private static void OnItemsPropertyChanged(BindableObject s, object o, object n)
        {
            OrderCell cell = s as OrderCell;
            List<OrderDetailReply> list = n as List<OrderDetailReply>;
            if (cell != null && list != null)
            {
                cell.StackDetails.Children.Clear();
                int itemsCounter = 0;
                foreach (OrderDetailReply item in list)
                {
                    // Each line reads quantity, "x", then description. N0 drops decimals and adds
                    // culture group separators, so a quantity of 1200 shows as "1,200x" in an
                    // English culture. Long descriptions are cut at the end instead of wrapping,
                    // which keeps each line to one row.
                    Label detailLabel = new LabelDarkSecondary()
                    {
                        FontSize = Fonts.SmallSize,
                        Text = String.Format("{0:N0}x {1}", item.Quantity, item.ItemDescription),
                        LineBreakMode = LineBreakMode.TailTruncation
                    };
                    cell.StackDetails.Children.Add(detailLabel);
                    itemsCounter++;
                    if (itemsCounter >= 2) break;
                }
            }
        }

        public Label OrderId;
        public Label Date;
        public Label Status;
        public Label Total;
        public StackLayout StackDetails;
        public Grid MainGrid;
        public Frame MainFrame;

        public OrderCell()
        {
            OrderId = new LabelDarkPrimary() { FontAttributes = FontAttributes.Bold };
            Date = new LabelDarkSecondary() { HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End, FontSize = Fonts.SmallSize };
            Status = new LabelDarkPrimary() { HorizontalOptions = LayoutOptions.End };
            Total = new LabelDarkPrimary() { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End };

            // For showing a few of items in the order
            StackDetails = new StackLayout() { Spacing = 0, Margin = new Thickness(Layouts.Padding.Left, 0, 0, 0) };

            // Three auto-height rows and two columns. The star column on the left holds the order
            // number and item preview. The auto column on the right sizes to the widest of date,
            // status and total, so those stay right-aligned together.
            MainGrid = new Grid() { RowSpacing = 0 };
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

            MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            MainGrid.Children.Add(OrderId, 0, 1, 0, 1);
            MainGrid.Children.Add(Date, 1, 2, 0, 1);
            MainGrid.Children.Add(Status, 1, 2, 1, 2);
            MainGrid.Children.Add(Total, 1, 2, 2, 3);

            // Spans rows 1 and 2 of the left column, so the item preview sits under the order
            // number and beside status and total.
            MainGrid.Children.Add(StackDetails, 0, 1, 1, 3);

            /*Order ID & Date*/
            OrderId.SetBinding(Label.TextProperty, nameof(OrderDetailBase.OrderID), stringFormat: Localization.Resources.Labels.OrderIDFormat);
            Date.SetBinding(Label.TextProperty, nameof(OrderDetailBase.OrderDate), converter: new DatetimeToHumanTextConverter() { Parameter = DatetimeToHumanTextStyle.Long });

            /*Total*/
            Total.SetBinding(Label.TextProperty, ".", converter: new CurrencyAmountConverter() { AmountProperty = nameof(OrderDetailBase.Total), CurrencyProperty = nameof(OrderDetailBase.CurrencyCode) });

            /*Order Status - Text*/
            Status.SetBinding(Label.TextProperty, nameof(OrderDetailBase.OrderStatusID), converter: new OrderStatusTextConverter());

            /*Order Status - Text Color*/
            Status.SetBinding(Label.TextColorProperty, nameof(OrderDetailBase.OrderStatusID), converter: new OrderStatusColorConverter());

            /*Order Details*/
            SetBinding(ItemsProperty, new Binding(nameof(OrderDetailBase.Details), converter: new ValueConverter<List<OrderDetailReply>>(details => (details as OrderDetailReply[])?.ToList())));

            // Main Frame
            MainFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = MainGrid,
            };

            // The frame, not the grid, becomes the cell's view, so its margin, padding and rounded
            // background wrap all the content.
            View = MainFrame;
        }
    }
}

/*
 * Renders one commission period as a framed card in a list, showing the period description, the
 * date range, the rounded total in its currency and a paid-status tag. The description is bound by
 * path. The other three labels are filled in code each time their binding context changes, and
 * they read the cell's own context as an ICommission. A null context shows "---" for the dates and
 * the amount, and the plain paid status.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using CyvaLio.Styles;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Utilities;
using System;
using CyvaLio.Models.Commissions.Interfaces;

namespace CyvaLio.Views.Commissions.Cells
{
    public class CommissionsViewCell : ViewCell
    {
        protected ICommission Context => BindingContext as ICommission;

        public CommissionsViewCell()
        {
            var periodDescription = new LabelDarkPrimary();
            periodDescription.SetBinding(Label.TextProperty, "Period.PeriodDescription");

            var date = new LabelDarkSecondary();
            // Child labels inherit the cell's context, so this runs again whenever the cell is
            // reused. Dates are formatted as month/day/four-digit year without zero padding.
            date.BindingContextChanged += (s, e) =>
            {
                var item = (ICommission)BindingContext;
                date.Text = item == null ? "---" : $"{item.Period.StartDate:M/d/yyyy} - {item.Period.EndDate:M/d/yyyy}";
            };

            var amount = new LabelDarkSecondary();
            amount.BindingContextChanged += (s, e) =>
            {
                var item = (ICommission)BindingContext;
                amount.Text = item == null ? "---" : GlobalUtilities.FormatCurrency(item.TotalRounded, item.CurrencyCode);
            };

            var currentPeriodIndicator = new LabelDarkHint
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            currentPeriodIndicator.BindingContextChanged += (s, e) =>
            {
                // Only a Type of exactly "RealTime" counts as the pending current period. Any
                // other value, or a null context, falls through to the paid branch.
                if (((ICommission)BindingContext)?.Type == "RealTime")
                {
                    currentPeriodIndicator.TextColor = Color.Green;
                    currentPeriodIndicator.Text = Labels.PaidPendingStatus;
                }
                else
                {
                    currentPeriodIndicator.TextColor = Colors.ForegroundAccent;
                    currentPeriodIndicator.Text = Labels.PaidStatus;
                }
            };

            // The columns split the width 4:1, so the status tag gets one fifth of the row. Each
            // row sizes to its content.
            var grid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            grid.Children.Add(periodDescription, 0, 0);
            // The tag shares row 1 with the date, which spans both columns, so long date text can
            // run underneath the tag.
            grid.Children.Add(currentPeriodIndicator, 1, 1);
            grid.Children.Add(date, 0, 1);
            grid.Children.Add(amount, 0, 2);

            Grid.SetColumnSpan(date, 2);
            Grid.SetColumnSpan(amount, 2);

            var frame = new Frame
            {
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = grid
            };

            View = frame;
        }
    }
}

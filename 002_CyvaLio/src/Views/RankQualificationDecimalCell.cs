/*
 * Builds a card cell for one rank qualification: a status icon, the description, an "actual out of
 * required" amount and a circular progress bar, laid out in a FlexLayout inside a Frame. Text and
 * progress come from bindings. The icon image and the colours are chosen in BindingContextChanged
 * handlers that read the values those bindings have just set.
 */
using CyvaLio.Controls;
using CyvaLio.Extensions;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views
{
    /// <summary>
    /// The type of cell used for listing ranks that have decimal qualifications
    /// </summary>
    public class RankQualificationDecimalCell : ViewCell
    {
        public RankQualificationDecimalCell()
        {
            // Half the standard left padding separates each text from the item before it.
            var margin = new Thickness(Layouts.Padding.Left / 2d, 0, 0, 0);
            var iconSize = 15;

            var statusIcon = new SvgIconButton { WidthRequest = iconSize, HeightRequest = iconSize, MinimumHeightRequest = iconSize, MinimumWidthRequest = iconSize, ColorToOverride = "#000000" };

            var labelDescription = new LabelDarkPrimary { Margin = margin, LineBreakMode = LineBreakMode.TailTruncation };
            labelDescription.SetBinding(Label.TextProperty, "QualificationDescription");
            
            var spanActual = new Span();
            // The 0 format shows whole numbers only: Actual 7.6 and Required 10 appear as 8, the
            // Labels.OutOF text, then 10.
            spanActual.SetBinding(Span.TextProperty, "ActualAsDecimal", stringFormat: $"{{0:0}} {Labels.OutOF}");

            var spanRequired = new Span();
            spanRequired.SetBinding(Span.TextProperty, "RequiredAsDecimal", stringFormat: $" {{0:0}} ");
            var labelAmount = new LabelDarkHint { Margin = margin, FontSize = Fonts.SmallSize, FormattedText = new FormattedString { Spans = { spanActual, spanRequired } } };

            var progress = new CircleProgressBar { BackColor = Colors.RankProgressBackground, HeightRequest = 30, WidthRequest = 30, BarWidth = 3 };
            progress.SetBinding(CircleProgressBar.ProgressProperty, "Completed");
            // Only exactly 100 counts as completed. Any other value above zero, such as 45, gets
            // the uncompleted colour, and zero or less gets the zero colour.
            progress.BindingContextChanged += (s, e) =>
                 progress.ProgressColor = progress.Progress == 100 ? Colors.RankProgressCompleted : progress.Progress > 0 ? Colors.RankProgressUncompleted : Colors.RankProgressZero;


            var wrappingLayout = new FlexLayout{ HorizontalOptions = LayoutOptions.FillAndExpand, AlignItems = FlexAlignItems.Start };

            wrappingLayout.Children.Add(statusIcon);
            wrappingLayout.Children.Add(labelDescription);
            wrappingLayout.Children.Add(labelAmount);
            wrappingLayout.Children.Add(progress);

            // The icon, amount and progress bar keep their size, so when space runs short only the
            // description shrinks and its text is tail-truncated; the amount also grows into spare
            // width.
            FlexLayout.SetShrink(statusIcon, 0);
            FlexLayout.SetShrink(progress, 0);
            FlexLayout.SetShrink(labelAmount, 0);
            FlexLayout.SetGrow(labelAmount, 1);

            statusIcon.SetBinding(VisualElement.IsEnabledProperty, "Qualifies");
            // IsEnabled carries Qualifies here and picks the complete or uncomplete icon and its
            // colour.
            statusIcon.BindingContextChanged += (s, e) =>
            {
                statusIcon.Source = statusIcon.IsEnabled ? Icons.Complete : Icons.Uncomplete;
                statusIcon.OverrideColor = statusIcon.IsEnabled ? Colors.RankIconCompletedColor : Colors.RankIconUncompletedColor;
            };

            var cellTemplate = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = wrappingLayout
            };

            View = cellTemplate;

        }
    }
}

/*
 * Renders one rank qualification as a rounded card row: a small status icon, the description, a
 * "Done" hint and a larger second status icon. The bound item's Qualifies value is bound to
 * IsEnabled on both icons and on the hint label. BindingContextChanged handlers then read that
 * flag to pick the icon sources, the first icon's color and the hint text. IsEnabled here serves
 * only to carry the flag from the binding into those handlers.
 */
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace CyvaLio.Views.Ranks
{
    public class RankQualificationBooleanCell : ViewCell
    {
        public RankQualificationBooleanCell()
        {
            // Base size: the first icon is 15 by 15 and the second 30 by 30, while the three views
            // after the first icon are offset by half the left padding.
            var dimensions = 15;
            var statusIcon = new SvgIconButton
            {
                WidthRequest = dimensions,
                HeightRequest = dimensions,
                MinimumHeightRequest = dimensions,
                MinimumWidthRequest = dimensions,
                ColorToOverride = "#000000"
            };
            var statusIcon2 = new GenericImageIcon
            {
                WidthRequest = dimensions * 2,
                HeightRequest = dimensions * 2,
                MinimumHeightRequest = dimensions * 2,
                MinimumWidthRequest = dimensions * 2,
                Margin = new Thickness(Layouts.Padding.Left / 2, 0, 0, 0)
            };

            var secondary = new LabelDarkHint
            {
                Margin = new Thickness(Layouts.Padding.Left / 2, 0, 0, 0),
                FontSize = Fonts.SmallSize
            };

            var label = new LabelDarkPrimary
            {
                Margin = new Thickness(Layouts.Padding.Left / 2, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // In this row, the icons and the hint keep their size (shrink 0), while the
            // description may shrink and tail-truncate. The hint also grows to take any leftover
            // width, which pushes the second icon to the right edge.
            FlexLayout stack = new FlexLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AlignItems = FlexAlignItems.Start,
                Children =
                {
                    statusIcon,
                    label,
                    secondary,
                    statusIcon2
                }
            };
            FlexLayout.SetShrink(statusIcon, 0);
            FlexLayout.SetShrink(statusIcon2, 0);
            FlexLayout.SetShrink(secondary, 0);
            FlexLayout.SetGrow(secondary, 1);

            // A card with a horizontal margin of Layouts.Margin and 4 above and below.
            View = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = stack
            };

            statusIcon.SetBinding(VisualElement.IsEnabledProperty, "Qualifies");
            statusIcon2.SetBinding(VisualElement.IsEnabledProperty, "Qualifies");
            label.SetBinding(Label.TextProperty, "QualificationDescription");
            secondary.SetBinding(VisualElement.IsEnabledProperty, "Qualifies");

            // These handlers run only when the binding context changes, for example when a reused
            // cell receives a new item. A later change of Qualifies on the same item updates
            // IsEnabled but not the icons or the hint text.
            statusIcon.BindingContextChanged += (s, e) =>
            {
                statusIcon.Source = (statusIcon.IsEnabled ? Icons.Complete : Icons.Uncomplete);
                statusIcon.OverrideColor = (statusIcon.IsEnabled ? Colors.RankIconCompletedColor : Colors.RankIconUncompletedColor);
            };
            secondary.BindingContextChanged += (s, e) =>
            {
                secondary.Text = secondary.IsEnabled ? Labels.Done : "";
            };
            statusIcon2.BindingContextChanged += (s, e) => {
                statusIcon2.Source = statusIcon2.IsEnabled ? Icons.Complete2 : Icons.Uncomplete2;
            };
        }
    }
}

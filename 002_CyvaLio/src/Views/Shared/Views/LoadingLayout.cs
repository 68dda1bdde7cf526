/*
 * Builds a full-width white panel with a running activity indicator centred in it; the indicator
 * is exposed through a public field.
 */
using Xamarin.Forms;

namespace CyvaLio.Views.Shared.Views
{
    public class LoadingLayout : AbsoluteLayout
    {
        public ActivityIndicator Indicator;

        public LoadingLayout()
        {
            BackgroundColor = Color.White;

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Fill;
            Padding = new Thickness(0);

            Indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // Only the position is proportional, so 0.5, 0.5 centres the indicator, while 50 by 50
            // stays a fixed size in units.
            Children.Add(Indicator, new Rectangle(0.5, 0.5, 50, 50), AbsoluteLayoutFlags.PositionProportional);
        }
    }
}

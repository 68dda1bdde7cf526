namespace CyvaLio.Views.Dashboard
{
    using CyvaLio.Controls;
    using CyvaLio.Views.Dashboard.Cells;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class DashboardView : ContentPage
    {
        /// <summary>
        /// Expression-bodied property, so every read builds a new DataTemplate; each template
        /// creates a fresh cell per item.
        /// </summary>
        private DataTemplate CarouselItemTemplate => new DataTemplate(() => new CarouselCell());

        /// <summary>
        /// Transparent 10x10 dot per carousel page.
        /// </summary>
        private DataTemplate IndicatorItemTemplate => new DataTemplate(() => new BoxView
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 10,
            HeightRequest = 10,
            BackgroundColor = Color.Transparent
        });

        private DataTemplate UpcomingUpItemTemplate => new DataTemplate(() => new UpcomingUpControl());

        private DataTemplate NewsItemTemplate => new DataTemplate(() => new DashboarNewsCell());
    }
}

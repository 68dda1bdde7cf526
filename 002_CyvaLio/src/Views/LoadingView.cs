/*
 * Shows either a looping loader image or an activity indicator and swaps between them whenever
 * UseGif changes. IsRunning starts or stops both together.
 */
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views
{
    /// <summary>
    /// The busy indicator: the animated loader image when UseGif is on, else an activity
    /// indicator.
    /// </summary>
    public class LoadingView : ContentView
    {
        /// <summary>
        /// Defaults to true, so the image is used unless UseGif is turned off.
        /// </summary>
        public static readonly BindableProperty UseGifProperty = BindableProperty.Create(nameof(UseGif), typeof(bool), typeof(LoadingView), true,
            propertyChanged: (b, o, n) => ((LoadingView)b).Update());

        readonly ActivityIndicator _indicator = new ActivityIndicator { Color = Colors.ForegroundAccent, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        readonly Image _gif = new Image { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, WidthRequest = 60, HeightRequest = 60 };

        public LoadingView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // Needed because the property-changed callback does not run for the default value, so
            // without this call nothing would be shown.
            Update();
        }

        public bool UseGif
        {
            get => (bool)GetValue(UseGifProperty);
            set => SetValue(UseGifProperty, value);
        }

        public bool IsRunning
        {
            get => _indicator.IsRunning;
            // Both are driven, so whichever one Update shows next is already in the right running
            // state.
            set
            {
                _indicator.IsRunning = value;
                _gif.IsAnimationPlaying = value;
            }
        }

        void Update()
        {
            _gif.Source = Icons.GifLoaderIcon;
            Content = UseGif ? (View)_gif : _indicator;
        }
    }
}

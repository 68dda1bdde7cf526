using CyvaLio.Converters;
using CyvaLio.Controls;
using CyvaLio.Effects.Animations;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings.Display
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageDisplayView : ContentPage
    {
        /// <summary>
        /// The colour animation runs for 500 ms on iOS and 100 ms on other platforms.
        /// </summary>
        uint animationTime = Device.RuntimePlatform == "iOS" ? 500u : 100u; 

        public ManageDisplayView()
        {
            InitializeComponent();

            // The view model gets this page so it can call the preview methods when settings
            // change.
            BindingContext = new ManageDisplayViewModel(this);
        }

        /// <summary>
        /// This is meant to change the colors of the elements of the view
        /// in a preview style, to make the change feel live and to make it
        /// looks nicer.
        /// </summary>
        /// <param name="BG">Background color.</param>
        /// <param name="MainFont">Font color from labels.</param>
        /// <param name="SecondaryFont">Font color from optional labels.</param>
        /// <param name="Cell">Background color from cell elements</param>
        /// <param name="NavBG">Background color from navigation bar.</param>
        /// <param name="HeaderText">Font color from navigation bar text.</param>
        public void PreviewStyle(Color BG, Color MainFont, Color SecondaryFont, Color Cell, Color NavBG, Color HeaderText)
        {
            // Each colour animates from the passed background to the current static style colour,
            // and every frame is written to the element's BackgroundColor.
            this.ColorTo(BG, Styles.Colors.DefaultBackground, c => this.BackgroundColor = c, animationTime);
            SettingsContainer1.ColorTo(BG, Styles.Colors.CommonCellBackground, c => SettingsContainer1.BackgroundColor = c, animationTime);
            SettingsContainer2.ColorTo(BG, Styles.Colors.CommonCellBackground, c => SettingsContainer2.BackgroundColor = c, animationTime);

            // Fresh label instances pick up the font sizes of the current style; the labels
            // already on the page keep the sizes they were built with, so their sizes are copied
            // over from these.
            var PrimaryLabel = new LabelDarkPrimary();
            var SecondaryLabel = new LabelDarkSecondary();

            // Text colours switch at once and are not animated.
            Dark1.TextColor = Styles.Colors.TextDarkPrimary;
            Dark1.FontSize = PrimaryLabel.FontSize;

            // Dark2 and Dark3 keep their fixed sizes of 12 and 18 as the small and large ends of
            // the slider, so only their colour changes.
            Dark2.TextColor = Styles.Colors.TextDarkPrimary;

            Dark3.TextColor = Styles.Colors.TextDarkPrimary;

            Switch1.titleLabel.TextColor = Styles.Colors.TextDarkPrimary;
            Switch1.subtitleLabel.TextColor = Styles.Colors.TextDarkSecondary;
            Switch1.titleLabel.FontSize = PrimaryLabel.FontSize;
            Switch1.subtitleLabel.FontSize = SecondaryLabel.FontSize;

            Switch2.titleLabel.TextColor = Styles.Colors.TextDarkPrimary;
            Switch2.subtitleLabel.TextColor = Styles.Colors.TextDarkSecondary;
            Switch2.titleLabel.FontSize = PrimaryLabel.FontSize;
            Switch2.subtitleLabel.FontSize = SecondaryLabel.FontSize;
        }

        /// <summary>
        /// Refreshes only font sizes and leaves colours as they are.
        /// </summary>
        public void PreviewFontsize()
        {
            var PrimaryLabel = new LabelDarkPrimary();
            var SecondaryLabel = new LabelDarkSecondary();

            Dark1.FontSize = PrimaryLabel.FontSize;
            Switch1.titleLabel.FontSize = PrimaryLabel.FontSize;
            Switch1.subtitleLabel.FontSize = SecondaryLabel.FontSize;
            Switch2.titleLabel.FontSize = PrimaryLabel.FontSize;
            Switch2.subtitleLabel.FontSize = SecondaryLabel.FontSize;
        }
    }
}

/*
 * Builds the enrollment page, binds it to an EnrollViewModel that holds the page, and listens for
 * a "ForceRefresh" message from ManageDisplayViewModel. On that message it reapplies the current
 * shared colours and font sizes to the named elements, then asks the view model to request its
 * enrollment source again.
 */
namespace CyvaLio.Views.Enroll
{
    using ViewModels.Enroll;
    using ViewModels.Settings;
    using Styles;
    using Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnrollView : ContentPage
    {
        public EnrollView( object Bindable = null )
        {
            InitializeComponent();

            this.BindingContext = new EnrollViewModel( this );

            // Values from Colors and Fonts are only copied onto the elements here, so a display
            // change made elsewhere appears only when this message arrives.
            MessagingCenter.Subscribe<ManageDisplayViewModel>( this, "ForceRefresh", async sender =>
            {
                BackgroundColor = Colors.DefaultBackground;
                ListItems.BackgroundColor = Colors.DefaultBackground;
                Frame1.BackgroundColor = Colors.CommonCellBackground;
                Frame2.BackgroundColor = Colors.CommonCellBackground;
                Frame3.BackgroundColor = Colors.CommonCellBackground;

                LDark1.TextColor = Colors.TextDarkPrimary;
                // The size is read from a new LabelDarkPrimary instance, so it follows whatever
                // size that label type currently sets.
                LDark1.FontSize = new LabelDarkPrimary().FontSize;

                LDark2.TextColor = Colors.TextDarkPrimary;
                LDark2.FontSize = new LabelDarkPrimary().FontSize;

                LDark3.TextColor = Colors.TextDarkPrimary;
                LDark3.FontSize = new LabelDarkPrimary().FontSize;

                LDark4.TextColor = Colors.TextDarkPrimary;
                LDark4.FontSize = new LabelDarkPrimary().FontSize;

                SD1.TextColor = Colors.TextDarkPrimary;
                // SD1 and SD2 take the large font size rather than the LabelDarkPrimary size.
                SD1.FontSize = Fonts.LargeSize;

                SD2.TextColor = Colors.TextDarkPrimary;
                SD2.FontSize = Fonts.LargeSize;

                ( BindingContext as EnrollViewModel ).RequestEnrollSource();

                chainIcon.OverrideColor = Colors.IconColor;
            } );
        }
    }
}

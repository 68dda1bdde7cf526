/*
 * Code-behind for a compiled XAML settings page that builds its controls, then binds them to a
 * privacy view model.
 */
using CyvaLio.Extensions;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagePrivacyView : ContentPage
    {
        public ManagePrivacyView()
        {
            InitializeComponent();

            // Assigned after InitializeComponent so the built controls bind to this view model,
            // which receives the page itself.
            BindingContext = new ManagePrivacyViewModel(this);
        }
    }
}

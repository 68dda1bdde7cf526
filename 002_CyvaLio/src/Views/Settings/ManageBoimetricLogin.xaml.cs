/*
 * Builds a XAML settings page and binds it to a biometric-login view model that receives the page
 * itself.
 */
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageBoimetricLogin : ContentPage
    {
        public ManageBoimetricLogin()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the view model receives a page whose XAML
            // elements already exist.
            BindingContext = new ManageBiometricLoginViewModel(this);
        }
    }
}

/*
 * Code-behind for a compiled-XAML settings page that builds its controls, then binds them to a
 * view model given this page.
 */
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageCommissionsView : ContentPage
    {
        public ManageCommissionsView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML-built controls exist when the bindings
            // resolve.
            BindingContext = new ManageCommissionsViewModel(this);
        }
    }
}

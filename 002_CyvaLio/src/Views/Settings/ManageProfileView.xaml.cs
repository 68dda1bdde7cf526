/*
 * Code-behind for a compiled XAML settings page whose constructor builds its controls, then binds
 * them to a view model given this page.
 */
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageProfileView : ContentPage
    {
        public ManageProfileView()
        {
            InitializeComponent();
            BindingContext = new ManageProfileViewModel(this);
        }
    }
}

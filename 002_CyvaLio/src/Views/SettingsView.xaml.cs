/*
 * Content page for settings whose view model receives the page itself, and which restyles itself
 * when a ForceRefresh message arrives from ManageDisplayViewModel.
 */
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentPage
    {
        public SettingsView()
        {
            InitializeComponent();
            BindingContext = new ViewModels.SettingsViewModel(this);

            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) => {
                App.UpdatePageStyle(this, GetType());
                return;
            });
        }
    }
}

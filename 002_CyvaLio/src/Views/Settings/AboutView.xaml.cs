/*
 * Page behind the compiled XAML layout; it builds the layout, then binds it to an AboutViewModel
 * that is given the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvaLio.ViewModels.Settings;

using Localization = CyvaLio.Localization.Resources;

namespace CyvaLio.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so the bindings that XAML loading creates
            // resolve against this view model.
            this.BindingContext = new AboutViewModel(this);
        }
    }
}

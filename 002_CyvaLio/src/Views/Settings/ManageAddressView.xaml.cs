/*
 * Xamarin.Forms page that binds its compiled XAML to an AddressViewModel built around this page
 * and preloaded with the given address.
 */
using CyvaLio.Controls;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.ViewModels.Addresses;

namespace CyvaLio.Views.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageAddressView : ContentPage
	{
        public ManageAddressView(Solnenia_MobileApiModels.Shared.Address address)
        {
            InitializeComponent();

            // AddressData is set by the object initializer, so it is assigned only after the
            // AddressViewModel constructor has run.
            this.BindingContext = new AddressViewModel(this)
            {
                AddressData = address
            };
        }

    }
}

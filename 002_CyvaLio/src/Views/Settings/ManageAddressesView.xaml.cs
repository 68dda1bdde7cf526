/*
 * Shows the address-management settings page, bound to a view model that is handed the page
 * itself, and chooses a list cell per item: items that are not addresses, or addresses with an
 * empty Address1, get the empty-address cell, while all others get the full address cell.
 */
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Settings 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageAddressesView : ContentPage
    {
        public ManageAddressesView()
        {
            // The binding context is set before the XAML loads, so bindings find the view model as
            // soon as they are created.
            BindingContext = new ManageAddressesViewModel(this);
            InitializeComponent();
        }
    }

    public class AddressTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AddressComplete = new DataTemplate (typeof (AddressListItemCell));
        public DataTemplate EmptyAddress = new DataTemplate (typeof (Address.Cells.EmptyAddressCell));
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not an Address, including null, becomes null here and falls through
            // to EmptyAddress.
            var address = item as Solnenia_MobileApiModels.Shared.Address;

            if (address == null) {
                return EmptyAddress;
            }

            // An address whose Address1 is "" or null is shown as empty, even if its other fields
            // are set.
            if (string.IsNullOrEmpty(address.Address1)) {
                return EmptyAddress;
            }

            return AddressComplete;
        }
    }

}

/*
 * Loads the signed-in customer's record and turns its flat main and other address fields into two
 * Address entries for a bound list. Selecting an entry opens an edit view for it. The constructor
 * queues the first load on the main thread. The hook attached to the edit view's AddressViewModel
 * reruns the load after an update, so the list stays current. IsBusy is raised while a load runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Localization.Resources;
using CyvaLio.Views.Settings;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    class ManageAddressesViewModel : ViewModelBase
    {
        public ManageAddressesViewModel(Page context) : base(context)
        {
            this.SelectedItemCommand = new Command(param => OnItemSelected(param));

            AddressesList = new ObservableCollection<Solnenia_MobileApiModels.Shared.Address>();

            // A constructor cannot await, so the load is posted to the main thread instead. Until
            // it finishes, the list is empty.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetCustomerAddresses();
            });


        }

        #region Properties
        private ObservableCollection<Solnenia_MobileApiModels.Shared.Address> _addressesList;
        public ObservableCollection<Solnenia_MobileApiModels.Shared.Address> AddressesList
        {
            get { return _addressesList; }
            set { 
                _addressesList = value;
                OnPropertyChanged("AddressesList");
            }
        }
        #endregion
        #region ItemSelectedCommand behavior
        public Command SelectedItemCommand { get; set; }
        async void OnItemSelected(object param)
        {
            try
            {
                var selectedAddress = param as Solnenia_MobileApiModels.Shared.Address;
                // Null or any non-Address parameter is ignored.
                if (selectedAddress == null) { return; }
                var view = new ManageAddressView(selectedAddress);
                (view.BindingContext as Addresses.AddressViewModel).AfterUpdateCommand = new Command(async () =>
                {
                    await GetCustomerAddresses();
                });
                await this.Navigation.PushAsync(view);
            }
            catch (Exception ex)
            {
                await this.Alert.DisplayAlert("Error", ex.Message, "Ok");
            }
        }
        #endregion
        #region Main Methods

        public async System.Threading.Tasks.Task GetCustomerAddresses()
        {
            IsBusy = true;

            // The list is cleared before the request. On failure it stays empty rather than
            // showing entries from an earlier load.
            AddressesList.Clear();

            try
            {
                // If the customer list is empty, customer is null and the next access
                // throws; that is caught below and shown as a load error.
                var customer = (await App.MobileApi.CustomerService.GetCustomers(App.Identity.CustomerID)).Customers.FirstOrDefault();

                // Both entries are added whenever the request succeeds, even if the customer has
                // no address of that kind. In that case only Type is set and the other fields keep
                // their defaults. The check uses only the first address line to decide whether the
                // rest is copied.
                var mainAddress = new Address { Type = AddressType.Main };
                if (!String.IsNullOrEmpty(customer.MainAddress1))
                {
                    mainAddress.Address1 = customer.MainAddress1;
                    mainAddress.Address2 = customer.MainAddress2;
                    mainAddress.City = customer.MainCity;
                    mainAddress.Country = customer.MainCountry;
                    mainAddress.State = customer.MainState;
                    mainAddress.Zip = customer.MainZip;
                }
                // The customer's other address is presented as the Shipping entry. It copies the
                // same six fields as the main entry.
                var otherAddress = new Address { Type = AddressType.Shipping };
                if (!String.IsNullOrEmpty(customer.OtherAddress1))
                {
                    otherAddress.Address1 = customer.OtherAddress1;
                    otherAddress.Address2 = customer.OtherAddress2;
                    otherAddress.City = customer.OtherCity;
                    otherAddress.State = customer.OtherState;
                    otherAddress.Zip = customer.OtherZip;
                    otherAddress.Country = customer.OtherCountry;
                }

                AddressesList.Add(mainAddress);
                AddressesList.Add(otherAddress);
                

            }
            catch (Exception ex)
            {
                // The exception details are dropped, and the user sees only the generic
                // load-failure message.
                await Alert.DisplayAlert(Labels.Error, Labels.UnableToLoadUserData, Labels.OK);
            }

            // IsBusy is reset after both a successful load and a caught failure.
            IsBusy = false;
        }
        #endregion
    }
}

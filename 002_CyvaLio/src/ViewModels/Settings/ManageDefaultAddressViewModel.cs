/*
 * Lists the customer's addresses for choosing one to edit. Each address is wrapped in
 * NotEmptyCustomerMailingAddress. An empty reply becomes two blank entries, one Primary and one
 * Shipping. EditCommand opens ManageAddressView for the chosen entry, and DeleteCommand first asks
 * the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Localization.Resources;
using CyvaLio.Views.Settings;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    /// <summary>
    /// Backs the default-address screen, where addresses are listed, opened for editing or deleted.
    /// </summary>
    public class ManageDefaultAddressViewModel : ViewModelBase
    {
        public ManageDefaultAddressViewModel(Page context) : base(context)
        {
            // Commands are created before GetData starts, so they exist while the list is still
            // loading.
            SaveCommand = new Command(() => SaveAsync());
            EditCommand = new Command((param) => EditAddress(param));
            DeleteCommand = new Command((param) => Delete(param));

            // GetData is not awaited, so Addresses stays null until the reply arrives.
            GetData();
        }

        public Command SaveCommand { get; set; }
        private async Task SaveAsync()
        {
            try
            {
            }
            catch
            {
            }
            finally
            {
            }
        }


        private List<object> _addresses;
        public List<object> Addresses
        {
            get
            {
                return _addresses;
            }
            set
            {
                _addresses = value;
                OnPropertyChanged("Addresses");
            }
        }

        /// <summary>
        /// An empty reply gives exactly two placeholder entries built from null data. Any exception
        /// shows the Error_GettingAddresses alert and leaves Addresses unchanged.
        /// </summary>
        private async Task GetData()
        {
            try
            {
                var addresses = await App.DataService.GetCustomerAddresses();

                if (addresses.Count == 0)
                {
                    Addresses = new List<object>();
                    Addresses.Add(new NotEmptyCustomerMailingAddress(null, AddressTypes.Primary));
                    Addresses.Add(new NotEmptyCustomerMailingAddress(null, AddressTypes.Shipping));
                    return;
                }

                // A non-empty list is wrapped too, as EditAddress and Delete expect.
                Addresses = addresses.ConvertAll(d => (object)new NotEmptyCustomerMailingAddress(d));
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert(Labels.Error, Labels.Error_GettingAddresses, Labels.OK);
            }
        }

        /// <summary>
        /// Only NotEmptyCustomerMailingAddress items open the editor. Navigation goes through
        /// Application.Current.MainPage, not through the view model's Navigation.
        /// </summary>
        public async void EditAddress(object selectedItem)
        {
            if (selectedItem is NotEmptyCustomerMailingAddress address)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ManageAddressView(address));
            }
        }

        /// <summary>
        /// Items of any other type return before the confirmation alert is shown.
        /// </summary>
        public async void Delete(object selectedItem)
        {
            if (!(selectedItem is NotEmptyCustomerMailingAddress address))
            {
                return;
            }

            var answer = await Application.Current.MainPage.DisplayAlert(Labels.DeleteAlert, Labels.DeleteAlert_AddressWillBeRemoved, Labels.Yes, Labels.Cancel);

            // DisplayAlert returns true when the Yes button is tapped.
            if (answer == true)
            {
            }
        }

    }
}

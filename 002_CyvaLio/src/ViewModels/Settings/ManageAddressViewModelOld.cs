/*
 * Two view models for customer addresses. ManageAddressesViewModel loads the customer's addresses
 * into a list, wrapping each one in NotEmptyCustomerMailingAddress. If loading fails, it shows
 * blank Primary and Shipping entries instead. ManageAddressViewModel edits one address through
 * Account, a separate AccountAddress copy. It loads countries and the regions of Account.Country,
 * then preselects the matching Country and State picker objects. Later picks write back into
 * Account.Country and Account.State, and SaveCommand sends Account to the data service.
 */
using System;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Localization.Resources;
using Xamarin.Forms;
using Solnenia_MobileApiModels.Requests.SetAccountAddress.SetAccountAddress;
using System.Linq;

namespace CyvaLio.ViewModels.Settings
{
    /// <summary>
    /// Lists the customer's addresses for the settings screen.
    /// </summary>
    public class ManageAddressesViewModel : ViewModelBase
    {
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

        public ManageAddressesViewModel(Page context) : base(context)
        {
            // GetAddresses is async void and not awaited, so the constructor returns while
            // Addresses is still null.
            GetAddresses();
        }

        private async void GetAddresses()
        {
            IsBusy = true;
            try
            {
                var addressesList = await App.DataService.GetCustomerAddresses();

                // Each reply is wrapped through the NotEmptyCustomerMailingAddress constructor and
                // boxed as object, so Addresses holds only wrapper objects.
                Addresses = addressesList.ConvertAll(d => (object)new NotEmptyCustomerMailingAddress(d));
            }
            catch (Exception)
            {
                // Any exception from the request leaves the list with exactly two entries built
                // from null data: one Primary and one Shipping.
                List<object> notEmptyAddressList = new List<object>();
                notEmptyAddressList.Add(new NotEmptyCustomerMailingAddress(null, AddressTypes.Primary));
                notEmptyAddressList.Add(new NotEmptyCustomerMailingAddress(null, AddressTypes.Shipping));
                Addresses = notEmptyAddressList;
            }

            // Reached after both the success and the catch branch, so the busy flag clears either
            // way.
            IsBusy = false;
        }
    }


    /// <summary>
    /// Edits a single address. Country and State hold the selected picker objects, while Account
    /// holds the codes that are saved.
    /// </summary>
    public class ManageAddressViewModel : ViewModelBase
    {
        public Command SaveCommand { get; set; }
        /// <summary>
        /// The data service returns a bool. On true, a confirmation alert is shown and the page
        /// pops whichever button is tapped, since the alert result is ignored. On false, the
        /// failure is tracked and a generic error alert is shown. Exceptions go to SetDataError.
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                if (await App.DataService.SetAccountAddress(new SetAccountAddressRequest { AccountAddress = Account }))
                {
                    await Application.Current.MainPage.DisplayAlert(Labels.Alert, Labels.Alert_AddressSaved, Labels.Yes, Labels.Cancel);
                    await Navigation.PopAsync();
                }
                else
                {
                    Common.Analytics.TrackException(this.GetType().FullName, "Save");
                    await Application.Current.MainPage.DisplayAlert(Labels.Error, "Something went wrong", Labels.Yes, Labels.Cancel);
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        public AccountAddress Account { get; set; }

        private List<object> _countries;
        public List<object> Countries
        {
            get
            {
                return _countries;
            }
            set
            {
                _countries = value;
                OnPropertyChanged("Countries");
            }
        }

        private List<object> _regions;
        public List<object> Regions
        {
            get
            {
                return _regions;
            }
            set
            {
                _regions = value;
                OnPropertyChanged("Regions");
            }
        }


        public ManageAddressViewModel(Page context, NotEmptyCustomerMailingAddress address) : base(context)
        {
            // The command lambda drops the Task from SaveAsync; its exceptions are handled inside
            // SaveAsync itself.
            SaveCommand = new Command(() => SaveAsync());
            OnCountrySelected = new Command((param) => GetStates(param));
            OnStateSelected = new Command((param) => SetSelectedState(param));

            // Fields are copied one by one into a new AccountAddress, so edits change Account and
            // not the passed address object; a null address throws here.
            Account = new AccountAddress
            {
                AccountAddressType = address.AccountAddressType,
                FirstName = address.FirstName,
                LastName = address.LastName,
                Company = address.Company,
                Address1 = address.Address1,
                Address2 = address.Address2,
                Address3 = address.Address3,
                City = address.City,
                State = address.State,
                Country = address.Country,
                Zip = address.Zip,
                Phone = address.Phone
            };

            // GetData is started without await, so Countries, Regions, Country and State fill in
            // after the constructor returns.
            GetData();
        }
        /// <summary>
        /// Countries are loaded first, then the regions of Account.Country. State is preselected by
        /// matching RegionCode to Account.State. For example, Account.State "CA" selects the region
        /// reply whose RegionCode is "CA"; if no region matches, State is left as it was.
        /// </summary>
        public async Task GetData()
        {
            try
            {
                var countries = await App.DataService.GetCountriesAsync();

                Countries = new List<object>(countries);


                // The regions request uses whatever Account.Country holds, before the
                // empty-country check further down.
                var states = await App.DataService.GetRegionsAsync(Account.Country);

                // Reset to an empty list first, so an empty reply leaves Regions empty rather than
                // null.
                Regions = new List<object>();

                if (states.Length > 0)
                {
                    Regions = new List<object>(states);
                    var first = Regions.FirstOrDefault(r => (r as RegionsReply).RegionCode == Account.State);

                    if(first != null)
                    {
                        State = first;
                    }
                }
                else
                {
                    // With no regions, State becomes a blank reply so the picker shows nothing
                    // selected; Account.State itself is not touched here.
                    State = new RegionsReply
                    {
                        RegionCode = string.Empty,
                        RegionName = string.Empty
                    };
                }

                if (!string.IsNullOrEmpty(Account.Country))
                {
                    // Find returns null when no CountryReply has a matching code, so Country stays
                    // null in that case.
                    Country = Countries.Find(s => (s as CountryReply).CountryCode == Account.Country);
                }

            }
            catch (Exception e)
            {
                // Properties already assigned before the failure keep their new values.
                await SetDataError(e);
            }
        }

        /// <summary>
        /// Bound to the country picker; passes the picked item to GetStates.
        /// </summary>
        public Command OnCountrySelected { get; set; }
        public object Country { get { return _country; } set { _country = value; OnPropertyChanged("Country"); } }
        private object _country;

        /// <summary>
        /// Items that are not CountryReply are ignored. The empty catch only covers the synchronous
        /// part, because GetRegionsAsync handles its own failures.
        /// </summary>
        public void GetStates(object item)
        {
            try
            {
                if (!(item is CountryReply country))
                {
                    return;
                }

                // Account.Country changes at once. Account.State keeps its old code until a region
                // is picked, or is cleared when the new country has no regions.
                Account.Country = country.CountryCode;
                // Not awaited; control returns at the first await inside GetRegionsAsync.
                GetRegionsAsync(country.CountryCode);
            }
            catch { }
        }

        /// <summary>
        /// Same rule as GetData: Regions empties, and a country with no regions gets a blank State;
        /// here Account.State is cleared too, as its code belongs to the previous country.
        /// </summary>
        public async void GetRegionsAsync(string code)
        {
            try
            {
                var regions = await App.DataService.GetRegionsAsync(code);

                Regions = new List<object>();

                if (regions.Length > 0)
                {
                    // When the new country has regions, State is not reset here, so the earlier
                    // selection stays until a region is picked.
                    Regions = new List<object>(regions);
                }
                else
                {
                    State = new RegionsReply
                    {
                        RegionCode = string.Empty,
                        RegionName = string.Empty
                    };
                    Account.State = string.Empty;
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        /// <summary>
        /// Bound to the region picker; passes the picked item to SetSelectedState.
        /// </summary>
        public Command OnStateSelected { get; set; }
        public object State { get { return _state; } set { _state = value; OnPropertyChanged("State"); } }
        private object _state;

        /// <summary>
        /// Only a RegionsReply is accepted, and only its code is copied into Account.State; the
        /// State property itself is not assigned here.
        /// </summary>
        public void SetSelectedState(object select)
        {
            try
            {
                if (!(select is RegionsReply state))
                {
                    return;
                }

                Account.State = state.RegionCode;
            }
            catch
            {

            }
        }


    }


}

/*
 * Manages how the signed-in customer is paid commissions: by check to a payee name, or by direct
 * deposit to a bank account. Loading the customer sets PayableType. The overridden
 * OnPropertyChanged turns that into SelectedPayableType, flips the Check and DirectDeposit flags
 * and, for direct deposit, fetches the stored bank details. Each BankCountry change goes through
 * the same override and reloads the region list, and switching to direct deposit also loads
 * countries. Several region requests can run at once, so a reply is kept only while its country is
 * still BankCountry. SaveAsync sends the customer update and, for direct deposit, the bank
 * details.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Models.Customers;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using WebService = CyvaLio.WebService;
using TemplatedModels = CyvaLio.Models.Enums.TemplatedModels;
using System.Linq;
using CyvaLio.ViewModels.Cells;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    public class ManageCommissionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at None, so loading a customer with any other type counts as a change and runs
        /// the picker logic. A customer whose type is None leaves the default Check state in place.
        /// </summary>
        PayableType _payableType = PayableType.None;
        string _selectedPayableType;
        /// <summary>
        /// Check mode is on until a load or the picker says otherwise, so SaveAsync takes the check
        /// branch if DirectDepositPropertyBool was never set.
        /// </summary>
        bool _checkPropertyBool = true;
        bool _directDepositPropertyBool;
        List<ListPickerItem> _pickerList;
        string _payableToName;
        string _nameOnAccount;
        string _country;
        string _bankAccountNumberDisplay;
        string _bankRoutingNumber;
        DepositAccountType _depositAccountType;
        string _bankName;
        string _bankAddress;
        string _bankCity;
        string _bankCountry;
        string _bankState;
        string _bankZip;
        string _iban;
        string _swiftCode;
        /// <summary>
        /// Both lists start empty, so pickers bound to Countries and Regions never see null before
        /// the first load.
        /// </summary>
        List<object> _countries = new List<object>();
        List<object> _regions = new List<object>();
        public Command OnCountrySelected { get; set; }
        public Command StateSelectedCommand { get; set; }

        public Command CompleteCommand { get; set; }

        public ManageCommissionsViewModel(Page context) : base(context)
        {
            // The list must exist before PopulatePayableTypeList, which adds its items in place.
            // List.Add raises no PickerList change, so both items are already there when the
            // constructor returns.
            PickerList = new List<ListPickerItem>();
            PopulatePayableTypeList();

            CompleteCommand = new Command(async () => await SaveAsync());

            OnCountrySelected = new Command(i => { GetStates(i); });
            // An item that is null or not a RegionsReply clears BankState to null.
            StateSelectedCommand = new Command(i => BankState = (i as RegionsReply)?.RegionCode);

            // Not awaited, so the constructor returns while the customer loads. The picker, the
            // flags and the bank fields settle only once PayableType is set from the reply.
            GetCustomerAsync();
        }

        #region + Properties +
        public PayableType PayableType {
            get { return _payableType; }
            set {
                if (_payableType != value) {
                    this._payableType = value;
                    // SelectedPayableType is set before the PayableType notification goes out, so
                    // when its handler parses the name back, PayableType already matches and is
                    // not set again. Example: Check to DirectDeposit sets "DirectDeposit", and the
                    // override loads bank details and flips the flags. The PayableType
                    // notification then reassigns the same string, which the setter ignores.
                    SelectedPayableType = value.ToString();
                    OnPropertyChanged("PayableType");
                }
            }
        }

        public string SelectedPayableType
        {
            get { return this._selectedPayableType; }
            set {
                if (this._selectedPayableType != value)
                {
                    this._selectedPayableType = value;
                    OnPropertyChanged("SelectedPayableType");
                }
            }
        }

        /// <summary>
        /// Every real change starts a reload of countries and of the bank country's region list on
        /// the main thread. The change notification goes out before that reload ends.
        /// </summary>
        public bool DirectDepositPropertyBool {
            get {
                return this._directDepositPropertyBool;
            }
            set {
                if (this._directDepositPropertyBool == value)
                    return;
                
                this._directDepositPropertyBool = value;
                // Countries load first so GetCountriesAsync can fill in a default BankCountry
                // before regions are requested for it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetCountriesAsync();
                    await GetRegionsAsync(BankCountry);
                });

                OnPropertyChanged("DirectDepositPropertyBool");
            }
        }

        public bool CheckPropertyBool {
            get { return this._checkPropertyBool; }
            set
            {
                if (this._checkPropertyBool == value)
                    return;

                this._checkPropertyBool = value;
                
                OnPropertyChanged("CheckPropertyBool");
            }
        }

        public List<ListPickerItem> PickerList
        {
            get {
                return _pickerList;
            }

            set {
                // Only a different list reference raises a change; adding items to the current
                // list does not.
                if (_pickerList != value)
                {
                    _pickerList = value;
                    OnPropertyChanged("PickerList");
                }
            }
        }

        public string PayableToName {
            get { return this._payableToName; }
            set {
                this._payableToName = value;
                OnPropertyChanged("PayableToName");
            }
        }

        public string NameOnAccount {
            get { return this._nameOnAccount; }
            set {
                this._nameOnAccount = value;
                OnPropertyChanged("NameOnAccount");
            }
        }

        public string Country {
            get { return this._country; }
            set {
                if (this._country != value)
                {
                    this._country = value;
                    OnPropertyChanged("Country");
                }
            }
        }

        public string BankAccountNumberDisplay {
            get { return this._bankAccountNumberDisplay; }
            set {
                this._bankAccountNumberDisplay = value;
                OnPropertyChanged("BankAccountNumberDisplay");
            }
        }

        public string BankRoutingNumber {
            get { return this._bankRoutingNumber; }
            set {
                this._bankRoutingNumber = value;
                OnPropertyChanged("BankRoutingNumber");
            }
        }

        public DepositAccountType DepositAccountType {
            get { return this._depositAccountType; }
            set {
                this._depositAccountType = value;
                OnPropertyChanged("DepositAccountType");
            }
        }

        public string BankName {
            get { return this._bankName; }
            set {
                this._bankName = value;
                OnPropertyChanged("BankName");
            }
        }

        public string BankAddress {
            get { return this._bankAddress; }
            set {
                this._bankAddress = value;
                OnPropertyChanged("BankAddress");
            }
        }

        public string BankCity {
            get { return this._bankCity; }
            set {
                this._bankCity = value;
                OnPropertyChanged("BankCity");
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment, even of the same code, raises
        /// BankCountry and, through OnPropertyChanged, starts a region reload.
        /// </summary>
        public string BankCountry {
            get { return this._bankCountry; }
            set {
                this._bankCountry = value;
                OnPropertyChanged("BankCountry");
            }
        }

        public string BankState {
            get { return this._bankState; }
            set {
                this._bankState = value;
                OnPropertyChanged("BankState");
            }
        }

        public string BankZip {
            get { return this._bankZip; }
            set {
                this._bankZip = value;
                OnPropertyChanged("BankZip");
            }
        }

        public string Iban {
            get { return this._iban; }
            set {
                this._iban = value;
                OnPropertyChanged("Iban");
            }
        }

        public string SwiftCode {
            get { return this._swiftCode; }
            set {
                this._swiftCode = value;
                OnPropertyChanged("SwiftCode");
            }
        }

        public List<object> Countries
        {
            get { return this._countries; }
            set {
                if (this._countries != value)
                {
                    this._countries = value;
                    OnPropertyChanged("Countries");
                }
            }
        }

        public List<object> Regions
        {
            get { return this._regions; }
            set {
                if (this._regions != value)
                {
                    this._regions = value;
                    OnPropertyChanged("Regions");
                }
            }
        }

        #endregion

        #region + Methods +

        void PopulatePayableTypeList()
        {
            // Values are spelled as PayableType member names, which are the strings
            // OnPropertyChanged parses and compares SelectedPayableType against.
            PickerList.Add(new ListPickerItem
            {
                Description = Localization.Resources.Labels.Checks,
                Value = "Check"
            });
            PickerList.Add(new ListPickerItem
            {
                Description = Localization.Resources.Labels.DirectDeposit,
                Value = "DirectDeposit"
            });
        }

        internal async Task GetCustomerAsync()
        {
            // IsBusy is cleared after the catch, so it goes false whether the load succeeds or
            // fails.
            IsBusy = true;

            try
            {
                var customer = await App.DataService.GetCustomerAsync(App.Identity.CustomerID);

                if (customer != null)
                {
                    // Setting PayableType here runs the whole payable-type chain in
                    // OnPropertyChanged, including the direct-deposit fetch. A null customer
                    // leaves every field untouched.
                    PayableToName = customer.PayableToName ?? string.Empty;
                    PayableType = customer.PayableType;
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsBusy = false;
        }

        /// <summary>
        /// The empty catch swallows any network error, and Regions keeps its previous list.
        /// </summary>
        public async void GetStates(object item)
        {
            try
            {
                var country = item as CountryReply;
                if (country == null)
                    return;
                
                // Setting BankCountry already starts GetRegionsAsync through OnPropertyChanged, so
                // the fetch below is a second request for the same code. Each request keeps its
                // reply only while the code is still current.
                BankCountry = country.CountryCode;

                var reply = await App.MobileApi.RegionsService.GetRegions(country.CountryCode);
                // If the user picks another country before this reply arrives, BankCountry has
                // moved on and the old list is dropped.
                if (country.CountryCode == BankCountry)
                    Regions = new List<object>(reply);
            }
            catch
            {
            }
        }

        async Task SaveAsync()
        {
            IsBusy = true;

            try
            {
                // Direct deposit wins when both flags are true. When neither is set, nothing is
                // sent and the method only toggles IsBusy.
                if (DirectDepositPropertyBool)
                {
                    // Only the type is sent on this path, not PayableToName.
                    var updateCustomerRequest = new WebService.UpdateCustomerRequest
                    {
                        CustomerID = App.Identity.CustomerID,
                        PayableType = this.PayableType
                    };

                    // The customer update is awaited first; if it throws, the bank details are
                    // never sent.
                    await App.DataService.UpdateCustomerAsync(updateCustomerRequest);

                    // The account number sent is whatever BankAccountNumberDisplay holds, which
                    // GetCustomerDirectDeposit fills from the reply's display field.
                    var directDepositRequest = new Solnenia_MobileApiModels.RequestModels.SetAccountDirectDepositMobileRequest
                    {
                        DepositAccountType = DepositAccountType,
                        NameOnAccount = NameOnAccount,
                        BankAccountNumber = BankAccountNumberDisplay,
                        BankRoutingNumber = BankRoutingNumber,
                        BankName = BankName,
                        BankAddress = BankAddress,
                        BankCountry = BankCountry,
                        BankCity = BankCity,
                        BankState = BankState,
                        BankZip = BankZip,
                        Iban = Iban,
                        SwiftCode = SwiftCode
                    };

                    await App.DataService.SetAccountDirectDepositAsync(directDepositRequest);
                }
                else if (CheckPropertyBool)
                {
                    var updateCustomerRequest = new WebService.UpdateCustomerRequest
                    {
                        CustomerID = App.Identity.CustomerID,
                        PayableToName = this.PayableToName,
                        PayableType = this.PayableType
                    };

                    await App.DataService.UpdateCustomerAsync(updateCustomerRequest);
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsBusy = false;
        }

        public async Task<bool> GetCountriesAsync()
        {
            try
            {
                var countryReply = await App.MobileApi.RegionsService.GetCountries();
                // A null or empty reply returns false and leaves Countries and BankCountry as they
                // were.
                if (countryReply == null || countryReply.Length == 0)
                {
                    return false;
                }
                else
                {
                  Countries = new List<object>(countryReply);

                if (string.IsNullOrEmpty(BankCountry)) {
                    // The default is the first list entry converted with ToString. The BankCountry
                    // setter then starts a region load for that value.
                    BankCountry = Countries.First().ToString ();
                } else {
                    // Raising an existing BankCountry again lets the country picker reselect it in
                    // the new list and, through OnPropertyChanged, reloads its regions.
                    OnPropertyChanged("BankCountry");
                }
                    return true;
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
                return false;
            }
        }

        /// <summary>
        /// An empty or null country code falls back to "US". BankState is raised again so the
        /// picker reselects the state against the new list. A reply for a country that is no
        /// longer BankCountry is dropped, so the request that finishes last doesn't decide.
        /// </summary>
        public async Task GetRegionsAsync(string countryCode)
        {
            try
            {
                // The fallback applies only to the request, because the check below compares the
                // original argument. With countryCode "" and BankCountry null, the "US" reply is
                // dropped; with null and null, it is kept.
                var reply = await App.MobileApi.RegionsService.GetRegions(!string.IsNullOrEmpty(countryCode) ? countryCode : "US");
                if (countryCode != BankCountry)
                    return;
                Regions = new List<object>(reply);
                OnPropertyChanged("BankState");
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        /// <summary>
        /// The base notification goes out first so bindings update before the follow-up work. Only
        /// PayableType, SelectedPayableType and BankCountry get extra handling. Because this is
        /// async void, the calling setter returns at the first await, so code after a property
        /// assignment can run before the regions or bank details arrive.
        /// </summary>
        protected override async void OnPropertyChanged(string name)
        {
            base.OnPropertyChanged(name);

            if (name != "PayableType" && name != "SelectedPayableType" && name != "BankCountry")
                return;

            switch (name)
            {
                case "BankCountry":
                    await GetRegionsAsync(this.BankCountry);
                    break;
                case "PayableType":
                    this.SelectedPayableType = this.PayableType.ToString();
                    break;
                case "SelectedPayableType":
                    // Turns the chosen name back into the enum. A string that names no member
                    // makes Enum.Parse throw.
                    var type = (PayableType)Enum.Parse(typeof(PayableType), this._selectedPayableType);
                    if (this.PayableType != type) {
                        this.PayableType = (PayableType)Enum.Parse (typeof(PayableType), this._selectedPayableType);
                    }

                    switch (SelectedPayableType)
                    {
                        case "DirectDeposit":
                            // Bank details are fetched before the flags flip, so the country and
                            // region reload started by DirectDepositPropertyBool already sees the
                            // stored BankCountry.
                            await GetCustomerDirectDeposit();

                            DirectDepositPropertyBool = true;
                            CheckPropertyBool = false;

                            break;
                        case "Check":
                            // Only these two names change the flags. Any other type, such as None,
                            // leaves both as they were.
                            CheckPropertyBool = true;
                            DirectDepositPropertyBool = false;

                            break;
                    }
                    break;
            }
        }

        async Task GetCustomerDirectDeposit()
        {
            IsBusy = true;

            try
            {
                // A null reply makes the first field read throw. The catch reports it, and no
                // field is updated.
                var reply = await App.MobileApi.AccountService.GetAccountDirectDeposit();

                // Missing values become empty strings so bound entries show blank rather than
                // null. BankAddress and BankCountry are copied as they are.
                NameOnAccount = reply.NameOnAccount ?? string.Empty;
                BankAccountNumberDisplay = reply.BankAccountNumberDisplay ?? string.Empty;
                BankRoutingNumber = reply.BankRoutingNumber ?? string.Empty;
                DepositAccountType = reply.DepositAccountType;
                BankName = reply.BankName ?? string.Empty;
                BankAddress = reply.BankAddress;
                // Assigning BankCountry reloads its regions through OnPropertyChanged before
                // BankState is set two lines later.
                BankCountry = reply.BankCountry;
                BankCity = reply.BankCity ?? string.Empty;
                BankState = reply.BankState ?? string.Empty;
                BankZip = reply.BankZip ?? string.Empty;
                Iban = reply.Iban ?? string.Empty;
                SwiftCode = reply.SwiftCode ?? string.Empty;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsBusy = false;
        }
        #endregion
    }
}

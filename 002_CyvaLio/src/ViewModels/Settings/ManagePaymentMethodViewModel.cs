/*
 * Edits one credit card and its billing address. The constructor starts GetData, which fills the
 * month names of the current culture and fifteen years starting with the current one. It then
 * awaits the countries and stores the card, and only after that preselects Year, Month and Country
 * from it. Picker commands write into CreditCard: the year, the month index plus one,
 * BillingCountry and BillingState. CompleteCommand validates the card, turns the number and expiry
 * into a token, sends the token request and pops to the root page on success.
 */
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Services;
using CyvaLio.Localization.Resources;
using CyvaLio.Views.Settings.Cells;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    /// <summary>
    /// Drives the screen for editing one payment method.
    /// </summary>
    public class ManagePaymentMethodViewModel : ViewModelBase
    {
        /// <summary>
        /// Validate sets this to true on every save attempt, and nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool RunValidation
        {
            get { return _runValidation; }
            set
            {
                _runValidation = value;
                OnPropertyChanged(nameof(RunValidation));
            }
        }
        private bool _runValidation;

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged(nameof(Title)); }
        }
        private string _title;

        public List<object> Countries
        {
            get { return _countries; }
            set
            {
                _countries = value;
                OnPropertyChanged("Countries");
            }
        }
        private List<object> _countries;

        public List<object> Regions
        {
            get { return _regions; }
            set
            {
                _regions = value;
                OnPropertyChanged("Regions");
            }
        }
        private List<object> _regions;

        public List<object> Months
        {
            get { return _months; }
            set
            {
                _months = value;
                OnPropertyChanged("Months");
            }
        }
        private List<object> _months;

        public List<object> Years
        {
            get { return _years; }
            set
            {
                _years = value;
                OnPropertyChanged("Years");
            }
        }
        private List<object> _years;

        public Command CurrentYearCommand { get; set; }
        /// <summary>
        /// The parameter is parsed from its string form, so "2030" gives 2030. Text that is not a
        /// number leaves ExpirationYear unchanged.
        /// </summary>
        private void SetCurrentYear(object param)
        {
            int year = Int32.MinValue;

            if (Int32.TryParse(param.ToString(), out year))
            {
                CreditCard.ExpirationYear = year;
            }
        }

        public Command CurrentMonthCommand { get; set; }
        /// <summary>
        /// The month name is looked up in the current culture's MonthNames list. For example,
        /// "March" in an English culture is at index 2, which gives 3. A name that is not found
        /// gives IndexOf -1, so the stored month becomes 0. Exceptions are swallowed.
        /// </summary>
        private void SetCurrentMonth(object param)
        {
            try
            {
                if (string.IsNullOrEmpty(param.ToString()))
                {
                    return;
                }

                CreditCard.ExpirationMonth = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.ToList().IndexOf(param.ToString()) + 1;
            }
            catch
            {

            }

        }

        /// <summary>
        /// Bound to the country picker; runs GetStates with the picked item.
        /// </summary>
        public Command OnCountrySelected { get; set; }
        /// <summary>
        /// The country code is stored once the regions arrive, so a failed request leaves the
        /// country, regions and state together. The state is reselected only if the current
        /// BillingState exists in the new country; otherwise State and BillingState keep their values.
        /// </summary>
        public async void GetStates(object item)
        {
            try
            {
                if (!(item is CountryReply country))
                {
                    return;
                }

                var states = await App.MobileApi.RegionsService.GetRegions(country.CountryCode);

                CreditCard.BillingCountry = country.CountryCode;

                Regions = new List<object>(states);

                // searh current state
                var state = Regions.FirstOrDefault(x => (x as RegionsReply).RegionCode == CreditCard.BillingState && (x as RegionsReply).CountryCode == CreditCard.BillingCountry);

                // FirstOrDefault returns null when no region matches both codes; State then keeps
                // its earlier value.
                if(state != null)
                {
                    State = state;
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }


        /// <summary>
        /// Bound to the region picker.
        /// </summary>
        public Command StateSelectedCommand { get; set; }
        /// <summary>
        /// Only a RegionsReply is accepted; its code becomes BillingState.
        /// </summary>
        private void OnStateSelected(object param)
        {
            if (!(param is RegionsReply region))
            {
                return;
            }

            CreditCard.BillingState = region.RegionCode;
        }

        /// <summary>
        /// GetData assigns the object passed to the constructor by reference, so edits change that
        /// same instance. It is null until the countries request has finished, and the picker
        /// commands read it.
        /// </summary>
        public CreditCardAccountReply CreditCard
        {
            get { return _creditCard; }
            set
            {
                _creditCard = value;
                OnPropertyChanged(nameof(CreditCard));
            }
        }
        private CreditCardAccountReply _creditCard;
        /// <summary>
        /// Year selected in the picker. It is set only when the card's year is not in the past, and
        /// otherwise stays 0.
        /// </summary>
        public int Year { get { return _year; } set { _year = value; OnPropertyChanged(nameof(Year)); } }
        private int _year;
        /// <summary>
        /// Month name selected in the picker, taken from Months.
        /// </summary>
        public string Month { get { return _month; } set { _month = value; OnPropertyChanged(nameof(Month)); } }
        private string _month;
        public object Country { get { return _country; } set { _country = value; OnPropertyChanged(nameof(Country)); } }
        private object _country;
        public object State { get { return _state; } set { _state = value; OnPropertyChanged(nameof(State)); } }
        private object _state;

        public ManagePaymentMethodViewModel(Page context, CreditCardAccountReply creditCard) : base(context)
        {

            // The card type number is cast to PaymentMethodType, and FormatPayment turns it into
            // the page title.
            Title = new FormatPayment().FormatPaymentType((Solnenia_MobileApiModels.Shared.PaymentMethodType)creditCard.CreditCardType);

            OnCountrySelected = new Command((param) => GetStates(param));
            StateSelectedCommand = new Command((param) => OnStateSelected(param));
            CompleteCommand = new Command(() => SaveAsync());
            CurrentYearCommand = new Command((param) => SetCurrentYear(param));
            CurrentMonthCommand = new Command((param) => SetCurrentMonth(param));

            // GetData is async void and not awaited, so the constructor returns before CreditCard
            // is set.
            GetData(creditCard);
        }

        private async void GetData(CreditCardAccountReply creditCard)
        {
            /* load years and months */
            GetDates();

            /* load countries from server*/
            await GetCountriesAsync();

            /* copy object with paymethod */
            CreditCard = creditCard;

            // An expired year, or the -1 marker, leaves Year at 0, so the picker shows no year.
            if (CreditCard.ExpirationYear >= DateTime.Now.Year)
            {
                Year = CreditCard.ExpirationYear;
            }

            if (CreditCard.ExpirationMonth > 0)
            {
                // ExpirationMonth 3 selects Months[2]. The range 1 to 12 is expected, and values
                // of 0 or below skip this step.
                Month = Months[CreditCard.ExpirationMonth - 1] as string;
            }

            if (!string.IsNullOrEmpty(CreditCard.BillingCountry))
            {
                // Countries are matched by code, and Country stays null when none matches or
                // the countries failed to load.
                Country = Countries?.FirstOrDefault(c => (c as CountryReply).CountryCode == CreditCard.BillingCountry);
            }
        }


        /// <summary>
        /// MonthNames holds 13 entries in cultures whose thirteenth entry is empty, and the filter
        /// drops that blank one. Years runs from the current year Y through Y+14, which is 15
        /// entries.
        /// </summary>
        private void GetDates()
        {
            Months = new List<object>(CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Where(month => !string.IsNullOrEmpty(month)));

            List<object> yearsList = new List<object>();

            int currentYear = DateTime.Now.Year;
            while (currentYear < DateTime.Now.Year + 15)
            {
                yearsList.Add(currentYear);
                currentYear++;
            }

            Years = new List<object>(yearsList);
        }

        public async Task GetCountriesAsync()
        {
            try
            {
                var countries = await App.MobileApi.RegionsService.GetCountries();

                Countries = new List<object>(countries);
            }
            catch (Exception e)
            {
                // On failure Countries stays as it was, which is null on first load.
                await SetDataError(e);
            }
        }

        public Command CompleteCommand { get; set; }
        /// <summary>
        /// Every path clears IsBusy. Validation runs first, then a token is generated from the
        /// displayed card number and expiry. Only a non-null token goes into the save request.
        /// </summary>
        private async Task SaveAsync()
        {
            IsBusy = true;

            try
            {
                if (!Validate())
                {
                    /* show alert message about error */
                    await Alert.DisplayAlert(Labels.Error, Labels.ErrorEmptyFields, Labels.OK);
                    IsBusy = false;
                    return;
                }

                /* generate payment token for payment method */
                string token = await App.MobileApi.PaymentService.GenerateCreditCardTokenAsync(CreditCard.CreditCardNumberDisplay, CreditCard.ExpirationMonth, CreditCard.ExpirationYear);

                // A null token stops the save before any account request is sent.
                if (token == null)
                {
                    await Alert.DisplayAlert(Labels.Error, Labels.Error_SavePaymentMethod, Labels.OK);
                    IsBusy = false;
                    return;
                }


                // The request carries the token in place of the card number; BillingAddress2 is
                // sent even though it is not required.
                SetAccountCreditCardTokenMobileRequest card = new SetAccountCreditCardTokenMobileRequest
                {
                    CreditCardAccountType = (Solnenia_MobileApiModels.Shared.AccountCreditCardType)CreditCard.CreditCardType,
                    CreditCardToken = token,
                    ExpirationMonth = CreditCard.ExpirationMonth,
                    ExpirationYear = CreditCard.ExpirationYear,
                    BillingName = CreditCard.BillingName,
                    BillingAddress = CreditCard.BillingAddress,
                    BillingAddress2 = CreditCard.BillingAddress2,
                    BillingCity = CreditCard.BillingCity,
                    BillingState = CreditCard.BillingState,
                    BillingCountry = CreditCard.BillingCountry,
                    BillingZip = CreditCard.BillingZip
                };

                /* save payment method */
                if (await App.DataService.SetAccountCreditCardTokenAsync(card))
                {
                    await Alert.DisplayAlert(Labels.Done, Labels.PaymentMethodSaved, Labels.OK);

                    // On success the whole navigation stack pops back to the root page.
                    await Navigation.PopToRootAsync();
                }
                else // something went wrong
                {
                    await Alert.DisplayAlert(Labels.Error, Labels.Error_SavePaymentMethod, Labels.OK);
                }

            }
            catch (Exception e)
            {
                await Alert.DisplayAlert(Labels.Error, Labels.Error_SavePaymentMethod, Labels.OK);
                IsBusy = false;
            }

            IsBusy = false;
        }


        /// <summary>
        /// RunValidation is switched on before the check, so it becomes true even when validation
        /// passes. A month or year of -1 fails, and that is the marker CustomCreditCardAccountReply
        /// sets for an incomplete card. BillingAddress2 is not required.
        /// </summary>
        private bool Validate()
        {
            RunValidation = true;

            if (CreditCard.ExpirationMonth == -1 || CreditCard.ExpirationYear == -1 ||
                        string.IsNullOrWhiteSpace(CreditCard.CreditCardNumberDisplay) || string.IsNullOrWhiteSpace(CreditCard.BillingName) ||
                        string.IsNullOrWhiteSpace(CreditCard.BillingAddress) || string.IsNullOrWhiteSpace(CreditCard.BillingCity) ||
                        string.IsNullOrWhiteSpace(CreditCard.BillingAddress) || string.IsNullOrWhiteSpace(CreditCard.BillingCity) ||
                        string.IsNullOrWhiteSpace(CreditCard.BillingState) || string.IsNullOrWhiteSpace(CreditCard.BillingCountry) ||
                        string.IsNullOrWhiteSpace(CreditCard.BillingZip))
            {
                return false;
            }

            return true;
        }


    }
}

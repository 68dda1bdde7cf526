/*
 * Drives the form for editing an address. Assigning AddressData loads the country list and selects
 * the address's country. Choosing a country writes its code into the address and loads that
 * country's regions. Choosing a region writes its code as the state. Completing the form checks
 * the required lines, saves through the customer service, tells the user the outcome, runs
 * AfterUpdateCommand and leaves the page. The loaders are async void, so they run without being
 * awaited and report failures through SetDataError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaLio.Localization.Resources;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Addresses
{
    /// <summary>
    /// The form of one of the signed-in member's addresses. The main address stays in the
    /// member's country, so its country can't be changed.
    /// </summary>
    public class AddressViewModel : ViewModelBase
    {
        /// <summary>
        /// The commands change this object in place, so the object saved is the one the page
        /// assigned.
        /// </summary>
        Address _addressData;
        List<CountryReply> _countries;
        List<RegionsReply> _regions;
        CountryReply _countryReply;
        RegionsReply _stateReply;

        public AddressViewModel(Page context) : base(context)
        {
            // A parameter that is not a CountryReply becomes null, which GetStates ignores.
            OnCountrySelected = new Command(param => GetStates(param as CountryReply));
            // A null or non-region parameter sets State to null, which OnComplete then rejects.
            // AddressData must already be assigned when a region is chosen.
            StateSelectedCommand = new Command(param => AddressData.State = (param as RegionsReply)?.RegionCode);
            CompleteCommand = new Command(() => OnComplete());
        }

        /// <summary>
        /// Setting it loads the countries, and the address's country among them.
        /// </summary>
        public Address AddressData
        {
            get => _addressData;
            set
            {
                _addressData = value;
                OnPropertyChanged(nameof(AddressData));
                OnPropertyChanged(nameof(LockFields));
                // Loading runs again on every assignment, including null. With null the countries
                // still load, but CountryReply ends up null.
                GetCountries();
            }
        }

        /// <summary>
        /// Also false when AddressData is null.
        /// </summary>
        public bool LockFields => AddressData?.Type == AddressType.Main;

        public List<CountryReply> Countries
        {
            get => _countries;
            set
            {
                _countries = value;
                OnPropertyChanged(nameof(Countries));
            }
        }

        public List<RegionsReply> Regions
        {
            get => _regions;
            set
            {
                _regions = value;
                OnPropertyChanged(nameof(Regions));
            }
        }

        /// <summary>
        /// The country of the address, among Countries.
        /// </summary>
        public CountryReply CountryReply
        {
            get => _countryReply;
            set
            {
                _countryReply = value;
                OnPropertyChanged(nameof(CountryReply));
            }
        }

        public RegionsReply StateReply
        {
            get => _stateReply;
            set
            {
                _stateReply = value;
                OnPropertyChanged(nameof(StateReply));
            }
        }

        /// <summary>
        /// Runs once the address is saved, so the list that opened the form can reload.
        /// </summary>
        public Command AfterUpdateCommand { get; set; }

        public Command OnCountrySelected { get; }
        public Command StateSelectedCommand { get; }
        public Command CompleteCommand { get; }

        async void GetCountries()
        {
            try
            {
                Countries = (await App.MobileApi.RegionsService.GetCountries()).ToList();
                // The country is matched by code, so an address whose country is not in the list
                // leaves CountryReply null.
                CountryReply = Countries.FirstOrDefault(c => c.CountryCode == AddressData?.Country);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        async void GetStates(CountryReply country)
        {
            if (country == null)
            {
                return;
            }
            // The code is written before the regions load, so the country changes even if the
            // region request fails. The old State is kept and may not be a region of the new
            // country.
            AddressData.Country = country.CountryCode;
            try
            {
                Regions = (await App.MobileApi.RegionsService.GetRegions(country.CountryCode)).ToList();
                // Reselects the stored state when the new country has a region with that code.
                // Otherwise StateReply becomes null, while AddressData.State keeps its old value.
                StateReply = Regions.FirstOrDefault(r => r.RegionCode == AddressData.State);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        /// <summary>
        /// Address2 is optional; the other lines, the country and the state are needed.
        /// </summary>
        async void OnComplete()
        {
            // IsNullOrWhiteSpace treats a value of spaces alone as missing, so a Zip of "  "
            // blocks the save.
            if (new[] { AddressData.Address1, AddressData.City, AddressData.Zip, AddressData.Country, AddressData.State }.Any(string.IsNullOrWhiteSpace))
            {
                await Alert.DisplayAlert(Labels.Alert, Labels.ErrorEmptyFields, Labels.OK);
                return;
            }

            IsBusy = true;
            try
            {
                // A false reply leaves the form open for another try. On success,
                // AfterUpdateCommand runs before the pop, while the form is still on the stack.
                if (await App.MobileApi.CustomerService.SetCustomerAddress(AddressData))
                {
                    await Alert.DisplayAlert(Labels.Done, Labels.Alert_AddressSaved, Labels.OK);
                    AfterUpdateCommand?.Execute(null);
                    await Navigation.PopAsync();
                }
                else
                {
                    await Alert.DisplayAlert(Labels.Error, Labels.Alert_GenericErrorMessage, Labels.OK);
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Reached after success, after a false reply and after an exception, because the catch
            // does not return.
            IsBusy = false;
        }
    }
}

/*
 * Drives the lead form and the contacts page that share this instance. The constructor starts
 * loading countries and, when asked, opens the contacts list. Choosing a country writes its code
 * into the lead and loads its regions, and choosing a region writes the state. Saving checks four
 * required fields, sends CurrentLead through App.MobileApi, runs ActionFinishCommand and pops the
 * form. On the contacts page, Contacts holds the full list and DisplayContacts the filtered one,
 * and a picked contact replaces CurrentLead before the page pops back. Failures from the server or
 * the contacts service go through SetDataError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.Services.MobileContacts;
using CyvaLio.Views.Leads;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Leads
{
    /// <summary>
    /// The form of a new or an edited lead, with its country and state pickers. A new lead can be
    /// filled from one of the phone's contacts, picked on the contacts page, which this model also
    /// serves.
    /// </summary>
    class AddLeadViewModel : ViewModelBase
    {
        Lead _currentLead;
        bool _runValidation;
        List<CountryReply> _countries;
        List<RegionsReply> _regions;
        List<MobileContactModel> _contacts = new List<MobileContactModel>();
        List<MobileContactModel> _displayContacts = new List<MobileContactModel>();

        public AddLeadViewModel(Page context, Lead lead, bool loadLeadsFromContacts) : base(context)
        {
            // A null lead starts an empty one; otherwise the caller's own Lead object is the one
            // the form fills and saves.
            CurrentLead = lead ?? new Lead();
            CompleteCommand = new Command(() => OnComplete());
            OnCountrySelected = new Command(param => GetStates(param as CountryReply));
            // A null or non-region parameter sets State to null.
            StateSelectedCommand = new Command(param => CurrentLead.State = (param as RegionsReply)?.RegionCode);
            TextChangedCommand = new Command(param => OnContactsSearched(param as string));
            ContactSelectedCommand = new Command(param => OnContactSelected(param as MobileContactModel));

            // Not awaited, so Countries stays null until the reply arrives, and a failure only
            // shows the generic alert.
            GetCountries();
            if (loadLeadsFromContacts)
            {
                // Posted, so the form is on the screen before the contacts page goes over it.
                Device.BeginInvokeOnMainThread(() => OpenContacts());
            }
        }

        public Lead CurrentLead
        {
            get => _currentLead;
            set
            {
                _currentLead = value;
                OnPropertyChanged(nameof(CurrentLead));
            }
        }

        /// <summary>
        /// On after the first attempt to save, so the empty required fields show.
        /// </summary>
        public bool RunValidation
        {
            get => _runValidation;
            set
            {
                _runValidation = value;
                OnPropertyChanged(nameof(RunValidation));
            }
        }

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

        public List<MobileContactModel> Contacts
        {
            get => _contacts;
            set
            {
                _contacts = value;
                OnPropertyChanged(nameof(Contacts));
            }
        }

        /// <summary>
        /// The contacts that match the search.
        /// </summary>
        public List<MobileContactModel> DisplayContacts
        {
            get => _displayContacts;
            set
            {
                _displayContacts = value;
                OnPropertyChanged(nameof(DisplayContacts));
            }
        }

        /// <summary>
        /// Runs once the lead is saved, so the page that opened the form can reload.
        /// </summary>
        public Command ActionFinishCommand { get; set; }

        public Command CompleteCommand { get; }
        public Command OnCountrySelected { get; }
        public Command StateSelectedCommand { get; }
        public Command TextChangedCommand { get; }
        public Command ContactSelectedCommand { get; }

        async void GetCountries()
        {
            try
            {
                Countries = (await App.MobileApi.RegionsService.GetCountries()).ToList();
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
            // The country code is written before the call, so the lead keeps the new country even
            // when loading its regions fails; the state chosen earlier is not cleared here.
            CurrentLead.Country = country.CountryCode;
            try
            {
                Regions = (await App.MobileApi.RegionsService.GetRegions(country.CountryCode)).ToList();
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        /// <summary>
        /// First and last name, mobile phone and e-mail are needed; the rest is optional.
        /// </summary>
        async void OnComplete()
        {
            // Set before the check so the fields stay marked after the alert; this model never
            // turns it off again.
            RunValidation = true;
            // Whitespace counts as empty, so a FirstName of "  " stops the save.
            if (new[] { CurrentLead.FirstName, CurrentLead.LastName, CurrentLead.MobilePhone, CurrentLead.Email }.Any(string.IsNullOrWhiteSpace))
            {
                await Alert.DisplayAlert(Labels.Alert, Labels.ErrorEmptyFields, Labels.OK);
                return;
            }

            IsBusy = true;
            try
            {
                // A false reply shows the generic error and leaves the form open for another try.
                if (await App.MobileApi.LeadsService.SaveLead(CurrentLead))
                {
                    // Runs before the pop, so the opening page reloads while this form is still on
                    // the stack.
                    ActionFinishCommand?.Execute(null);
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
            // Reached on success, on a false reply and after an exception; on success the page has
            // already been popped.
            IsBusy = false;
        }

        async void OpenContacts()
        {
            try
            {
                // DisplayContacts starts as the very same list object as Contacts, until the first
                // search replaces it.
                Contacts = await DependencyService.Get<IContactsList>().GetContacts();
                DisplayContacts = Contacts;
                // The contacts page binds to this instance, so its search and selection commands
                // act on this form's lead.
                await Navigation.PushAsync(new AddLeadFromContactsView { BindingContext = this });
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        void OnContactsSearched(string text)
        {
            // Empty or whitespace text restores the whole list; otherwise the trimmed text is
            // matched anywhere in DisplayName, ignoring case, so "ann" matches "Joanne Smith". A
            // contact with a null DisplayName never matches.
            DisplayContacts = string.IsNullOrWhiteSpace(text)
                ? Contacts
                : Contacts.Where(c => c.DisplayName?.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        /// <summary>
        /// Fills the form from the contact, its name split at the first space, and goes back to
        /// the form.
        /// </summary>
        async void OnContactSelected(MobileContactModel contact)
        {
            if (contact == null)
            {
                return;
            }
            // A count of 2 keeps everything after the first space together: "Mary Ann Lee" gives
            // "Mary" and "Ann Lee". A single word "Mary" leaves one part, so LastName comes from
            // contact.LastName, and a null DisplayName gives an empty FirstName.
            var names = (contact.DisplayName ?? string.Empty).Split(new[] { ' ' }, 2);
            // A new Lead replaces the current one, so anything typed before is dropped, and
            // Country and State are not set here.
            CurrentLead = new Lead
            {
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : contact.LastName,
                Phone = contact.MainPhone,
                MobilePhone = string.IsNullOrEmpty(contact.MobilePhone) ? contact.MainPhone : contact.MobilePhone,
                Email = contact.EMail
            };
            // Pops the contacts page, which leaves the user on the form showing the new lead.
            await Navigation.PopAsync();
        }
    }
}

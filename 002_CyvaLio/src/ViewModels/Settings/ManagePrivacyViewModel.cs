/*
 * Opens the privacy policy page for the signed-in customer's country. The constructor fills a
 * table from country code to the URL's locale segment. The command builds the URL from that table,
 * falling back to the "us" segment, and hands it to the device to open.
 */
using System;
using System.Collections.Generic;
using CyvaLio.Localization;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using CyvaLio.Views;

namespace CyvaLio.ViewModels.Settings {
    class ManagePrivacyViewModel : ViewModelBase {
        public Command PrivacyCommand { get; set; }
        private Dictionary<string, string> _privacyCountryCodes;
        public ManagePrivacyViewModel (Page context) : base (context) {

            PrivacyCommand = new Command (() => OnPrivacyButtonClicked ());
            GetPrivacyCountryCodes ();
        }

        private void OnPrivacyButtonClicked () {
            // Any failure, from building the URL to opening it, is swallowed with no message.
            try {
                Device.OpenUri (new Uri (GetPrivacyUrlByCountry (App.Identity.Country)));
            } catch (Exception) {
                
            }
        }

        void GetPrivacyCountryCodes () {
            _privacyCountryCodes = new Dictionary<string, string> ();
            _privacyCountryCodes.Add ("ZA", "za");
            _privacyCountryCodes.Add ("BW", "bw");
            _privacyCountryCodes.Add ("LS", "ls");
            _privacyCountryCodes.Add ("NA", "na");
            _privacyCountryCodes.Add ("SZ", "sz");
            _privacyCountryCodes.Add ("NG", "ng");
            _privacyCountryCodes.Add ("GH", "gh");
            // Several codes share another country's page: CI, CM and TG all map to "gh".
            _privacyCountryCodes.Add ("CI", "gh");
            _privacyCountryCodes.Add ("CM", "gh");
            _privacyCountryCodes.Add ("TG", "gh");
            _privacyCountryCodes.Add ("TZ", "tz");
            _privacyCountryCodes.Add ("UG", "ug");
            _privacyCountryCodes.Add ("KE", "ke");
            _privacyCountryCodes.Add ("US", "us");
            _privacyCountryCodes.Add ("CA", "ca");
        }

        string GetPrivacyUrlByCountry (string country) {
            string url = "https://www.company-site.example/en-{0}/Policy/Privacy/";

            // The lookup is case-sensitive with the default comparer, so "za" misses and falls
            // back to "us". A null country makes ContainsKey throw, which the caller's empty catch
            // absorbs, so nothing opens.
            if (_privacyCountryCodes.ContainsKey (country)) {
                return string.Format (url, _privacyCountryCodes[country]);
            }
            return string.Format (url, "us");
        }
    }
}

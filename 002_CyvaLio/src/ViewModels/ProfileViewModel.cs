/*
 * Loads one customer's profile for display and handles the actions offered on it. The constructor
 * wires each command to its handler and then starts GetUserData without awaiting it. GetUserData
 * fetches the customer record, an enroller or sponsor record, avatar URLs and up to three
 * rank-progress entries, then sets the flags the view binds to. Every bindable property raises a
 * change notification when set, so assigning a new record or image refreshes the page. The
 * handlers read CustomerData, so they depend on the load having finished. Two MessagingCenter
 * subscriptions refresh the avatar and the record after the settings and manage-profile screens
 * report a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Ranks;
using CyvaLio.Models;
using CyvaLio.Settings.Lookups;
using CyvaLio.Utilities;
using CyvaLio.Services.WhatsApp;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views.CustomerWall;
using CyvaLio.Views.Profile;
using CyvaLio.Views.Ranks;
using CyvaLio.Views.Settings;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    class ProfileViewModel : ViewModelBase
    {
        private CustomerReply _customerData;
        /// <summary>
        /// Holds the enroller's record when enroller and sponsor are the same nonzero ID, and the
        /// sponsor's record otherwise; it stays null when the sponsor ID is not positive.
        /// </summary>
        private CustomerReply _enrollerData;
        private string _customerImage;
        private string _enrollerImage;
        /// <summary>
        /// Rank1 to Rank3 hold, in list order, the first three ranks above the current one whose
        /// progress is below 100 percent; any slot with no such rank stays null.
        /// </summary>
        private CustomerRankProgress _rank1;
        private CustomerRankProgress _rank2;
        private CustomerRankProgress _rank3;

        /// <summary>
        /// True only when the profile shown belongs to the signed-in customer; OnImageClicked
        /// checks it before offering avatar changes.
        /// </summary>
        private bool _isEnableEditing;
        private bool _hasEnrollerData;
        private bool _isDistributorCustomer;

        public CustomerReply CustomerData
        {
            get => _customerData;
            set
            {
                _customerData = value;
                OnPropertyChanged(nameof(CustomerData));
            }
        }

        public CustomerReply EnrollerData
        {
            get => _enrollerData;
            set
            {
                _enrollerData = value;
                OnPropertyChanged(nameof(EnrollerData));
            }
        }

        public string CustomerImage
        {
            get => _customerImage;
            set
            {
                _customerImage = value;
                OnPropertyChanged(nameof(CustomerImage));
            }
        }

        public string EnrollerImage
        {
            get => _enrollerImage;
            set
            {
                _enrollerImage = value;
                OnPropertyChanged(nameof(EnrollerImage));
            }
        }

        public CustomerRankProgress Rank1
        {
            get => _rank1;
            set
            {
                _rank1 = value;
                OnPropertyChanged(nameof(Rank1));
            }
        }

        public CustomerRankProgress Rank2
        {
            get => _rank2;
            set
            {
                _rank2 = value;
                OnPropertyChanged(nameof(Rank2));
            }
        }

        public CustomerRankProgress Rank3
        {
            get => _rank3;
            set
            {
                _rank3 = value;
                OnPropertyChanged(nameof(Rank3));
            }
        }

        public bool IsEnableEditing
        {
            get => _isEnableEditing;
            set
            {
                _isEnableEditing = value;
                OnPropertyChanged(nameof(IsEnableEditing));
            }
        }

        public bool HasEnrollerData
        {
            get => _hasEnrollerData;
            set
            {
                _hasEnrollerData = value;
                OnPropertyChanged(nameof(HasEnrollerData));
            }
        }

        public bool IsDistributorCustomer
        {
            get => _isDistributorCustomer;
            set
            {
                _isDistributorCustomer = value;
                OnPropertyChanged(nameof(IsDistributorCustomer));
            }
        }

        Rank rank = new Rank();

        /// <summary>
        /// GetUserData runs synchronously up to its first await, so IsBusy is already true when the
        /// constructor returns, while the data is still arriving.
        /// </summary>
        public ProfileViewModel(Page context, int customerID) : base(context)
        {
            OpenRanksCommand = new Command(() =>
                 OnOpenRanks());

            OpenMangerProfileCommand = new Command(() =>
                OnOpenManagerProfile());

            ProfilePhoneItemCommand = new Command<object>((param) =>
                OnProfilePhoneItemClicked(param));

            ProfileMailItemCommand = new Command<object>((param) =>
                OnProfileMailItemClicked(param));

            ProfileAddressItemCommand = new Command<object>((param) =>
                OnProfileAddressItemClicked(param));

            ImageClickedCommand = new Command(() => OnImageClicked());

            OpenEnrollerCommand = new Command(() => OnEnrollerClicked());

            OpenRecentActivityCommand = new Command(() => OnRecentActivityClicked());

            OpenProfileWebCommand = new Command(() => OnProfileWebClicked());

            // A customerID of 0 loads the signed-in customer, because GetUserData substitutes
            // App.Identity.CustomerID.
            GetUserData(customerID);
            // The subscriptions are registered while the load may still be running, which is why
            // each handler checks CustomerData for null first.
            InitMessagingCenter();
        }

        /// <summary>
        /// Being async void, this cannot be awaited by callers; progress shows through IsBusy and
        /// exceptions go to SetDataError.
        /// </summary>
        public async void GetUserData(int customerID = 0)
        {
            if (customerID == 0)
            {
                customerID = App.Identity.CustomerID;
            }

            IsBusy = true;

            try
            {
                //Init CustomerData info
                var customerInfo = await App.MobileApi.CustomerService.GetCustomers(customerID);
                // Only the first customer in the reply is used; an empty list leaves CustomerData
                // null, which the next block handles.
                CustomerData = customerInfo.Customers.FirstOrDefault();

                if (CustomerData == null)
                {
                    IsBusy = false;
                    Alert.DisplayAlert(Labels.Error, Labels.UnableToLoadUserData, Labels.OK);

                    // A page is popped only when another page lies beneath it, so a profile opened
                    // as the root page is not removed.
                    if (Navigation.NavigationStack.Count > 1)
                        await Navigation.PopAsync();

                    return;
                }

                // The reply carries only RankId, so a Rank object is built here with a localized
                // description for the views that bind to Rank, which are then told of it.
                CustomerData.Rank = new Rank();
                CustomerData.Rank.RankID = CustomerData.RankId;
                // The description lookup is keyed by both RankId and CustomerType.
                CustomerData.Rank.RankDescription = CyvaLio.Settings.Lookups.Ranks.GetDescription(CustomerData.RankId, CustomerData.CustomerType);
                OnPropertyChanged(nameof(CustomerData));

                //Init CustomerData image
                CustomerImage = GlobalUtilities.GetCustomerAvatarUrl(CustomerData.CustomerId, GlobalUtilities.AvatarType.Large);

                //Init EnrollerData info
                if (CustomerData.EnrollerId == CustomerData.SponsorId && CustomerData.EnrollerId != 0)
                {
                    // Reached when enroller and sponsor share a nonzero ID; otherwise the sponsor
                    // is loaded if its ID is positive. For example, enroller 120 with sponsor 120
                    // loads 120, enroller 120 with sponsor 95 loads 95, and both 0 loads nothing.
                    customerInfo = await App.MobileApi.CustomerService.GetCustomers(CustomerData.EnrollerId);
                    EnrollerData = customerInfo.Customers.FirstOrDefault();
                }
                else if (CustomerData.SponsorId > 0)
                {
                    customerInfo = await App.MobileApi.CustomerService.GetCustomers(CustomerData.SponsorId);
                    EnrollerData = customerInfo.Customers.FirstOrDefault();
                }

                //Init EnrollerData image
                if (EnrollerData != null)
                    EnrollerImage = GlobalUtilities.GetCustomerAvatarUrl(EnrollerData.CustomerId, GlobalUtilities.AvatarType.Default);

                //Init Rank info
                var ranks = await App.DataService.GetCustomerRanksProgress(customerID);

                // Entries are taken in the order returned. Example: at current rank 3, entries (2,
                // 100%), (4, 60%), (5, 100%), (6, 10%), (7, 0%), (8, 0%) give Rank1=4, Rank2=6 and
                // Rank3=7, and 8 hits the break.
                foreach (var r in ranks)
                {
                    if (r.Progress < 100.0M && r.RankID > CustomerData.RankId)
                    {
                        if (Rank1 == null)
                            Rank1 = r;
                        else if (Rank2 == null)
                            Rank2 = r;
                        else if (Rank3 == null)
                            Rank3 = r;
                        else
                            break;
                    }
                }

                // These flags are set only after every fetch has succeeded; an exception earlier
                // leaves them at their previous values.
                IsEnableEditing = CustomerData.CustomerId == App.Identity.CustomerID;
                HasEnrollerData = EnrollerData != null;
                IsDistributorCustomer = CustomerData.CustomerType == Models.Customers.CustomerType.Distributor;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            // Runs after both success and a failure, once its alert is answered, so the busy
            // indicator is always cleared. The not-found path clears it early before the alert.
            IsBusy = false;
        }

        /// <summary>
        /// Each handler ignores the message unless the loaded profile is the signed-in customer's,
        /// so viewing someone else's profile is unaffected.
        /// </summary>
        private void InitMessagingCenter()
        {
            MessagingCenter.Subscribe<SettingsViewModel>(this, "AvatarUpdated", (sender) => {
                if (CustomerData != null && CustomerData.CustomerId == App.Identity.CustomerID)
                {
                    // The extra true argument is passed only on this refresh after an avatar
                    // change; the initial load in GetUserData omits it.
                    CustomerImage = GlobalUtilities.GetCustomerAvatarUrl(CustomerData.CustomerId, GlobalUtilities.AvatarType.Large, true);
                }
            });
            // The handler is async, so a failed refetch is caught here and passed to SetDataError
            // rather than escaping the messaging callback.
            MessagingCenter.Subscribe<ManageProfileViewModel>(this, "InfoUpdated", async (sender) => {
                if (CustomerData != null && CustomerData.CustomerId == App.Identity.CustomerID)
                {
                    try
                    {
                        var customerInfo = await App.MobileApi.CustomerService.GetCustomers(CustomerData.CustomerId);
                        // This replaces CustomerData with a fresh record, which takes the Rank object
                        // that GetUserData built; an empty reply keeps the old record.
                        var customer = customerInfo.Customers.FirstOrDefault();
                        if (customer != null)
                        {
                            customer.Rank = CustomerData.Rank;
                            CustomerData = customer;
                        }
                    }
                    catch (Exception e)
                    {
                        await SetDataError(e);
                    }
                }
            });
        }

        public Command OpenMangerProfileCommand { get; set; }
        /// <summary>
        /// The page is passed as a factory delegate inside a NavigationListItem rather than pushed
        /// on this view model's Navigation.
        /// </summary>
        void OnOpenManagerProfile()
        {
            var listItem = new NavigationListItem()
            {
                Page = () => new ManageProfileView()
            };
            App.NavigatePage(listItem);
        }

        public Command OpenRanksCommand { get; set; }
        /// <summary>
        /// The customer is fetched again through DataService to build the "First Last" title for
        /// RanksView. A null CustomerData or a failed fetch throws inside the try and goes to
        /// SetDataError.
        /// </summary>
        async void OnOpenRanks()
        {
            try
            {
                var customer = await App.DataService.GetCustomerAsync(CustomerData.CustomerId, false);
                await Navigation.PushAsync(new RanksView(CustomerData.CustomerId, $"{customer.FirstName} {customer.LastName}"));
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        public Command ProfilePhoneItemCommand { get; set; }
        /// <summary>
        /// The parameter is the tapped GenericGridSection, and its Subtitle holds the phone number;
        /// a blank subtitle ends the handler before any sheet is shown.
        /// </summary>
        public async void OnProfilePhoneItemClicked(object param)
        {
            var content = param as GenericGridSection;
            if (String.IsNullOrWhiteSpace(content.Subtitle))
            {
                return;
            }

            var launchOption = string.Empty;
            // WhatsApp is offered only outside the America and Oceania regions, the same split
            // ShowPhoneOptions uses in QuickReportViewModel.
            if (!App.Identity.IsAmericaCustomer() && !App.Identity.IsOceaniaCustomer())
            {
                var options = new string[] { Labels.Call, Labels.Message, Labels.WhatsApp };
                launchOption = await Alert.DisplayActionSheet(CustomerData.NameSuffix, Labels.Cancel, null, options);
            }
            else
            {
                var options = new string[] { Labels.Call, Labels.Message };
                launchOption = await Alert.DisplayActionSheet(CustomerData.NameSuffix, Labels.Cancel, null, options);
            }

            // The choice is matched against the same localized labels that built the sheet, so
            // Cancel or a dismissed sheet matches no branch and nothing happens.
            if (launchOption == Labels.Call)
            {
                try
                {
                    // A number that cannot form a valid Uri, or a device that cannot open it,
                    // throws here, and the empty catch turns the tap into a no-op.
                    Device.OpenUri(new Uri($"tel:{content.Subtitle}"));
                }
                catch { }
            }
            else if (launchOption == Labels.Message)
            {
                try
                {
                    Device.OpenUri(new Uri($"sms:{content.Subtitle}"));
                }
                catch { }
            }
            else if (launchOption == Labels.WhatsApp)
            {
                try
                {
                    // The service is resolved on each tap; with no platform registration Get
                    // returns null and the tap is ignored.
                    var whatsAppService = DependencyService.Get<IWhatsApp>();
                    if (whatsAppService != null)
                    {
                        whatsAppService.OpenChat(content.Subtitle, string.Empty);
                    }
                }
                catch { }
            }
        }

        public Command ImageClickedCommand { get; set; }
        /// <summary>
        /// The avatar sheet is shown by a new SettingsViewModel; the AvatarUpdated subscription in
        /// InitMessagingCenter listens for messages from that type to refresh CustomerImage.
        /// </summary>
        async void OnImageClicked()
        {
            if (!IsEnableEditing)
                return;

            var settingsViewModel = new SettingsViewModel(context);
            settingsViewModel.PresentAvatarOptions();
        }

        public Command ProfileMailItemCommand { get; set; }
        async void OnProfileMailItemClicked(object param)
        {
            var content = param as GenericGridSection;
            if (String.IsNullOrWhiteSpace(content.Subtitle))
            {
                return;
            }

            try
            {
                // The subtitle is placed unescaped after mailto:, and any Uri or launch failure is
                // swallowed.
                Device.OpenUri(new Uri($"mailto:{content.Subtitle}"));
            }
            catch { }
        }

        public Command ProfileAddressItemCommand { get; set; }
        async void OnProfileAddressItemClicked(object param)
        {
            var content = param as GenericGridSection;
            // A profile that could not load has no addresses to offer.
            if (CustomerData == null)
            {
                return;
            }

            // A subtitle equal to the NoAddressesFound label marks a row with no address; only the
            // owner is offered a new one.
            if (content.Subtitle == Labels.NoAddressesFound)
            {
                if (CustomerData.CustomerId != App.Identity.CustomerID)
                {
                    return;
                }

                var result = await Alert.DisplayActionSheet(content.Subtitle, Labels.Cancel, null, Labels.NewAddress);

                if (result == Labels.NewAddress)
                {
                    // The row title selects the type: the MainAddress label gives Main, the
                    // MailAddress label gives Mail, and any other title gives Other. The new
                    // Address carries only that type.
                    var addressType = content.Title == Labels.MainAddress ? AddressType.Main : content.Title == Labels.MailAddress ? AddressType.Mail : AddressType.Other;
                    var address = new Address()
                    {
                        Type = addressType
                    };

                    await Navigation.PushAsync(new ManageAddressView(address));
                }
            }
            else
            {
                // Viewing is always offered, and editing is added only on the owner's own profile.
                var list = new List<string>() { Labels.ViewAddress };
                if (CustomerData.CustomerId == App.Identity.CustomerID)
                {
                    list.Add(Labels.EditAddress);
                }

                var option = await Alert.DisplayActionSheet(content.Subtitle, Labels.Cancel, null, list.ToArray());

                if (option == Labels.ViewAddress)
                {
                    try
                    {
                        // The same title mapping picks which full address string is shown on the
                        // map.
                        var value = content.Title == Labels.MainAddress ? CustomerData.FullMainAddress : content.Title == Labels.MailAddress ? CustomerData.FullMailAddress : CustomerData.FullOtherAddress;
                        // The address is escaped for the query, so a '#' or '&' in it stays part of it.
                        var provider = Device.RuntimePlatform == Device.iOS ? "apple" : "google";
                        var url = string.Format("http://maps.{0}.com/maps?q={1}", provider, Uri.EscapeDataString(value));
                        Device.OpenUri(new Uri(url));
                    }
                    catch { }
                }
                else if (option == Labels.EditAddress)
                {
                    // GetAddressByType returns null for any title other than the three address
                    // labels, and in that case the edit is dropped.
                    var address = GetAddressByType(content.Title);
                    if (address == null)
                    {
                        return;
                    }

                    await Navigation.PushAsync(new ManageAddressView(address));
                }
            }
        }

        /// <summary>
        /// Copies the six fields of the matching address out of CustomerData into a new Address, so
        /// changes made in the editor do not alter CustomerData's fields.
        /// </summary>
        Address GetAddressByType(string type)
        {
            if (type == Labels.MainAddress)
                return new Address()
                {
                    Address1 = CustomerData.MainAddress1,
                    Address2 = CustomerData.MainAddress2,
                    City = CustomerData.MainCity,
                    State = CustomerData.MainState,
                    Zip = CustomerData.MainZip,
                    Country = CustomerData.MainCountry,
                    Type = AddressType.Main
                };

            if (type == Labels.MailAddress)
                return new Address()
                {
                    Address1 = CustomerData.MailAddress1,
                    Address2 = CustomerData.MailAddress2,
                    City = CustomerData.MailCity,
                    State = CustomerData.MailState,
                    Zip = CustomerData.MailZip,
                    Country = CustomerData.MailCountry,
                    Type = AddressType.Mail
                };

            if (type == Labels.OtherAddress)
                return new Address()
                {
                    Address1 = CustomerData.OtherAddress1,
                    Address2 = CustomerData.OtherAddress2,
                    City = CustomerData.OtherCity,
                    State = CustomerData.OtherState,
                    Zip = CustomerData.OtherZip,
                    Country = CustomerData.OtherCountry,
                    Type = AddressType.Other
                };

            return null;
        }

        public Command OpenEnrollerCommand { get; set; }
        /// <summary>
        /// Opens another ProfileView for the loaded enroller or sponsor, which starts its own load;
        /// it does nothing when none was loaded.
        /// </summary>
        async void OnEnrollerClicked()
        {
            if (EnrollerData != null)
            {
                await Navigation.PushAsync(new ProfileView(EnrollerData.CustomerId));
            }
        }

        public Command OpenRecentActivityCommand { get; set; }
        async void OnRecentActivityClicked()
        {
            try
            {
                // A null CustomerData throws inside the try and is reported through SetDataError.
                await Navigation.PushAsync(new CustomerWallView(CustomerData.CustomerId));
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        public Command OpenProfileWebCommand { get; set; }
        /// <summary>
        /// Requests a silent-login URL for the web office of the customer being shown, then opens
        /// it in an ExternalWebView created with handleSSL set to true and titled with the
        /// customer's first name.
        /// </summary>
        async void OnProfileWebClicked()
        {
            try
            {
                var url = await App.SolneniaMobileApi.LoginService.GetSilentLoginUrl(SilentLoginAction.WebOffice, CustomerData.CustomerId);
                var vmodel = new WebViewModelBase(this.Alert, CustomerData.FirstName, false, url);
                var sslPage = new Controls.ExternalWebView(handleSSL: true) { BindingContext = vmodel };
                await Navigation.PushAsync(sslPage);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }
    }

}

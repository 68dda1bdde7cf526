/*
 * Shows and saves the signed-in customer's profile. The constructor starts GetProfile without
 * awaiting it; GetProfile loads the first customer record into UserData for the page to edit and
 * builds TitleName. DoneCommand runs SaveAsync and leaves the page only when it reports success. A
 * successful save refreshes the app identity and broadcasts "InfoUpdated".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Models.Customers;
using WebService = CyvaLio.WebService;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.RequestModels;
using CyvaLio.Utilities;
using MessagingCenter = Xamarin.Forms.MessagingCenter;
using Command = Xamarin.Forms.Command;

namespace CyvaLio.ViewModels.Settings
{
    public class ManageProfileViewModel : ViewModelBase
    {
        #region + Properties +
        public string ProfileImage
        {
            get {
                // Recomputed from the customer ID on every read and never announced as changed.
                return GlobalUtilities.GetCustomerAvatarUrl(App.Identity.CustomerID, GlobalUtilities.AvatarType.Large);
            }
        }

        CustomerReply _userData;
        public CustomerReply UserData 
        {
            get { return this._userData; }
            set
            {
                _userData = value;
                OnPropertyChanged("UserData");
            }
        }

        string _titleName;
        public string TitleName
        {
            get { return this._titleName; }
            set
            {
                _titleName = value;
                OnPropertyChanged("TitleName");
            }
        }

        #endregion

        #region + Commands +

        public Command DoneCommand { get; set; }
        public Command CannotEditCommand { get; set; }
        #endregion

        #region + Constructor +

        public ManageProfileViewModel(Xamarin.Forms.Page context) : base(context)
        {
            DoneCommand = new Command(() => { Done(); });
            CannotEditCommand = new Command(() => DisplayCannotEditMessage());
            // Not awaited, so UserData stays null until the reply arrives.
            GetProfile();
        }
        #endregion

        #region + Methods +

        async void Done() {
            if(await SaveAsync())
                await Navigation.PopAsync();
        }

        async void DisplayCannotEditMessage()
        {
            await Alert.DisplayAlert(Localization.Resources.Labels.Alert, Localization.Resources.Labels.FieldCannotEditMobile,
                Localization.Resources.Labels.OK);
        }

        public async Task<bool> SaveAsync()
        {
            IsBusy = true;

            try
            {
                // The check uses UserData.Email as it stands, whether or not it was edited. A true
                // result stops the save before any update is sent.
                bool emailExists = await App.MobileApi.LoginService.VerifyEmailExist(UserData.Email);
                if (emailExists)
                {
                    await Alert.DisplayAlert(Localization.Resources.Labels.Alert, Localization.Resources.Labels.EmailAlreadyExists, Localization.Resources.Labels.OK);
                    // There is no finally, so IsBusy is cleared by hand on each return path.
                    IsBusy = false;
                    return false;
                }

                var request = new UpdateCustomerMobileRequest()
                {
                    CustomerId = App.Identity.CustomerID,
                    FirstName = this.UserData.FirstName,
                    LastName = this.UserData.LastName,
                    Company = this.UserData.Company,
                    Email = this.UserData.Email,
                    Phone = this.UserData.Phone,
                    Phone2 = this.UserData.Phone2,
                    MobilePhone = this.UserData.MobilePhone
                };

                await App.MobileApi.CustomerService.UpdateCustomer(request);
                // Runs after the update so the refreshed identity reflects the saved fields.
                await App.UpdateIdentityInfo();

                MessagingCenter.Send(this, "InfoUpdated");

                IsBusy = false;
                return true;
            }
            catch (Exception ex)
            {
                await SetDataError(ex);
                IsBusy = false;
                return false;
            }
        }

        internal async Task GetProfile()
        {
            IsBusy = true;
            try
            {
                var customerReply = await App.MobileApi.CustomerService.GetCustomers(App.Identity.CustomerID);
                // An empty Customers list gives null here, and the TitleName line then throws into
                // the catch below. The extra UserData notification repeats the one the setter
                // already raised.
                UserData = customerReply.Customers.FirstOrDefault();
                OnPropertyChanged("UserData");
                TitleName = UserData.FirstName + " " +
                    UserData.LastName;

            }
            catch (Exception e)
            {
                // On any load failure, the page is closed after the alert.
                await Alert.DisplayAlert(Localization.Resources.Labels.Error, Localization.Resources.Labels.UnableToLoadUserData, Localization.Resources.Labels.OK);
                await Navigation.PopAsync();
                await SetDataError(e);
            }
            IsBusy = false;
        }
        #endregion
    }
}

/*
 * Shows the customer's primary and secondary cards as two rows, in that order. A missing card
 * becomes a bare CreditCardAccountReply of type NONE. A present card becomes a
 * CustomCreditCardAccountReply that carries the delete command. Selecting a row opens
 * ManagePaymentMethodView with that same object. Deleting asks for confirmation, sends an emptied
 * token request for that card type, and on success clears and reloads the rows.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using CyvaLio.Models;
using CyvaLio.Views.Settings;
using Xamarin.Forms;
using CyvaLio.Localization.Resources;
using Solnenia_MobileApiModels.RequestModels;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Views.Orders;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.ViewModels.Settings
{
    /// <summary>
    /// Lists the customer's payment methods with edit and delete actions.
    /// </summary>
    public class ManagePaymentMethodsViewModel : ViewModelBase
    {
        private ObservableCollection<object> _paymentMethods;
        public ObservableCollection<object> PaymentMethods
        {
            get { return _paymentMethods; }
            set
            {
                _paymentMethods = value;
                OnPropertyChanged(nameof(PaymentMethods));
            }
        }

        public ManagePaymentMethodsViewModel(Page context) : base(context)
        {
            SelectedItemCommand = new Command((param) => OnItemSelected(param));
            DeleteCreditCardCommand = new Command((param) => OnCreditCardDeleted(param));

            // Created up front because GetCustomerPaymentMethods adds to this collection instead
            // of replacing it.
            PaymentMethods = new ObservableCollection<object>();

            // Loading is queued on the main thread, and the constructor returns first.
            Device.BeginInvokeOnMainThread(async () => await GetCustomerPaymentMethods());
        }

        /// <summary>
        /// Rows are appended, so calling this twice without clearing gives four rows. An exception
        /// after the first row leaves a partial list.
        /// </summary>
        public async Task GetCustomerPaymentMethods()
        {
            IsBusy = true;

            try
            {
                var paymethods = await App.MobileApi.CustomerService.GetCustomerBilling();

                if(paymethods.PrimaryCreditCard == null)
                {
                    PaymentMethods.Add(new CreditCardAccountReply() { CreditCardType = (int)PaymentMethodType.NONE });
                }
                else
                {
                    // The card's type is overwritten with Primary; this is the value later cast to
                    // AccountCreditCardType when the card is deleted.
                    paymethods.PrimaryCreditCard.CreditCardType = (int)PaymentMethodType.Primary;
                    PaymentMethods.Add(new CustomCreditCardAccountReply(paymethods.PrimaryCreditCard) { DeleteCommand = DeleteCreditCardCommand });
                }

                if(paymethods.SecondaryCreditCard == null)
                {
                    PaymentMethods.Add(new CreditCardAccountReply() { CreditCardType = (int)PaymentMethodType.NONE });
                }
                else
                {
                    // The card's type is overwritten with Secondary in the same way.
                    paymethods.SecondaryCreditCard.CreditCardType = (int)PaymentMethodType.Secondary;
                    PaymentMethods.Add(new CustomCreditCardAccountReply(paymethods.SecondaryCreditCard) { DeleteCommand = DeleteCreditCardCommand });
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsBusy = false;

        }

        public Command SelectedItemCommand { get; set; }



        /// <summary>
        /// Placeholder rows match too, since CustomCreditCardAccountReply derives from
        /// CreditCardAccountReply.
        /// </summary>
        private async void OnItemSelected(object param)
        {
            try
            {
                if (param is CreditCardAccountReply method)
                {
                    // The number is cleared on the list's own object before it is handed to the
                    // editor, so the row loses its displayed number as well.
                    method.CreditCardNumberDisplay = "";
                    await Navigation.PushAsync(new ManagePaymentMethodView(method));
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Error", e.Message, "Ok");
            }
        }

        public Command DeleteCreditCardCommand { get; set; }

        /// <summary>
        /// The confirmation comes first, so even an item of the wrong type is asked about before it
        /// is ignored.
        /// </summary>
        private async void OnCreditCardDeleted(object param)
        {
            if (await Alert.DisplayAlert(Labels.Alert, Labels.DeletePaymentQuestion, Labels.Yes, Labels.Cancel) == false)
                return;

            IsBusy = true;
            try
            {
                if (!(param is CreditCardAccountReply method))
                {
                    IsBusy = false;
                    return;
                }

                // Deleting means saving the card type with an empty token, zero expiry and empty
                // billing fields.
                SetAccountCreditCardTokenMobileRequest card = new SetAccountCreditCardTokenMobileRequest
                {
                    CreditCardAccountType = (AccountCreditCardType)method.CreditCardType,
                    CreditCardToken = string.Empty,
                    ExpirationMonth = 0,
                    ExpirationYear = 0,
                    BillingName = string.Empty,
                    BillingAddress = string.Empty,
                    BillingAddress2 = string.Empty,
                    BillingCity = string.Empty,
                    BillingState = string.Empty,
                    BillingCountry = string.Empty,
                    BillingZip = string.Empty
                };

                if (await App.DataService.SetAccountCreditCardTokenAsync(card))
                {
                    await Alert.DisplayAlert(Labels.Done, Labels.PaymentMethodDeleted, Labels.OK);
                    // Cleared before reloading because the loader appends rows.
                    PaymentMethods.Clear();
                    await GetCustomerPaymentMethods();
                }
                else
                {
                    await Alert.DisplayAlert(Labels.Error, Labels.Error_DeletePaymentMethod, Labels.OK);
                }
            }
            catch (Exception e)
            {
                // Both an alert and SetDataError run for the same exception.
                await Alert.DisplayAlert(Labels.Error, Labels.Error_DeletePaymentMethod, Labels.OK);
                await SetDataError(e);
            }

            IsBusy = false;
        }

        // custom payment method to display correct credit card image and number
        public class CustomCreditCardAccountReply : CreditCardAccountReply
        {
            /// <summary>
            /// Each row carries the delete command so its cell can bind to it.
            /// </summary>
            public Command DeleteCommand { get; set; }

            /// <summary>
            /// Copies every display and billing field from the reply. If the card is incomplete,
            /// both expiry values become -1, which the editor's Validate rejects and its GetData
            /// skips.
            /// </summary>
            public CustomCreditCardAccountReply(CreditCardAccountReply paymentMethod)
            {
                CreditCardNumberDisplay = paymentMethod.CreditCardNumberDisplay;
                ExpirationMonth = paymentMethod.ExpirationMonth;
                ExpirationYear = paymentMethod.ExpirationYear;
                CreditCardType = paymentMethod.CreditCardType;
                CreditCardTypeDescription = paymentMethod.CreditCardTypeDescription;
                BillingName = paymentMethod.BillingName;
                BillingAddress = paymentMethod.BillingAddress;
                BillingAddress2 = paymentMethod.BillingAddress2;
                BillingCity = paymentMethod.BillingCity;
                BillingState = paymentMethod.BillingState;
                BillingZip = paymentMethod.BillingZip;
                BillingCountry = paymentMethod.BillingCountry;

                if (!IsPaymethodComplete())
                {
                    ExpirationMonth = -1;
                    ExpirationYear = -1;
                }
            }

            /// <summary>
            /// &amp;&amp; binds tighter than ||, so the last three tests form one group. The card
            /// is incomplete if any required field is empty, or if the type description is empty
            /// and the expiry equals the current month and year. With an empty description and a
            /// different expiry month, the card counts as complete.
            /// </summary>
            private bool IsPaymethodComplete()
            {
                if (string.IsNullOrEmpty(BillingAddress) || string.IsNullOrEmpty(BillingCity) || string.IsNullOrEmpty(BillingCountry) || string.IsNullOrEmpty(BillingName) || string.IsNullOrEmpty(BillingState) || string.IsNullOrEmpty(BillingZip) || string.IsNullOrEmpty(CreditCardNumberDisplay) || string.IsNullOrEmpty(CreditCardTypeDescription) && ExpirationMonth == DateTime.Now.Month && ExpirationYear == DateTime.Now.Year)
                    return false;

                return true;
            }


        }




    }
}

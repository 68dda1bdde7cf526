/*
 * Chooses the list cell layout for a saved credit card. A card with every billing and card field
 * filled gets the completed-card cell. Anything else gets the empty-card cell, including an item
 * that is not a CreditCardAccountReply.
 */
using Xamarin.Forms;
using CyvaLio.Views.Settings.Paymethods.Cells;

namespace CyvaLio.Views.Settings
{
    public class PaymethodTemplateSelectior : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are public fields created with the selector, so the same instances are
        /// returned on every call and either can be replaced after construction.
        /// </summary>
        public DataTemplate EmptyDataTemplate = new DataTemplate(typeof(EmptyCreditCardCell));
        public DataTemplate CompleteDataTemplate = new DataTemplate(typeof(CompletedCreditCard));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            Solnenia_MobileApiModels.ResponseModels.CreditCardAccountReply paymethod = item as Solnenia_MobileApiModels.ResponseModels.CreditCardAccountReply;

            // The `as` cast yields null for a null item or any other type.
            if (paymethod == null) {
                return EmptyDataTemplate;
            }

            if (IsPaymethodComplete(paymethod))
            {
                return CompleteDataTemplate;
            }
            else {
                return EmptyDataTemplate;
            }
        }

        public bool IsPaymethodComplete(Solnenia_MobileApiModels.ResponseModels.CreditCardAccountReply paymethod)
        {
            // A single null or empty field makes the card incomplete. The expiration values are
            // tested through their string form.
            if (string.IsNullOrEmpty(paymethod.BillingAddress) || string.IsNullOrEmpty(paymethod.BillingCity) || string.IsNullOrEmpty(paymethod.BillingCountry) || string.IsNullOrEmpty(paymethod.BillingName) || string.IsNullOrEmpty(paymethod.BillingState) || string.IsNullOrEmpty(paymethod.BillingZip) || string.IsNullOrEmpty(paymethod.CreditCardNumberDisplay) || string.IsNullOrEmpty(paymethod.CreditCardTypeDescription) || string.IsNullOrEmpty(paymethod.ExpirationMonth.ToString()) || string.IsNullOrEmpty(paymethod.ExpirationYear.ToString()))
            {
                return false;
            }
            else {
                return true;
            }
        }
    }
}

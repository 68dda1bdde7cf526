/*
 * Models a credit card payment method, including its use on auto orders: card fields and billing
 * address, expiry handling, completeness and validity checks, test-card detection and a masked
 * summary. The constructor starts a new card expiring in the current month and year, with an empty
 * address and no auto-order IDs. Type decides both the auto-order payment type and the
 * payment-method kind reported.
 */
using System;
using CyvaLio.Models.PaymentMethods.Interfaces;
using CyvaLio.Models.Addresses;
using CyvaLio.Localization.Resources;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.PaymentMethods
{
    public class CreditCard : ICreditCard, IAutoOrderPaymentMethod
    {
        public CreditCard()
        {
            Type = AccountCreditCardType.New;
            BillingAddress = new Addresses.Address();
            ExpirationMonth = DateTime.Now.Month;
            ExpirationYear = DateTime.Now.Year;
            AutoOrderIDs = new int[0];
        }

        public CreditCard(AccountCreditCardType type) : this()
        {
            Type = type;
        }

        public AccountCreditCardType Type { get; set; }

        public string NameOnCard { get; set; }

        public string CardNumber { get; set; }

        public int ExpirationMonth { get; set; }

        public int ExpirationYear { get; set; }

        public string CVV { get; set; }

        public Addresses.Address BillingAddress { get; set; }

        public int[] AutoOrderIDs { get; set; }

        /// <summary>
        /// Only Primary maps to the primary card; New and any other type map to a new card.
        /// </summary>
        public AutoOrderPaymentType AutoOrderPaymentType
        {
            get
            {
                switch (Type)
                {
                    case AccountCreditCardType.New: return AutoOrderPaymentType.NewCreditCard;
                    case AccountCreditCardType.Primary: return AutoOrderPaymentType.PrimaryCreditCard;
                    default: return AutoOrderPaymentType.NewCreditCard;
                }
            }
        }

        /// <summary>
        /// DateTime's constructor throws if ExpirationMonth is outside 1 to 12 or the year is out
        /// of range, so this needs a real expiry to be read.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                return new DateTime(ExpirationYear, ExpirationMonth, 1); //The first of the month
            }
        }

        public string FlatExpirationDate => ExpirationMonth.ToString() + "/" + ExpirationYear.ToString();

        /// <summary>
        /// Compares against midnight on the first day of the month after expiry, so the card
        /// stays valid through the end of its expiry month.
        /// </summary>
        public bool IsExpired => (ExpirationDate.AddMonths(1) <= DateTime.Now);

        /// <summary>
        /// The zero checks on month and year never fail for the defaults, so a fresh card fails
        /// here only through its empty name, number or address.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if (string.IsNullOrEmpty(NameOnCard)) return false;
                if (string.IsNullOrEmpty(CardNumber)) return false;
                if (ExpirationMonth == 0) return false;
                if (ExpirationYear == 0) return false;
                if (!BillingAddress.IsComplete) return false;

                return true;
            }
        }

        /// <summary>
        /// The expiry fields are not checked, since the constructor always fills them.
        /// </summary>
        public bool IsPartiallyComplete
        {
            get
            {
                if (!string.IsNullOrEmpty(NameOnCard)) return true;
                if (!string.IsNullOrEmpty(CardNumber)) return true;
                if (BillingAddress.IsComplete) return true;
                return false;
            }
        }

        /// <summary>
        /// IsComplete is checked first, so a zero month rejects the card before IsExpired builds a
        /// DateTime from it, which would throw.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!IsComplete) return false;
                if (IsExpired) return false;

                return true;
            }
        }

        /// <summary>
        /// A masked number containing * is matched on its last four digits; an unmasked one must
        /// equal one of two fixed numbers exactly. Blank numbers are never test cards.
        /// </summary>
        public bool IsTestPaymentMethod
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CardNumber)) return false;

                if (CardNumber.Contains("*"))
                    return (CardNumber.EndsWith("1111") || CardNumber.EndsWith("9696"));
                else
                    return (CardNumber == "4111111111111111" || CardNumber == "9696969696969696");
            }
        }

        /// <summary>
        /// Missing or short numbers give the new-card label for New cards and the missing-number
        /// label otherwise; others show text like ********1234, padded to twelve, when complete.
        /// </summary>
        public override string ToString()
        {
            if (CardNumber == null || CardNumber.Length < 4)
            {
                if (Type == AccountCreditCardType.New)
                    return Labels.NewCreditCard;
                return Labels.MissingCCNumber;
            }

            string cardLastFourDigits = CardNumber.Length >= 4 ? CardNumber.Substring(CardNumber.Length - 4, 4) : "0000";
            string anonymizedCardNumber = cardLastFourDigits.PadLeft(12, '*');

            if (IsComplete)
            {
                return string.Format(Labels.CreditCardSummaryFormat, anonymizedCardNumber);
            }
            else
            {
                return Labels.CreditCard;
            }
        }

        /// <summary>
        /// New, Primary and any other type map to the new, primary and alternate card kinds.
        /// </summary>
        public Solnenia_MobileApiModels.Shared.PaymentMethodType PaymentMethodType
        {
            get
            {
                if (Type == AccountCreditCardType.New) return PaymentMethodType.NewCreditCardInfo;
                if (Type == AccountCreditCardType.Primary) return PaymentMethodType.PrimaryCreditCard;
                return PaymentMethodType.AlternateCreditCard;
            }
        }

        public bool IsUsedInAutoOrders => (AutoOrderIDs.Length > 0);
        
    }
}

/*
 * Models a bank account used as a payment method, including for auto orders: the form fields plus
 * a billing address, with completeness checks and a masked summary text. The constructors start it
 * as a new account with an empty address and no auto-order IDs, and the type chooses which
 * payment-method kind it reports.
 */
using System;
using CyvaLio.Models.PaymentMethods.Interfaces;
using CyvaLio.Models.Addresses;
using CyvaLio.Localization.Resources;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.PaymentMethods
{
    public class BankAccount : IBankAccount, IAutoOrderPaymentMethod
    {
        Solnenia_MobileApiModels.Shared.Address IBankAccount.BillingAddress
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public BankAccount()
        {
            Type = BankAccountType.New;
            BillingAddress = new Addresses.Address();
            AutoOrderIDs = new int[0];
        }

        public BankAccount(BankAccountType type) : this()
        {
            Type = type;
        }

        public BankAccountType Type { get; set; }

        public string NameOnAccount { get; set; }

        public string BankName { get; set; }

        public string AccountNumber { get; set; }

        public string RoutingNumber { get; set; }

        public Addresses.Address BillingAddress { get; set; }

        public int[] AutoOrderIDs { get; set; }

        public AutoOrderPaymentType AutoOrderPaymentType => AutoOrderPaymentType.ACH;

        /// <summary>
        /// Every text field must be non-empty and the billing address complete; IsValid and
        /// ToString both depend on this.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if (string.IsNullOrEmpty(NameOnAccount)) return false;
                if (string.IsNullOrEmpty(BankName)) return false;
                if (string.IsNullOrEmpty(AccountNumber)) return false;
                if (string.IsNullOrEmpty(RoutingNumber)) return false;
                if (!BillingAddress.IsComplete) return false;

                return true;
            }
        }

        /// <summary>
        /// True as soon as any one field is filled or the address is complete, which tells a
        /// half-filled form from an untouched one.
        /// </summary>
        public bool IsPartiallyComplete
        {
            get
            {
                if (!string.IsNullOrEmpty(NameOnAccount)) return true;
                if (!string.IsNullOrEmpty(BankName)) return true;
                if (!string.IsNullOrEmpty(AccountNumber)) return true;
                if (!string.IsNullOrEmpty(RoutingNumber)) return true;
                if (BillingAddress.IsComplete) return true;
                return false;
            }
        }

        public bool IsValid
        {
            get
            {
                if (!IsComplete) return false;

                return true;
            }
        }

        public bool IsTestPaymentMethod => false;

        /// <summary>
        /// Shows the last four digits padded to twelve characters with asterisks, so 987654321
        /// becomes ********4321, while a missing or shorter number shows ********0000. The summary
        /// appears only when the account is complete.
        /// </summary>
        public override string ToString()
        {
            string acctNumberSuffix = AccountNumber != null && AccountNumber.Length >= 4 ? AccountNumber.Substring(AccountNumber.Length - 4, 4) : "0000";
            string anonymizedAcctNumber = acctNumberSuffix.PadLeft(12, '*');
            string anonymizedBankName = !string.IsNullOrEmpty(BankName) ? Labels.BankAccount : BankName;

            if (IsComplete)
            {
                return string.Format(Labels.BankAccountSummaryFormat, anonymizedBankName, anonymizedAcctNumber);
            }
            else
            {
                return Labels.BankAccount;
            }
        }

        /// <summary>
        /// Primary maps to the primary-bank-account kind; every other type, New included, reports
        /// ECheckInfo.
        /// </summary>
        public PaymentMethodType PaymentMethodType
        {
            get
            {
                if (Type == BankAccountType.Primary) return PaymentMethodType.PrimaryBankAccount;
                return PaymentMethodType.ECheckInfo;
            }
        }

        /// <summary>
        /// False for a fresh account, since the constructor sets an empty ID array.
        /// </summary>
        public bool IsUsedInAutoOrders => (AutoOrderIDs.Length > 0);
    }
}

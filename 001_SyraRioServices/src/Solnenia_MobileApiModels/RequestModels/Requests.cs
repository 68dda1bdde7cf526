/*
 * Request bodies that AccountService and CustomerService post through PostJsonAsync, which
 * serializes them with Newtonsoft, so each property name becomes a JSON key as written.
 */
using Solnenia_MobileApiModels.Shared;

namespace Solnenia_MobileApiModels.RequestModels
{
    public class SetAccountCreditCardTokenMobileRequest
    {
        public AccountCreditCardType CreditCardAccountType { get; set; }
        /// <summary>
        /// A token string, not a card number; PaymentService.GenerateCreditCardTokenAsync returns
        /// such a string from a number and an expiry.
        /// </summary>
        public string CreditCardToken { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string BillingName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }
    }

    /// <summary>
    /// Carries the full BankAccountNumber, while GetAccountDirectDepositReply returns only
    /// BankAccountNumberDisplay.
    /// </summary>
    public class SetAccountDirectDepositMobileRequest
    {
        public DepositAccountType DepositAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BankName { get; set; }
        public string BankAddress { get; set; }
        public string BankCountry { get; set; }
        public string BankCity { get; set; }
        public string BankState { get; set; }
        public string BankZip { get; set; }
        public string Iban { get; set; }
        public string SwiftCode { get; set; }
    }

    /// <summary>
    /// Has no properties, so it serializes to {}.
    /// </summary>
    public class SetAccountCheckingMobileRequest
    {
    }

    public class UpdateCustomerMobileRequest
    {
        /// <summary>
        /// Spelled CustomerId here, while Identity uses CustomerID; Newtonsoft matches names
        /// case-insensitively when reading but writes them as declared.
        /// </summary>
        public int CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string MobilePhone { get; set; }
    }
}

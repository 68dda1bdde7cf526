/*
 * Reply shapes that the services deserialize with Newtonsoft from the mobile API's JSON.
 * GetCustomersReply and GetCustomerWallItemsReply each wrap one sequence, and
 * GetCustomerBillingReply wraps two cards. CustomerService builds these three itself, with empty
 * arrays or no cards, when a call returns null, so a wrapper can hold real data or a fallback.
 * CountryReply and RegionsReply override ToString to give their codes.
 */
using System;
using System.Collections.Generic;
using Solnenia_MobileApiModels.Shared;

namespace Solnenia_MobileApiModels.ResponseModels
{
    public class CustomerReply
    {
        public int CustomerId { get; set; }
        public int RankId { get; set; }
        /// <summary>
        /// Written in full because, inside Solnenia_MobileApiModels, a bare Rank would bind to the
        /// namespace Solnenia_MobileApiModels.Rank instead of this type.
        /// </summary>
        public CyvaLio.Models.Rank Rank { get; set; }
        public int CustomerType { get; set; }
        public int EnrollerId { get; set; }
        public int SponsorId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NameSuffix { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string MobilePhone { get; set; }
        public string Field1 { get; set; }
        public PayableType PayableType { get; set; }
        public string PayableToName { get; set; }
        /// <summary>
        /// Main, Mail and Other addresses each come as six parts: two lines, city, state, zip and
        /// country.
        /// </summary>
        public string MainAddress1 { get; set; }
        public string MainAddress2 { get; set; }
        public string MainCity { get; set; }
        public string MainState { get; set; }
        public string MainZip { get; set; }
        public string MainCountry { get; set; }
        public string MailAddress1 { get; set; }
        public string MailAddress2 { get; set; }
        public string MailCity { get; set; }
        public string MailState { get; set; }
        public string MailZip { get; set; }
        public string MailCountry { get; set; }
        public string OtherAddress1 { get; set; }
        public string OtherAddress2 { get; set; }
        public string OtherCity { get; set; }
        public string OtherState { get; set; }
        public string OtherZip { get; set; }
        public string OtherCountry { get; set; }
        public string FullMainAddress { get; set; }
        public string FullMailAddress { get; set; }
        public string FullOtherAddress { get; set; }
    }

    public class GetCustomersReply
    {
        /// <summary>
        /// CustomerService's fallback puts a zero-length array here, so the property can be
        /// enumerated after a failed call; a successful reply without the field still leaves it
        /// null.
        /// </summary>
        public IEnumerable<CustomerReply> Customers { get; set; }
    }

    public class CustomerWallItemReply
    {
        public string Text { get; set; }
        public string Field1 { get; set; }
        public string Field3 { get; set; }
    }

    public class GetCustomerWallItemsReply
    {
        public IEnumerable<CustomerWallItemReply> CustomerWallItems { get; set; }
    }

    public class CreditCardAccountReply
    {
        /// <summary>
        /// A PaymentMethodType value.
        /// </summary>
        public int CreditCardType { get; set; }
        public string CreditCardTypeDescription { get; set; }
        /// <summary>
        /// A display string; this reply has no token or full card number.
        /// </summary>
        public string CreditCardNumberDisplay { get; set; }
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

    public class GetCustomerBillingReply
    {
        /// <summary>
        /// CustomerService's fallback leaves both cards null, as does a reply without them.
        /// </summary>
        public CreditCardAccountReply PrimaryCreditCard { get; set; }
        public CreditCardAccountReply SecondaryCreditCard { get; set; }
    }

    public class GetAccountDirectDepositReply
    {
        public string NameOnAccount { get; set; }
        /// <summary>
        /// Only a display form comes back, while SetAccountDirectDepositMobileRequest sends
        /// BankAccountNumber, so a reply cannot be posted back as it is.
        /// </summary>
        public string BankAccountNumberDisplay { get; set; }
        public string BankRoutingNumber { get; set; }
        public DepositAccountType DepositAccountType { get; set; }
        public string BankName { get; set; }
        public string BankAddress { get; set; }
        public string BankCountry { get; set; }
        public string BankCity { get; set; }
        public string BankState { get; set; }
        public string BankZip { get; set; }
        public string Iban { get; set; }
        public string SwiftCode { get; set; }
    }

    public class CountryReply
    {
        public string CountryCode { get; set; }
        public string CountryDescription { get; set; }

        /// <summary>
        /// Returns only the code: a CountryReply with CountryCode "US" formats as "US", and
        /// ToString never shows CountryDescription.
        /// </summary>
        public override string ToString() => CountryCode;
    }

    public class RegionsReply
    {
        public string RegionCode { get; set; }
        public string CountryCode { get; set; }
        public string RegionDescription { get; set; }

        /// <summary>
        /// Likewise gives RegionCode alone, without CountryCode or RegionDescription.
        /// </summary>
        public override string ToString() => RegionCode;
    }

    public class PushNotificationRegistrationReply
    {
        public int CompanyID { get; set; }
        public int CustomerID { get; set; }
    }

    public class StepUpReply
    {
        public int CustomerID { get; set; }
        public int RankID { get; set; }
        public string DisplayName { get; set; }
        public string StepUpMonth { get; set; }
    }
}

using System;
using System.Collections.Generic;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.Customers
{
    #region Customer
    /// <summary>
    /// Only CustomerID, FirstName, LastName, Phone, Phone2 and MobilePhone are change-tracked;
    /// every other property is a plain auto-property that never appears in the changed set.
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Maps a property name to the last value assigned to it, holding at most one entry per
        /// name.
        /// </summary>
        readonly Dictionary<string, object> _changedProperties;

        public Customer()
        {
            _changedProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns the same dictionary instance, not a copy, so changes made by the caller affect
        /// later reads.
        /// </summary>
        public Dictionary<string, object> GetChangedProperties() => _changedProperties;

        /// <summary>
        /// A repeated change to the same property replaces the earlier value, so only the latest
        /// one is kept.
        /// </summary>
        void TrackPropertyChanged(string name, object propVal)
        {
            if (_changedProperties.ContainsKey(name)) _changedProperties[name] = propVal;
            else _changedProperties.Add(name, propVal);
        }

        /// <summary>
        /// The customer's unique identifier.
        /// </summary>
        public int CustomerID
        {
            get => _customerID;
            set
            {
                // Assigning the current value again records nothing. Any differing value is
                // recorded, including the first assignment during initialization (anything but 0
                // here), and an entry stays even if the value is later set back to its original.
                if (_customerID != value)
                {
                    _customerID = value;
                    TrackPropertyChanged(nameof(CustomerID), _customerID);
                }
            }
        }
        int _customerID;
        /// <summary>
        /// The customer's first name (given name).
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set
            {
                // String comparison is by value and ordinal; moving from null to "" counts as a
                // change.
                if (_firstName != value)
                {
                    _firstName = value;
                    TrackPropertyChanged(nameof(FirstName), _firstName);
                }
            }
        }
        string _firstName;
        /// <summary>
        /// The customer's middle name.
        /// </summary>
        public string MiddleName { get; set; }
        /// <summary>
        /// The customer's last name (surname).
        /// </summary>
        public string LastName
        {
            get => _lastName;
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    TrackPropertyChanged(nameof(LastName), _lastName);
                }
            }
        }
        string _lastName;
        /// <summary>
        /// An honorific or name suffix such as "M.A", "Jr.", "Sr." "III", etc.
        /// </summary>
        public string NameSuffix { get; set; }
        /// <summary>
        /// The company or organization that represents this customer.
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// The email address to use to contact this customer.
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// The primary phone number to use to contact this customer.
        /// </summary>
        public string Phone        
        {
            get => _phone;
            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    TrackPropertyChanged(nameof(Phone), _phone);
                }
            }
        }
        string _phone;
        /// <summary>
        /// The secondary phone number to use to contact this customer.
        /// </summary>
        public string Phone2
        {
            get => _phone2;
            set
            {
                if (_phone2 != value)
                {
                    _phone2 = value;
                    TrackPropertyChanged(nameof(Phone2), _phone2);
                }
            }
        }
        string _phone2;
        /// <summary>
        /// The cell or mobile phone number to use to contact this customer.
        /// </summary>
        public string MobilePhone
        {
            get => _mobilePhone;
            set
            {
                if (_mobilePhone != value)
                {
                    _mobilePhone = value;
                    TrackPropertyChanged(nameof(MobilePhone), _mobilePhone);
                }
            }
        }
        string _mobilePhone;
        /// <summary>
        /// The fax number to use to contact this customer.
        /// </summary>
        public string Fax { get; set; }
        /// <summary>
        /// The customer's birthdate.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// The login name this customer will use to access their back office.
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// The password this customer will use to access their back office.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// The web alias of the customer's website.
        /// </summary>
        public string WebAlias { get; set; }
        /// <summary>
        /// return the type the customer will use to be paid their commissions.
        /// </summary>
        public PayableType PayableType { get; set; }
        /// <summary>
        /// Return the name that will be used to pay the person.
        /// </summary>
        public string PayableToName { get; set; }
        /// <summary>
        /// The identification number that the company is expected to pay taxes to on behalf of the customer
        /// (i.e. the customer's SSN, EIN, VAT number, tax ID, social insurance number, etc),
        /// used to identify the customer on government tax forms, and where applicable, for the distribution of commissions.
        /// </summary>
        public string TaxID { get; set; }
        /// <summary>
        /// This is the field which contains a customer's number that will be used on order invoices.
        /// </summary>
        public string SalesTaxID { get; set; }
        /// <summary>
        /// Indicates whether the customer is exempt from sales or value added taxes.
        /// </summary>
        public bool IsSalesTaxExempt { get; set; }
        /// <summary>
        /// The default warehouse for the customer. When this customer places orders, they will
        /// be defaulted to using the items available in this warehouse.
        /// </summary>
        public int DefaultWarehouseID { get; set; }
        /// <summary>
        /// The language of the customer's back office and may be used to offset product pricing.
        /// </summary>
        public int LanguageID { get; set; }
        /// <summary>
        /// The currency that will be used for products, order fees, and commissions associated with this account.
        /// </summary>
        public string CurrencyCode { get; set; }
        /// <summary>
        /// The date that this customer was created.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Indicates whether this customer has been opted-in to be contacted by marketing and communication methods.
        /// </summary>
        public bool IsOptedIn { get; set; }
        /// <summary>
        /// Returns the customer's main address.
        /// </summary>
        public Address MainAddress { get; set; }
        /// <summary>
        /// Returns the customer's mail address.
        /// </summary>
        public Address MailAddress { get; set; }
        /// <summary>
        /// Returns the customer's other address.
        /// </summary>
        public Address OtherAddress { get; set; }
        /// <summary>
        /// Returns all of the customer's addresses.
        /// </summary>
        public List<Solnenia_MobileApiModels.Shared.Address> Addresses
        {
            // Builds a new list on each read in main, mail, other order, skipping null addresses.
            // It is empty rather than null when none are set, and adding to it never changes the
            // customer.
            get
            {
                var retVal = new List<Solnenia_MobileApiModels.Shared.Address>();
                if (MainAddress != null) { retVal.Add(MainAddress); }
                if (MailAddress != null) { retVal.Add(MailAddress); }
                if (OtherAddress != null) { retVal.Add(OtherAddress); }
                return retVal;
            }
        }
        public List<Solnenia_MobileApiModels.Shared.Address> CompleteAddresses
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Customer Type
        /// </summary>
        public int CustomerTypeID { get; set; }
        public CustomerType CustomerType { get; set; }
        /// <summary>
        /// Customer status
        /// </summary>
        public int CustomerStatusID { get; set; }
        public CustomerStatus CustomerStatus { get; set; }
        /// <summary>
        /// Customer Enroller
        /// </summary>
        public int? EnrollerID { get; set; }
        public Customer Enroller { get; set; }
        /// <summary>
        /// Customer sponsor
        /// </summary>
        public int? SponsorID { get; set; }
        public Customer Sponsor { get; set; }
        /// <summary>
        /// Customer current rank
        /// </summary>
        public int RankID { get; set; }
        public Rank Rank { get; set; }
        /// <summary>
        /// Extra field
        /// </summary>
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public string Field5 { get; set; }
        public string Field6 { get; set; }
        public string Field7 { get; set; }
        public string Field8 { get; set; }
        public string Field9 { get; set; }
        public string Field10 { get; set; }
        public string Field11 { get; set; }
        public string Field12 { get; set; }
        public string Field13 { get; set; }
        public string Field14 { get; set; }
        public string Field15 { get; set; }
        /// <summary>
        /// Extra date field
        /// </summary>
        public DateTime?  Date1 { get; set; }
        public DateTime? Date2 { get; set; }
        public DateTime? Date3 { get; set; }
        public DateTime? Date4 { get; set; }
        public DateTime? Date5 { get; set; }
        /// <summary>
        /// get the full name
        /// </summary>
        public string FullName
        {
            get
            {
                // string.Join turns null parts into empty strings, so missing parts leave extra
                // spaces; for example, FirstName "Ana" with null LastName and NameSuffix gives
                // "Ana" followed by two spaces.
                var retVal = String.Join(" ", FirstName, LastName, NameSuffix);
                // The middle name is inserted only when it is non-empty.
                if (!string.IsNullOrEmpty(MiddleName))
                {
                    retVal = string.Join(" ", FirstName, MiddleName, LastName, NameSuffix);
                }
                return retVal;
            }
        }
        /// <summary>
        /// Recomputed on every read from the current CustomerID.
        /// </summary>
        public string AvatarUrl => Utilities.GlobalUtilities.GetCustomerAvatarUrl(CustomerID, Utilities.GlobalUtilities.AvatarType.Default, false);
    }
    #endregion
    #region CustomerStatus
    public class CustomerStatus
    {
        public int CustomerStatusID { get; set; }
        public string CustomerStatusDescription { get; set; }
    }
    #endregion
    #region CustomerType
    public class CustomerType
    {
        /// <summary>
        /// Values to compare against CustomerTypeID.
        /// </summary>
        public const int Distributor = 1;
        public const int Member = 2;
        public int CustomerTypeID { get; set; }
        public string CustomerTypeDescription { get; set; }
    }
    #endregion
}

/*
 * Declares data shapes shared across requests and replies, all plain settable properties with no
 * logic: a typed postal address, a lead, a commission period, a rank qualification line and a
 * shipping address.
 */
using System;

namespace Solnenia_MobileApiModels.Shared
{
    public interface IPaymentMethod
    {
    }

    public class Address
    {
        /// <summary>
        /// Defaults to AddressType.Main, the enum's first member, when not set.
        /// </summary>
        public AddressType Type { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }

    public class Lead
    {
        public Guid LeadID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }

    public class Period
    {
        public int PeriodID { get; set; }
        public string PeriodDescription { get; set; }
        /// <summary>
        /// StartDate and EndDate are plain values; nothing checks that the start comes first.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class VolumeCollection
    {
    }

    public class RankQualificationDetail
    {
        public string QualificationDescription { get; set; }
        /// <summary>
        /// The two kind flags are independent, so both or neither may be set.
        /// </summary>
        public bool IsDecimalQualification { get; set; }
        public bool IsBooleanQualification { get; set; }
        public bool Qualifies { get; set; }
        /// <summary>
        /// ActualAsDecimal and RequiredAsDecimal are stored as given; Completed is not derived from
        /// them here.
        /// </summary>
        public decimal ActualAsDecimal { get; set; }
        public decimal RequiredAsDecimal { get; set; }
        /// <summary>
        /// Percent of the requirement reached, 0 to 100.
        /// </summary>
        public decimal Completed { get; set; }
    }

    /// <summary>
    /// Narrower than Address: it has no Address2, Country or address type.
    /// </summary>
    public class ShippingAddress
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }

    public class ShipMethod
    {
    }

    public class OrderStatus
    {
    }
}

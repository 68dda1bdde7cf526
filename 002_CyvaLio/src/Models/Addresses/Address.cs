namespace CyvaLio.Models.Addresses
{
    /// <summary>
    /// A billing address of a payment method.
    /// </summary>
    public class Address
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Address2 is optional; every other line is needed.
        /// </summary>
        public bool IsComplete => !string.IsNullOrEmpty(Address1) && !string.IsNullOrEmpty(City)
            && !string.IsNullOrEmpty(State) && !string.IsNullOrEmpty(Zip) && !string.IsNullOrEmpty(Country);
    }
}

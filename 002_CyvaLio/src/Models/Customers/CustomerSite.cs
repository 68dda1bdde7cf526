namespace CyvaLio.Models.Customers
{
    /// <summary>
    /// The replicated website of a customer.
    /// </summary>
    public class CustomerSite
    {
        public string WebAlias { get; set; }
    }
}

using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.WebService
{
    public class SolneniaWebService
    {
    }

    /// <summary>
    /// The payout choice of a customer. A null PayableToName leaves the saved name unchanged.
    /// </summary>
    public class UpdateCustomerRequest
    {
        public int CustomerID { get; set; }
        public PayableType PayableType { get; set; }
        public string PayableToName { get; set; }
    }
}

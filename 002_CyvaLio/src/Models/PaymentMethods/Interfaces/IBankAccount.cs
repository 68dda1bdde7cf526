/*
 * Bank account details and billing address, combining the general payment-method and auto-order
 * payment-method contracts.
 */
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.PaymentMethods.Interfaces
{
    public interface IBankAccount : IPaymentMethod, IAutoOrderPaymentMethod
    {
        BankAccountType Type { get; set; }

        string NameOnAccount { get; set; }

        string BankName { get; set; }

        string AccountNumber { get; set; }

        string RoutingNumber { get; set; }

        Address BillingAddress { get; set; }

        /// <summary>
        /// Repeats the same-typed member from IAutoOrderPaymentMethod, so one public property on an
        /// implementing class serves both.
        /// </summary>
        int[] AutoOrderIDs { get; set; }
    }
}

/*
 * Describes a payment method that auto orders can use: completeness and validity flags, its
 * auto-order payment type, and the IDs of the auto orders linked to it.
 */
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.PaymentMethods.Interfaces
{
    public interface IAutoOrderPaymentMethod
    {
        bool IsComplete { get; }

        bool IsValid { get; }

        AutoOrderPaymentType AutoOrderPaymentType { get; }

        int[] AutoOrderIDs { get; set; }

        bool IsUsedInAutoOrders { get; }
    }
}

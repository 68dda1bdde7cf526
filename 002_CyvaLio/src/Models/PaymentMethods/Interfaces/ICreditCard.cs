/*
 * A payment method that also carries a card number and its expiry month and year.
 */
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.PaymentMethods.Interfaces
{
    public interface ICreditCard : IPaymentMethod
    {
        string CardNumber { get; set; }

        int ExpirationMonth { get; set; }

        int ExpirationYear { get; set; }
    }
}

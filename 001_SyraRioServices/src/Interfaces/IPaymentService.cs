/*
 * Turns a card number and expiry into a token string.
 */
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IPaymentService
    {
        Task<string> GenerateCreditCardTokenAsync(string creditCardNumber, int expirationMonth, int expirationYear);
    }
}

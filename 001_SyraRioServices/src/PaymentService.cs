using SyraRio.Extensions;
using SyraRio.Interfaces;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class PaymentService : IPaymentService
    {
        private readonly HttpClient _client;

        public PaymentService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The card number travels in the body. Null when the server refuses the card.
        /// </summary>
        public async Task<string> GenerateCreditCardTokenAsync(string creditCardNumber, int expirationMonth, int expirationYear)
        {
            return await _client.PostJsonAsync<string>("payment/generateCreditCardToken",
                new { CreditCardNumber = creditCardNumber, ExpirationMonth = expirationMonth, ExpirationYear = expirationYear });
        }
    }
}

/*
 * Turns a card number and expiry into a card token by delegating to
 * App.SolneniaMobileApi.PaymentService; the card overloads pass only number, month and year, and
 * the synchronous overloads run the async call through AsyncHelper.RunSync.
 */
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Models.PaymentMethods.Interfaces;
using CyvaLio.Helpers;
using System;
using System.Threading.Tasks;

namespace CyvaLio.Services.Api.SolneniaPaymentService
{
    public class SolneniaPaymentService
    {
        public string GenerateCreditCardToken(ICreditCard card)
        {
            return GenerateCreditCardToken(card.CardNumber, card.ExpirationMonth, card.ExpirationYear);
        }

        /// <summary>
        /// Returns only once the async call completes, through AsyncHelper.RunSync.
        /// </summary>
        public string GenerateCreditCardToken(string creditCardNumber, int expirationMonth, int expirationYear)
        {
            return AsyncHelper.RunSync(() => GenerateCreditCardTokenAsync(creditCardNumber, expirationMonth, expirationYear));
        }

        public async Task<string> GenerateCreditCardTokenAsync(ICreditCard card)
        {
            return await GenerateCreditCardTokenAsync(card.CardNumber, card.ExpirationMonth, card.ExpirationYear);
        }

        public async Task<string> GenerateCreditCardTokenAsync(string creditCardNumber, int expirationMonth, int expirationYear)
        {
            return await App.SolneniaMobileApi.PaymentService.GenerateCreditCardTokenAsync(creditCardNumber, expirationMonth, expirationYear);
        }
    }
}

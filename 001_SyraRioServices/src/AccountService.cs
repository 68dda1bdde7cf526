/*
 * Wraps the account calls of the mobile API on the HttpClient it is given, one request per method
 * on a path relative to the client's BaseAddress. GetQR reads the raw response bytes itself. Every
 * other method goes through GetJsonAsync or PostJsonAsync, which return default(T) on a
 * non-success status, so a failed read gives null and a failed write gives false.
 */
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class AccountService : IAccountService
    {
        private readonly HttpClient _client;

        public AccountService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The PNG of a QR code for the url in the given "#RRGGBB" colours; an empty array on a
        /// non-success status.
        /// </summary>
        public async Task<byte[]> GetQR(string url, string background, string foreground)
        {
            // EscapeDataString turns '#' into %23, so "#FF0000" arrives as a colour instead of
            // starting a URL fragment; a null argument goes out as an empty value.
            HttpResponseMessage response = await _client.GetAsync(
                $"account/getQR?url={Uri.EscapeDataString(url ?? string.Empty)}&background={Uri.EscapeDataString(background ?? string.Empty)}&foreground={Uri.EscapeDataString(foreground ?? string.Empty)}"
                );

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }
            else return new byte[0];
        }

        public async Task<GetAccountDirectDepositReply> GetAccountDirectDeposit()
        {
            // No fallback here: a non-success status returns null.
            return await _client.GetJsonAsync<GetAccountDirectDepositReply>("account/getAccountDirectDeposit");
        }

        public async Task<bool> SetAccountDirectDeposit(SetAccountDirectDepositMobileRequest request)
        {
            return await _client.PostJsonAsync<bool>("account/setAccountDirectDeposit", request);
        }

        public async Task<bool> SetAccountCreditCardToken(SetAccountCreditCardTokenMobileRequest request)
        {
            return await _client.PostJsonAsync<bool>("account/setAccountCreditCardToken", request);
        }

        public async Task<bool> SetAccountChecking(SetAccountCheckingMobileRequest request)
        {
            return await _client.PostJsonAsync<bool>("account/setAccountChecking", request);
        }
    }
}

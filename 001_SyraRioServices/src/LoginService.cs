using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.AuthModels;
using Solnenia_MobileApiModels.Shared;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// Sign-in and the addresses the server builds for a member. A non-success status gives a
    /// null reply, a null address or false.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly HttpClient _client;

        public LoginService(HttpClient client)
        {
            _client = client;
        }

        public async Task<LoginReply> Login(LoginRequest request)
        {
            return await _client.PostJsonAsync<LoginReply>("login/login", request);
        }

        public async Task<LoginReply> Refresh(RefreshTokenRequest request)
        {
            return await _client.PostJsonAsync<LoginReply>("login/refresh", request);
        }

        /// <summary>
        /// A customerID of 0 asks for the signed-in member's own address.
        /// </summary>
        public async Task<string> GetSilentLoginUrl(SilentLoginAction action, int customerID = 0)
        {
            return await _client.GetJsonAsync<string>($"login/getSilentLoginUrl?action={action}&customerID={customerID}");
        }

        public async Task<string> GetEnrollmentUrl(int customerID, EnrollmentType enrollmentType)
        {
            return await _client.GetJsonAsync<string>($"login/getEnrollmentUrl?customerID={customerID}&enrollmentType={enrollmentType}");
        }

        public async Task<bool> VerifyEmailExist(string email)
        {
            return await _client.GetJsonAsync<bool>($"login/verifyEmailExist?email={Uri.EscapeDataString(email ?? string.Empty)}");
        }
    }
}

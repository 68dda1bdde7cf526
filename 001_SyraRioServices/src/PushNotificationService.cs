/*
 * Sends one POST to register for push notifications through PostJsonAsync on the shared
 * HttpClient.
 */
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly HttpClient _client;

        public PushNotificationService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Registers the signed-in member's device; null on a non-success status.
        /// </summary>
        public async Task<PushNotificationRegistrationReply> Register()
        {
            // The empty anonymous object serializes to {}, so the request still carries a JSON
            // body while naming no device or member itself.
            return await _client.PostJsonAsync<PushNotificationRegistrationReply>("pushNotification/register", new { });
        }
    }
}

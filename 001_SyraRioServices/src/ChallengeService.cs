/*
 * Fetches the challenge list from the "challenge/getchallenges" endpoint through the injected
 * HttpClient and deserializes the JSON reply into an array, giving an empty array when the server
 * answers with a non-success status.
 */
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class ChallengeService : IChallengeService
    {
        private readonly HttpClient _client;

        public ChallengeService(HttpClient client)
        {
            _client = client;
        }

        public async Task<ChallengeReply[]> GetChallenges()
        {
            // Starts empty so that a failed status code still returns a zero-length array rather
            // than null.
            List<ChallengeReply> ret = new List<ChallengeReply>();

            HttpResponseMessage response = await _client.GetAsync(
                "challenge/getchallenges"
                );
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<ChallengeReply>>(content);
            }

            return ret.ToArray();
        }
    }
}

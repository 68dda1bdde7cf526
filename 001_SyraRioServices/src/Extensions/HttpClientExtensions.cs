using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Extensions
{
    /// <summary>
    /// JSON calls on a path relative to the client's BaseAddress. A non-success status gives
    /// default(T), so list methods turn it into an empty list. Transport errors and malformed JSON
    /// still throw to the caller.
    /// </summary>
    internal static class HttpClientExtensions
    {
        public static async Task<T> GetJsonAsync<T>(this HttpClient client, string path)
        {
            return await ReadJsonAsync<T>(await client.GetAsync(path));
        }

        /// <summary>
        /// Writes send their request as a JSON body, which keeps passwords and card numbers out
        /// of the URL.
        /// </summary>
        public static async Task<T> PostJsonAsync<T>(this HttpClient client, string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return await ReadJsonAsync<T>(await client.PostAsync(path, content));
        }

        static async Task<T> ReadJsonAsync<T>(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return default(T);
            }
            string content = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}

/*
 * Reads countries and a country's regions through GetJsonAsync on the shared HttpClient. A null
 * result, from a failed status or a JSON null body, is replaced with a zero-length array.
 */
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// A non-success status gives an empty array.
    /// </summary>
    public class RegionsService : IRegionsService
    {
        private readonly HttpClient _client;

        public RegionsService(HttpClient client)
        {
            _client = client;
        }

        public async Task<CountryReply[]> GetCountries()
        {
            // CountryReply.ToString gives CountryCode, so the items of this array print as their
            // codes.
            return await _client.GetJsonAsync<CountryReply[]>("regions/getCountries") ?? new CountryReply[0];
        }

        public async Task<RegionsReply[]> GetRegions(string countryCode)
        {
            return await _client.GetJsonAsync<RegionsReply[]>($"regions/getRegions?countryCode={countryCode}") ?? new RegionsReply[0];
        }
    }
}

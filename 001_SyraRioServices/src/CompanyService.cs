/*
 * Reads company news and dashboard banners through GetJsonAsync on the shared HttpClient. The news
 * reply and the banner list fall back to empty values when the result is null; a single news item
 * has no fallback.
 */
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class CompanyService : ICompanyService
    {
        private readonly HttpClient _client;

        public CompanyService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// A non-success status gives a reply with no news.
        /// </summary>
        public async Task<GetCompanyNewsReply> GetCompanyNews()
        {
            // The fallback assigns a zero-length array to the IEnumerable property, so callers can
            // enumerate it without a null check.
            return await _client.GetJsonAsync<GetCompanyNewsReply>("company/getCompanyNews")
                ?? new GetCompanyNewsReply { CompanyNews = new CompanyNewsReply[0] };
        }

        public async Task<GetCompanyNewsItemReply> GetCompanyNewsItem(int newsId)
        {
            return await _client.GetJsonAsync<GetCompanyNewsItemReply>($"company/getCompanyNewsItem?newsID={newsId}");
        }

        /// <summary>
        /// The dashboard's banners; an empty list on a non-success status.
        /// </summary>
        public async Task<List<BannerReply>> GetBanners()
        {
            return await _client.GetJsonAsync<List<BannerReply>>("company/getBanners") ?? new List<BannerReply>();
        }
    }
}

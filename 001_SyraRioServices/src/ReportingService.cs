/*
 * Fetches one category's report definitions through the shared HttpClient, which resolves the
 * relative path against BaseAddress.
 */
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class ReportingService : IReportingService
    {
        private readonly HttpClient _client;

        public ReportingService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The report definitions of one category; an empty list on a non-success status.
        /// </summary>
        public async Task<List<ReportDefinitionReply>> GetReports(int categoryID)
        {
            // The ?? catches GetJsonAsync's default(T), so callers can enumerate without a null
            // check.
            return await _client.GetJsonAsync<List<ReportDefinitionReply>>($"reporting/getReports?categoryID={categoryID}")
                ?? new List<ReportDefinitionReply>();
        }
    }
}

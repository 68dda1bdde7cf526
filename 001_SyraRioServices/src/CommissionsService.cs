/*
 * Fetches a customer's commission lists from the mobile API, one GET per method through
 * GetJsonAsync on the shared HttpClient. Each call replaces a null result, from a failed status or
 * a JSON null body, with a new empty list, so these methods never return null.
 */
using CyvaLio.Models.Commissions;
using SyraRio.Extensions;
using SyraRio.Interfaces;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// A non-success status gives an empty list.
    /// </summary>
    public class CommissionsService : ICommissionsService
    {
        private readonly HttpClient _client;

        public CommissionsService(HttpClient client)
        {
            _client = client;
        }

        public async Task<List<RealTimeCommission>> GetRealTimeCommissions(int customerID)
        {
            // customerID is written as its decimal text, e.g. 42 gives customerID=42, so it needs
            // no escaping.
            return await _client.GetJsonAsync<List<RealTimeCommission>>($"commissions/getRealTimeCommissions?customerID={customerID}")
                ?? new List<RealTimeCommission>();
        }

        public async Task<List<HistoricalCommission>> GetHistoricalCommissions(int customerID, int page)
        {
            // page is sent as given, with no check for zero or negative values.
            return await _client.GetJsonAsync<List<HistoricalCommission>>($"commissions/getHistoricalCommissions?customerID={customerID}&page={page}")
                ?? new List<HistoricalCommission>();
        }

        public async Task<List<HistoricalCommissionBonus>> GetHistoricalCommissionBonuses(int customerID, int commissionRunID)
        {
            return await _client.GetJsonAsync<List<HistoricalCommissionBonus>>($"commissions/getHistoricalCommissionBonuses?customerID={customerID}&commissionRunID={commissionRunID}")
                ?? new List<HistoricalCommissionBonus>();
        }
    }
}

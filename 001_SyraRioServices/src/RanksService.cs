/*
 * Wraps the server's ranks endpoints as typed calls over the HttpClient given to the constructor,
 * its only state. Each method builds a relative query path, and GetJsonAsync resolves it against
 * the client's BaseAddress and deserializes the JSON reply. List methods turn the default(T) from
 * a non-success status into an empty list, while GetCustomerPaidRank and
 * GetCustomerRankQualifications pass null through.
 */
using CyvaLio.Models;
using CyvaLio.Models.Ranks;
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// A non-success status gives an empty list.
    /// </summary>
    public class RanksService : IRanksService
    {
        private readonly HttpClient _client;

        public RanksService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The enums go in the query by name, as in "periodTime=Next".
        /// </summary>
        public async Task<List<StepUpReply>> GetNewStepUps(int customerID, int periodType, string country, PeriodTime periodTime, TitlesView titlesView, LevelType level)
        {
            // The parameter periodType is sent as periodTypeID. For example, (5, 1, "US", Next,
            // AllTitles, Personal) builds
            // "ranks/getNewStepUps?customerID=5&periodTypeID=1&country=US&periodTime=Next&titlesView=AllTitles&level=Personal".
            return await _client.GetJsonAsync<List<StepUpReply>>(
                $"ranks/getNewStepUps?customerID={customerID}&periodTypeID={periodType}&country={country}&periodTime={periodTime}&titlesView={titlesView}&level={level}"
                ) ?? new List<StepUpReply>();
        }

        /// <summary>
        /// Every rank in ascending order, with the member's progress towards it.
        /// </summary>
        public async Task<List<CustomerRankProgress>> GetCustomerRanksProgress(int customerID)
        {
            return await _client.GetJsonAsync<List<CustomerRankProgress>>($"ranks/getCustomerRanksProgress?customerID={customerID}")
                ?? new List<CustomerRankProgress>();
        }

        public async Task<List<Rank>> GetRanks()
        {
            return await _client.GetJsonAsync<List<Rank>>("ranks/getRanks") ?? new List<Rank>();
        }

        /// <summary>
        /// A null periodID asks for the current period. Null on a non-success status.
        /// </summary>
        public async Task<Rank> GetCustomerPaidRank(int customerID, int periodTypeID, int? periodID)
        {
            // A null int? interpolates as an empty string, so the query ends in "&periodID=" with
            // no value.
            return await _client.GetJsonAsync<Rank>($"ranks/getCustomerPaidRank?customerID={customerID}&periodTypeID={periodTypeID}&periodID={periodID}");
        }

        public async Task<CustomerRankQualification> GetCustomerRankQualifications(int customerID, int rankID)
        {
            // There is no ?? fallback here, so callers must handle a null qualification.
            return await _client.GetJsonAsync<CustomerRankQualification>($"ranks/getCustomerRankQualifications?customerID={customerID}&rankID={rankID}");
        }

        public async Task<List<CustomerRankScore>> GetDownlineRankScores(int customerID, int page, int rowCount)
        {
            // Page and rowCount go into the query as given, with no check here.
            return await _client.GetJsonAsync<List<CustomerRankScore>>($"ranks/getDownlineRankScores?customerID={customerID}&page={page}&rowCount={rowCount}")
                ?? new List<CustomerRankScore>();
        }
    }
}

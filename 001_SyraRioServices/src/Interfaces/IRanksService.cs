/*
 * Rank queries: the rank list, a customer's paid rank, qualification and progress, downline scores
 * and step-ups. GetNewStepUps filters by period, country and three enum options;
 * GetDownlineRankScores pages with page and rowCount.
 */
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Models;
using CyvaLio.Models.Ranks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IRanksService
    {
        Task<List<StepUpReply>> GetNewStepUps(int customerID, int periodType, string country, PeriodTime periodTime, TitlesView titlesView, LevelType level);
        Task<List<CustomerRankProgress>> GetCustomerRanksProgress(int customerID);
        Task<List<Rank>> GetRanks();
        /// <summary>
        /// periodID is nullable, so a call may leave the period unset.
        /// </summary>
        Task<Rank> GetCustomerPaidRank(int customerID, int periodTypeID, int? periodID);
        Task<CustomerRankQualification> GetCustomerRankQualifications(int customerID, int rankID);
        Task<List<CustomerRankScore>> GetDownlineRankScores(int customerID, int page, int rowCount);
    }
}

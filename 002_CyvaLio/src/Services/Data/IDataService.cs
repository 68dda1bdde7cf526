/*
 * Data access is keyed mostly by customer ID. It covers commissions (current, real-time,
 * historical, and bonuses per commission run), ranks and rank progress, payment methods, and
 * customer and site records. It also covers updates to direct-deposit, card-token and checking
 * settings. Every member returns a Task except GetRankDescription, which takes a rank ID and
 * customer type and answers synchronously.
 */
using System.Threading.Tasks;

using Solnenia_MobileApiModels.Shared;
using Solnenia_MobileApiModels.RequestModels;

using CyvaLio.Models;
using CyvaLio.Models.Commissions;
using CyvaLio.Models.Commissions.Interfaces;
using CyvaLio.Models.Ranks;
using CyvaLio.Models.Customers;
using CyvaLio.WebService;

namespace CyvaLio.Services.Data
{
    public interface IDataService
    {
        Task<ICommission[]> GetCustomerCommissionsAsync(int customerID);

        Task<RealTimeCommission[]> GetCustomerRealTimeCommissionsAsync(int customerID);

        /// <summary>
        /// Paging here defaults to page 0, while downline rank scores default to page 1 with 50
        /// rows.
        /// </summary>
        Task<HistoricalCommission[]> GetCustomerHistoricalCommissionsAsync(int customerID, int page = 0);

        Task<HistoricalCommissionBonus[]> GetCustomerHistoricalCommissionBonusesAsync(int customerID, int commissionRunID);

        Task<Rank> GetRankAsync(int rankID);

        Task<Rank[]> GetRanksAsync();

        string GetRankDescription(int rankID, int customerType);

        Task<Rank> GetCustomerPaidRankAsync(int customerID, int periodTypeID, int? periodID = null);

        Task<CustomerRankQualification> GetCustomerRankQualificationsAsync(int customerID, int rankID);

        Task<CustomerRankScore[]> GetDownlineRankScores(int customerID, int page = 1, int rowcount = 50);

        Task<CustomerRankProgress[]> GetCustomerRanksProgress(int customerID);

        Task<CustomerRankProgress[]> TestCustomerRanksProgress(int customerID);

        Task<IPaymentMethod[]> GetCustomerPaymentMethodsAsync(int customerID);

        Task<Customer> GetCustomerAsync(int customerID, bool includeEnroller = false, bool includeSponsor = false);
        
        Task UpdateCustomerAsync(UpdateCustomerRequest request);
        
        Task<CustomerSite> GetCustomerSiteAsync(int customerID);
        
        Task SetAccountDirectDepositAsync(SetAccountDirectDepositMobileRequest directdepositrequest);

        /// <summary>
        /// This is the only setter whose task carries a result, a bool; the direct-deposit and
        /// checking setters return a plain Task.
        /// </summary>
        Task<bool> SetAccountCreditCardTokenAsync(SetAccountCreditCardTokenMobileRequest request);
        
        Task SetAccountCheckingAsync(SetAccountCheckingMobileRequest request);
    }
}

/*
 * Commission queries for one customer: live figures, historical pages and the bonuses of one
 * commission run, each as a List.
 */
using CyvaLio.Models.Commissions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface ICommissionsService
    {
        Task<List<RealTimeCommission>> GetRealTimeCommissions(int customerID);
        Task<List<HistoricalCommission>> GetHistoricalCommissions(int customerID, int page);
        Task<List<HistoricalCommissionBonus>> GetHistoricalCommissionBonuses(int customerID, int commissionRunID);
    }
}

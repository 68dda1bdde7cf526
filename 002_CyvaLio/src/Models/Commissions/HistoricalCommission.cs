using Solnenia_MobileApiModels.Shared;
using CyvaLio.Models.Commissions.Interfaces;
using System;
using System.Linq;

namespace CyvaLio.Models.Commissions
{
    /// <summary>
    /// A commission run that has been paid.
    /// </summary>
    public class HistoricalCommission : ICommission
    {
        #region ICommission
        public int CustomerID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
        public Rank PaidRank { get; set; }
        public Period Period { get; set; }
        public CommissionBonus[] Bonuses { get; set; }
        public string Type => "Historical";
        #endregion
        public int CommissionRunID { get; set; }
        /// <summary>
        /// As in RealTimeCommission: the sum of the rounded bonuses when they are loaded.
        /// </summary>
        public decimal TotalRounded => Bonuses == null ? Total : Bonuses.Sum(i => Math.Round(i.Amount, 2));
    }
}

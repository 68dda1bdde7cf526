/*
 * Real-time commission figures for one customer, exposed through ICommission with the fixed type
 * label "RealTime".
 */
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Models.Commissions.Interfaces;
using System;
using System.Linq;

namespace CyvaLio.Models.Commissions
{
    public class RealTimeCommission : ICommission
    {
        #region ICommission
        public int CustomerID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
        public Rank PaidRank { get; set; }
        public Period Period { get; set; }
        public VolumeCollection Volumes { get; set; }
        public CommissionBonus[] Bonuses { get; set; }
        public string Type => "RealTime";
        #endregion
        /// <summary>
        /// With no Bonuses it returns Total unchanged; otherwise it sums each bonus rounded to two
        /// places with Math.Round's default to-even rule, so 1.005 and 2.335 give 1.00 + 2.34 =
        /// 3.34, and an empty array gives 0 whatever Total holds.
        /// </summary>
        public decimal TotalRounded
        {
            get
            {
                if (Bonuses == null)
                {
                    return Total;
                }
                return Bonuses.Sum(i => Math.Round(i.Amount, 2));
            }
        }
    }
}

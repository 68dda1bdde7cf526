/*
 * Groups a period's bonuses with its total, rank and paid state; PaidStatus and PaidStatusColor
 * hold the text and Xamarin.Forms colour used to show that state.
 */
using System.Collections.Generic;

namespace CyvaLio.Models.Commissions
{
    public class CommissionsDetailBonusModel
    {
        public List<CommissionBonus> Bonuses { get; set; }
        public string Week { get; set; }
        public string EndDate { get; set; }
        public bool IsPaid { get; set; }
        public decimal Total { get; set; }
        public string CurrencyCode { get; set; }
        public string Rank { get; set; }
        public string PaidStatus { get; set; }
        public Xamarin.Forms.Color PaidStatusColor { get; set; }
    }
}

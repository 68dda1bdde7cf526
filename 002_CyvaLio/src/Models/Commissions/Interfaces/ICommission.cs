/*
 * Describes one customer's commission, with its currency, total, bonuses and period, plus a
 * read-only type and rounded total that each implementer supplies.
 */
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.Commissions.Interfaces
{
    public interface ICommission
    {
        int CustomerID { get; set; }

        string CurrencyCode { get; set; }

        decimal Total { get; set; }

        CommissionBonus[] Bonuses { get; set; }

        Period Period { get; set; }

        string Type { get; }

        decimal TotalRounded { get; }
    }
}

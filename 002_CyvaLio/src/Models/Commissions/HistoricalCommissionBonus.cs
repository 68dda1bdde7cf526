/*
 * A bonus tied to one customer and one commission run.
 */
namespace CyvaLio.Models.Commissions
{
    public class HistoricalCommissionBonus : CommissionBonus
    {
        public int CustomerID { get; set; }
        public int CommissionRunID { get; set; }
    }
}

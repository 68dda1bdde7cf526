/*
 * One bonus line: identifier, description, amount and its currency code.
 */
namespace CyvaLio.Models.Commissions
{
    public class CommissionBonus
    {
        public int BonusID { get; set; }
        public string BonusDescription { get; set; }
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }
    }
}

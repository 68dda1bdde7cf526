namespace CyvaLio.Settings.Lookups
{
    /// <summary>
    /// The names of the order status IDs. 0, 2, 3 and 4 ended the order, 1, 5, 6 and 10 are
    /// waiting, 7 and 8 are being prepared and 9 is on its way.
    /// </summary>
    public static class OrderStatuses
    {
        public static string GetDescription(int orderStatusId)
        {
            switch (orderStatusId)
            {
                case 0: return "Incomplete";
                case 1: return "Pending";
                case 2: return "Card Declined";
                case 3: return "Bank Declined";
                case 4: return "Cancelled";
                case 5: return "Card Pending";
                case 6: return "Bank Pending";
                case 7: return "Accepted";
                case 8: return "Printed";
                case 9: return "Shipped";
                case 10: return "Pending Inventory";
                default: return "Unknown";
            }
        }
    }

    public static class AutoOrderStatuses
    {
        public static string GetDescription(int autoOrderStatusId)
        {
            switch (autoOrderStatusId)
            {
                case 0: return "Active";
                case 1: return "Inactive";
                case 2: return "Deleted";
                default: return "Unknown";
            }
        }
    }

    /// <summary>
    /// The commission period type of a market.
    /// </summary>
    public static class PeriodTypes
    {
        public const int Monthly = 1;

        /// <summary>
        /// Every market is paid monthly.
        /// </summary>
        public static int GetMarketPeriodType(string countryCode) => Monthly;
    }
}

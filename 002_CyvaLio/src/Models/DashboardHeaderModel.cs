/*
 * Carries the figures shown in a dashboard header and turns rank IDs into display text through the
 * rank lookup, which is keyed by both rank and customer type.
 */
using CyvaLio.Actions;
using CyvaLio.Helpers;
using CyvaLio.Settings.Lookups;
using CyvaLio.Utilities;
using Xamarin.Forms;

namespace CyvaLio.Models
{
    public class DashboardHeaderModel
    {
        public string AvatarUrl { get; set; }
        public string Username { get; set; }
        public int CustomerTypeID { get; set; }
        public string CustomerTypeDescription { get; set; }
        public int NextRankID { get; set; }
        public string NextRankDescription => GetRankDescription(NextRankID);
        public int CurrentRankID { get; set; }      
        public string CurrentRankDescription => CyvaLio.Settings.Lookups.Ranks.GetDescription(CurrentRankID, CustomerTypeID);
        public decimal NextRankProgress { get; set; }
        public decimal Earnings { get; set; }
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Picks the next-rank label: 0 gives the no-rank text, and a rank equal to CurrentRankID
        /// means none is left above, so the completed text is shown; otherwise, say next 3 with
        /// current 2, rank 3's description fills NextRankFormat.
        /// </summary>
        private string GetRankDescription(int rankId)
        {
            if (rankId == 0)
                return Localization.Resources.Ranks.NoRank;

            if (rankId == CurrentRankID)
                return Localization.Resources.Labels.RanksCompleted;
            else
                return string.Format(Localization.Resources.Labels.NextRankFormat, CyvaLio.Settings.Lookups.Ranks.GetDescription(rankId, CustomerTypeID));
        }
    }
}

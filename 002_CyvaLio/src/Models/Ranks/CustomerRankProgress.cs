using CyvaLio.Styles;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Models.Ranks
{
    /// <summary>
    /// One rank of the ladder with the member's progress towards it, in percent.
    /// </summary>
    public class CustomerRankProgress
    {
        public int RankID { get; set; }
        public string RankDescription { get; set; }
        public decimal Progress { get; set; }
        public bool IsCompleted => Progress >= 100;
        /// <summary>
        /// Set on the lowest and the highest rank of the list.
        /// </summary>
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public string Badge => Icons.Rank.File;
        public CustomerRankQualificationsModel RankQualificationsData { get; set; }
    }

    /// <summary>
    /// What a member still needs for one rank.
    /// </summary>
    public class CustomerRankQualification
    {
        public int CustomerID { get; set; }
        public int RankID { get; set; }
        public string RankDescription { get; set; }
        public RankQualificationDetail[] Qualifications { get; set; }
    }
}

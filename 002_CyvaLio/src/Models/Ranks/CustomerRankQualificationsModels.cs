/*
 * Groups rank qualification entries for display: each group copies its source items into itself
 * and carries a title with a flag for showing it, and the model holds a rank, percentage text and
 * the list of groups.
 */
using System.Collections.Generic;

namespace CyvaLio.Models.Ranks
{
    public class CustomerRankQualificationsGroupModel : List<object>
    {
        public CustomerRankQualificationsGroupModel(string title, bool showTitle, IEnumerable<object> source)
            : base(source)
        {
            this.Title = title;
            this.ShowTitle = showTitle;
        }

        public string Title { get; set; }
        public bool ShowTitle { get; set; }
    }

    public class CustomerRankQualificationsModel
    {
        public string Rank { get; set; }
        public string Percentage { get; set; }
        public List<CustomerRankQualificationsGroupModel> Qualifications { get; set; }
    }
}

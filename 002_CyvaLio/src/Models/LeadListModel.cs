/*
 * A list of Lead items that also carries a title and short name, both set through the constructor.
 */
using Solnenia_MobileApiModels.Shared;
using System.Collections.Generic;

namespace CyvaLio.Models
{
    public class LeadListModel : List<Lead>
    {
        public string Title { get; set; }
        public string ShortName { get; set; }

        public LeadListModel(string title, string shortName)
        {
            Title = title;
            ShortName = shortName;
        }
    }
}

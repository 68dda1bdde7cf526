using System;
using System.Collections.Generic;

namespace Solnenia_MobileApiModels.ResponseModels
{
    public class CompanyNewsReply
    {
        public int NewsId { get; set; }
        public string Description { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class GetCompanyNewsReply
    {
        public IEnumerable<CompanyNewsReply> CompanyNews { get; set; }
    }

    public class GetCompanyNewsItemReply
    {
        public string Description { get; set; }
        /// <summary>
        /// The news item's HTML.
        /// </summary>
        public string Content { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class ReportDefinitionReply
    {
        public Guid ReportId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// A banner of the dashboard: its image, and the page or document it opens, inside the app
    /// or outside it (Settings.Lookups.BannerClickActions).
    /// </summary>
    public class BannerReply
    {
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public int Order { get; set; }
        public string Action { get; set; }
        public string Url { get; set; }
    }
}

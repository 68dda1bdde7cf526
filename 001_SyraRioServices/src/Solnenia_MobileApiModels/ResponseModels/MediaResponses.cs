/*
 * Holds the media reply shapes as plain settable properties with no logic: file sources with their
 * URLs, thumbnail and language, file types, web categories carrying a ParentID, and media statuses
 * and tags. File types and categories are keyed by Guid, statuses and tags by int.
 */
using System;

namespace Solnenia_MobileApiModels.ResponseModels
{
    public class FileSourceResponse
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string UrlThumbnail { get; set; }
        public string Language { get; set; }
        public Guid TypeID { get; set; }
        public string TypeMediaString { get; set; }
    }

    public class FileTypeResponse
    {
        public Guid TypeID { get; set; }
        public string TypeDescription { get; set; }
    }

    public class WebCategoryResponse
    {
        public Guid CategoryID { get; set; }
        public Guid ParentID { get; set; }
        public string CategoryDescription { get; set; }
    }

    public class MediaStatus
    {
        public int MediaStatusID { get; set; }
        public string Description { get; set; }
    }

    public class MediaTag
    {
        public int TagID { get; set; }
        public string Description { get; set; }
    }
}

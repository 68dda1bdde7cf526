/*
 * Holds one marketing media entry and classifies it as PDF, video or image from the end of its
 * URL; SetDataFromFilesource fills it from an API file-source response.
 */
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using System;
using System.Linq;

namespace CyvaLio.Models
{
    /// <summary>
    /// Object for Marketing Materials - Media and Image Carousels
    /// </summary>
    public class MediaSourceShareModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string UrlThumbnail { get; set; }
        public string Language { get; set; }
        public Guid TypeID { get; set; }
        public string TypeString { get; set; }
        private static readonly string[] VIDEO_FORMATS = { ".mp4", ".3gp", ".mov" };
        private static readonly string[] IMAGE_FORMATS = { ".jpg", ".jpeg", ".png" };

        /// <summary>
        /// Suffix checks ignore case, so a URL ending in .MP4 counts as video; a null Url gives
        /// false for all three, and a URL matching none of the lists is none of them.
        /// </summary>
        public bool IsPDF => Url != null && Url.EndsWith(".pdf", true, null);
        public bool IsVideo => Url != null && VIDEO_FORMATS.FirstOrDefault(i => Url.EndsWith(i, true, null)) != null;
        public bool IsImage => Url != null && IMAGE_FORMATS.FirstOrDefault(i => Url.EndsWith(i, true, null)) != null;

        public void SetDataFromFilesource(FileSourceResponse source)
        {
            Title = source.Title;
            Url = source.Url;
            UrlThumbnail = source.UrlThumbnail;
            Language = source.Language;
            TypeID = source.TypeID;
            TypeString = source.TypeMediaString;
        }

    }
}

/*
 * Media library queries by tag, name, category, subcategory and type, with every ID passed as a
 * string. GetFileTypes, GetMediaFilesByName and GetWebSubcategories take an optional mediaStatusID
 * that defaults to null.
 */
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IMediaService
    {
        Task<List<FileSourceResponse>> GetFilesByTag(string keyword);
        Task<List<FileTypeResponse>> GetFileTypes(string subCategoryID, string mediaStatusID = null);
        Task<List<FileSourceResponse>> GetMediaFiles(string subCategoryID, string typeID);
        Task<List<FileSourceResponse>> GetMediaFilesByName(string name, string mediaStatusID = null);
        Task<List<MediaStatus>> GetMediaStatus();
        Task<List<MediaTag>> GetTags();
        Task<List<WebCategoryResponse>> GetWebCategories();
        Task<List<WebCategoryResponse>> GetWebSubcategories(string categoryID, string mediaStatusID = null);
    }
}

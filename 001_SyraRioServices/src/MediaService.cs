/*
 * Wraps the media endpoints of a remote API. Each method sends one GET through the shared
 * HttpClient, reads the body as a string and deserializes it with Newtonsoft.Json into an array,
 * which it then converts to a list. On a non-success status, every method returns an empty list
 * instead of throwing, so callers cannot tell an error from an empty result. The methods hold no
 * state besides the client and can be called in any order.
 */
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.ResponseModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class MediaService : IMediaService
    {
        /// <summary>
        /// The request paths below are relative, so they resolve against this client's BaseAddress.
        /// </summary>
        private readonly HttpClient _client;

        public MediaService(HttpClient client)
        {
            _client = client;
        }

        public async Task<List<FileSourceResponse>> GetFilesByTag(string keyword)
        {
            // The keyword is URL-encoded so that spaces or ampersands in it cannot split or end
            // the query string.
            HttpResponseMessage response = await _client.GetAsync(
                $"media/getFilesByTag?keyword={WebUtility.UrlEncode(keyword)}"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                // A failed status skips this line, but exceptions thrown by GetAsync itself, such
                // as for network failures, are not caught here and reach the caller.
                return JsonConvert.DeserializeObject<FileSourceResponse[]>(content).ToList();
            }
            else return new List<FileSourceResponse>();
        }

        public async Task<List<FileTypeResponse>> GetFileTypes(string subCategoryID, string mediaStatusID = null)
        {
            // Both IDs go into the query as given, and a null mediaStatusID interpolates as empty
            // text, so subCategoryID "7" gives "media/fileTypes?categoryID=7&mediaStatusID=".
            HttpResponseMessage response = await _client.GetAsync(
                $"media/fileTypes?categoryID={subCategoryID}&mediaStatusID={mediaStatusID}"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<FileTypeResponse[]>(content).ToList();
            }
            else return new List<FileTypeResponse>();
        }

        public async Task<List<FileSourceResponse>> GetMediaFiles(string subCategoryID, string typeID)
        {
            // Unlike the name and keyword lookups, this method puts both IDs into the query
            // without URL-encoding them.
            HttpResponseMessage response = await _client.GetAsync(
                $"media/getMediaFiles?categoryID={subCategoryID}&typeID={typeID}"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<FileSourceResponse[]>(content).ToList();
            }
            else return new List<FileSourceResponse>();
        }

        public async Task<List<FileSourceResponse>> GetMediaFilesByName(string name, string mediaStatusID = null)
        {
            // Only the name is encoded here, and the optional status ID follows the same
            // empty-when-null rule as in GetFileTypes.
            HttpResponseMessage response = await _client.GetAsync(
                $"media/getMediaFilesByName?name={WebUtility.UrlEncode(name)}&mediaStatusID={mediaStatusID}"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<FileSourceResponse[]>(content).ToList();
            }
            else return new List<FileSourceResponse>();
        }

        /// <summary>
        /// This method, the tag list and the web categories are fetched from fixed paths with no
        /// query string.
        /// </summary>
        public async Task<List<MediaStatus>> GetMediaStatus()
        {
            HttpResponseMessage response = await _client.GetAsync(
                "media/mediaStatus"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<MediaStatus[]>(content).ToList();
            }
            else return new List<MediaStatus>();
        }

        public async Task<List<MediaTag>> GetTags()
        {
            HttpResponseMessage response = await _client.GetAsync(
                "media/tags"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<MediaTag[]>(content).ToList();
            }
            else return new List<MediaTag>();
        }


        public async Task<List<WebCategoryResponse>> GetWebCategories()
        {
            HttpResponseMessage response = await _client.GetAsync(
                "media/webCategories"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<WebCategoryResponse[]>(content).ToList();
            }
            else return new List<WebCategoryResponse>();
        }
        /// <summary>
        /// Builds its request the same way as GetFileTypes: categoryID "3" with no status gives
        /// "media/webSubCategories?categoryID=3&amp;mediaStatusID=", and it reads the reply with
        /// the same WebCategoryResponse type as GetWebCategories.
        /// </summary>
        public async Task<List<WebCategoryResponse>> GetWebSubcategories(string categoryID, string mediaStatusID = null)
        {
            HttpResponseMessage response = await _client.GetAsync(
                $"media/webSubCategories?categoryID={categoryID}&mediaStatusID={mediaStatusID}"
                );

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<WebCategoryResponse[]>(content).ToList();
            }
            else return new List<WebCategoryResponse>();
        }
    }
}

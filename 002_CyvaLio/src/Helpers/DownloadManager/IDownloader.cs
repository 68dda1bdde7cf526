/*
 * Contract for starting a download of a URL into a folder, with each finished file reported
 * through an event.
 */
using System;

namespace CyvaLio.Helpers.DownloadManager
{
    public interface IDownloader
    {
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        void DownloadFile(string url, string folder);
    }
}

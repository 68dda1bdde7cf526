using System;

namespace CyvaLio.Helpers.DownloadManager
{
    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }

        /// <summary>
        /// False when the download or the saving failed.
        /// </summary>
        public bool FileSaved { get; }
    }
}

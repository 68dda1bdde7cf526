/*
 * Downloads a file from a URL into a folder under the external storage root and reports the
 * outcome through the OnFileDownloaded event. DownloadFile first secures the storage write
 * permission. It does this by polling a static flag that OnPermissionResult clears when a
 * permission result with the matching request code comes back. The download then starts
 * asynchronously, and Completed raises the event with true when no error occurred.
 */
using CyvaLio.Helpers.DownloadManager;
using Java.IO;
using Android.OS;
using System.Threading.Tasks;
using AndroidX.Core.App;
using System.Net;
using Plugin.CurrentActivity;
using AndroidX.Core.Content;
using Android.Content.PM;
using Permission = Android.Content.PM.Permission;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Helper.Downloader.AndroidDownloader))]
namespace CyvaLio.Droid.Helper.Downloader
{
    public class AndroidDownloader : IDownloader
    {
        public event System.EventHandler<DownloadEventArgs> OnFileDownloaded;
        /// <summary>
        /// Request code sent with the permission request; OnPermissionResult clears the wait flag
        /// only for results carrying this value.
        /// </summary>
        public static int VerificationID = 4444;
        /// <summary>
        /// Shared by all instances: it is set before polling and cleared by OnPermissionResult, so
        /// the poll in DownloadFile ends only once that method runs.
        /// </summary>
        public static bool IsWaitingResults { get; set; } = false;

        public async void DownloadFile(string url, string folder)
        {
            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, "android.permission.WRITE_EXTERNAL_STORAGE") != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new String[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, VerificationID);
                IsWaitingResults = true;
                // Polls every 100 ms without blocking the UI thread; the caller regains control at
                // the first await.
                while (IsWaitingResults)
                {
                    await Task.Delay(100);
                }
                // The callback ignores the grant results, so the permission is checked again here
                // to tell a grant from a denial.
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, "android.permission.WRITE_EXTERNAL_STORAGE") != Permission.Granted)
                {
                    OnFileDownloaded.Invoke(this, new CyvaLio.Helpers.DownloadManager.DownloadEventArgs(false));
                    return;
                }
            }

            var filesDir = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, folder);
            System.IO.Directory.CreateDirectory(filesDir);
            try
            {
                var webClient = new WebClient();
                webClient.DownloadFileCompleted += Completed;
                // The file name is the URL's last path segment, so a URL ending in
                // /docs/report.pdf is saved as report.pdf inside filesDir.
                var localFilename = System.IO.Path.Combine(filesDir, System.IO.Path.GetFileName(url));
                // Returns at once and delivers the result to Completed; only exceptions thrown
                // while starting, such as a malformed URL, reach the catch below.
                webClient.DownloadFileAsync(new global::System.Uri(url), localFilename);
            }
            catch (global::System.Exception ex)
            {
                if(OnFileDownloaded != null)
                    OnFileDownloaded.Invoke(this, new CyvaLio.Helpers.DownloadManager.DownloadEventArgs(false));
            }
        }

        public static void OnPermissionResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == VerificationID)
            {
                IsWaitingResults = false;
            }
        }

        private void Completed(object sender, global::System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (OnFileDownloaded != null)
                    OnFileDownloaded.Invoke(this, new CyvaLio.Helpers.DownloadManager.DownloadEventArgs(false));
            }
            else
            {
                if (OnFileDownloaded != null)
                    OnFileDownloaded.Invoke(this, new CyvaLio.Helpers.DownloadManager.DownloadEventArgs(true));
            }
        }
    }
}

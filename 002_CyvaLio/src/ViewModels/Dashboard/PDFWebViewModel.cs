using CyvaLio.Helpers.DownloadManager;
using CyvaLio.Localization.Resources;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Dashboard
{
    /// <summary>
    /// A document or a page shown through PDFViewer, which the user can download.
    /// </summary>
    public class PDFWebViewModel : ViewModelBase
    {
        public PDFWebViewModel(Page context, string title, string url, bool isPDF) : base(context)
        {
            Title = title;
            PDF = url;
            IsPDF = isPDF;
            DownloadPDFCommand = new Command(OnDownload);
        }

        public string Title { get; }

        /// <summary>
        /// The address of the document.
        /// </summary>
        public string PDF { get; }

        public bool IsPDF { get; }

        public Command DownloadPDFCommand { get; }

        /// <summary>
        /// Saves the document in the device's Downloads folder; busy until the download reports.
        /// </summary>
        void OnDownload()
        {
            var downloader = DependencyService.Get<IDownloader>();
            IsBusy = true;
            downloader.OnFileDownloaded += OnFileDownloaded;
            downloader.DownloadFile(PDF, "Downloads");
        }

        async void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            IsBusy = false;
            (sender as IDownloader).OnFileDownloaded -= OnFileDownloaded;
            if (e.FileSaved)
            {
                await Alert.DisplayAlert(Labels.Done, Labels.DownloadComplete, Labels.OK);
            }
            else
            {
                await Alert.DisplayAlert(Labels.Error, Labels.ErrorDownloadingFile, Labels.OK);
            }
        }
    }
}

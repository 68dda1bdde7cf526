/*
 * Drives a media-sharing browser that goes from root web categories to subcategories, then file
 * types, then media files, and finally a detail view of one file. CurrentType records the items
 * selected along the way, and Back uses it to rebuild the previous level. DisplayItemsList holds
 * the items of the current level and is cleared and refilled after each request. Choosing a file
 * fills Media and picks a video, image or PDF viewer as MediaView. The copy, download, share and
 * open-in-browser commands all act on Media.Url. A name search replaces the list, and clearing the
 * search text returns to the root categories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Controls;
using CyvaLio.Controls.VideoPlayer;
using CyvaLio.Helpers.DownloadManager;
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.Services.Clipboard;
using CyvaLio.Settings;
using Solnenia_MobileApiModels.ResponseModels;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.SocialShare
{
    class ShareViewModel : ViewModelBase
    {
        /// <summary>
        /// Stack of selected items with the most recent on top. It holds WebCategoryResponse and
        /// FileTypeResponse entries, and a FileSourceResponse only briefly while its detail view
        /// opens.
        /// </summary>
        public Stack<object> CurrentType { get; set; }
        public ShareViewModel(Page context) : base(context)
        {


            this.CopyLinkCommand = new Command(() => OnCopyLink());

            DownloadCommand = new Command(() => OnDownload());

            ShareCommand = new Command(() => OnShare());

            OpenBrowserCommand = new Command(() => OnOpenBrowser());

            BackCommand = new Command(() => OnBackClicked());

            ItemSelectedCommand = new Command(param => OnItemSelected(param));

            SearchFileCommand = new Command(param => OnFileSearched(param));

            SearchTextChangedCommand = new Command(param => OnSearchTextChanged(param));

            this.CurrentType = new Stack<object>();

            this.DisplayItemsList = new ObservableCollection<object>();

            this.Media = new MediaSourceShareModel();

            this.IsDetailPresented = false;

            this.IsNotInRoot = false;

            // RequestCategories is async void and is not awaited, so the root list fills in after
            // construction.
            this.RequestCategories();

        }

        #region Request Methods
        /// <summary>
        /// If the API returns null, the current list is left unchanged.
        /// </summary>
        public async void RequestCategories()
        {
            var categories = await App.SolneniaMobileApi.MediaService.GetWebCategories();
            if (categories != null)
            {
                this.DisplayItemsList.Clear();
                categories.ForEach(e => this.DisplayItemsList.Add(e));
            }
        }
        #endregion

        #region ItemSelectedCommand Behavior
        public Command ItemSelectedCommand { get; set; }
        async void OnItemSelected(Object param)
        {
            if (param == null) { return; }
            // The parameter is pushed before its type is checked, so items of any other type are
            // recorded too, with no list change.
            CurrentType.Push(param);
            this.IsNotInRoot = true;
            // The check compares exact runtime types, so subclasses of these responses fall
            // through every branch.
            if (param.GetType() == typeof(WebCategoryResponse))
            {
                var selectedType = param as WebCategoryResponse;
                // A category whose parent is baseShareGuid is top-level and lists subcategories.
                // Any deeper category lists file types.
                if (selectedType.ParentID == ApiSettings.baseShareGuid)
                {
                    //Request Subcategoryes
                    var subcategories = await App.SolneniaMobileApi.MediaService.GetWebSubcategories(selectedType.CategoryID.ToString());
                    DisplayItemsList.Clear();
                    // The list is cleared before the null check. A null result therefore leaves an
                    // empty list, while the selection stays on the stack.
                    if (subcategories == null) { return;}
                    subcategories.ForEach(e => DisplayItemsList.Add(e));
                }
                else
                {
                    //Request FileTypes
                    var fileTypes = await App.SolneniaMobileApi.MediaService.GetFileTypes(selectedType.CategoryID.ToString());
                    DisplayItemsList.Clear();
                    if (fileTypes == null) { return;}
                    fileTypes.ForEach(e => DisplayItemsList.Add(e));
                }
            }
            else if (param.GetType() == typeof(FileTypeResponse))
            {
                //Request MediaFiles
                var selectedType = param as FileTypeResponse;

                // Media files need a category as well as a type. This takes a category with a
                // non-empty parent from the path; a Stack enumerates from top to bottom, so
                // FirstOrDefault yields the newest such entry.
                var lastCategory = this.CurrentType.Where(c => c.GetType() == typeof(WebCategoryResponse) && (c as WebCategoryResponse).ParentID != Guid.Empty).
                Select(c => c as WebCategoryResponse).
                FirstOrDefault();
                // With no such category on the path, nothing is requested and the file types stay
                // displayed.
                if (lastCategory == null)
                {
                    return;
                }

                var fileSource = await App.SolneniaMobileApi.MediaService.GetMediaFiles(lastCategory.CategoryID.ToString(), selectedType.TypeID.ToString());
                DisplayItemsList.Clear();
                if (fileSource == null)
                {
                    return;
                }

                fileSource.ForEach(e => DisplayItemsList.Add(e));
            }
            else if (param.GetType() == typeof(FileSourceResponse))
            {
                //Open Details
                var selectedType = CurrentType.Pop() as FileSourceResponse;

                this.IsDetailPresented = true;

                Media.SetDataFromFilesource(selectedType);
                
                // SetDataFromFilesource changes the existing Media object without calling the
                // setter, so the change is raised here by hand.
                OnPropertyChanged("Media");
                // Checked in the order video, image, PDF. Any other kind still gets a PDFViewer,
                // but with IsPDFUri false.
                if (Media.IsVideo)
                {
                    MediaView = new VideoPlayer { Source = VideoSource.FromUri(Media.Url) };
                }else if (Media.IsImage)
                {
                    MediaView = new CachedImage {Source = Media.Url};
                }else if (Media.IsPDF)
                {
                    MediaView = new PDFViewer { IsPDFUri = true, Uri = Media.Url };
                }
                else
                {
                    MediaView = new PDFViewer { IsPDFUri = false, Uri = Media.Url };
                }
            }
        }
        #endregion

        #region BackCommand Behavior
        public Command BackCommand { get; set; }

        /// <summary>
        /// Pops the newest step and reloads the level above it. With a path of top category A,
        /// subcategory B and file type T, the first Back pops T and reloads B's file types. The
        /// second pops B and reloads A's subcategories through B's ParentID. The third pops A and
        /// reloads the root categories.
        /// </summary>
        async void OnBackClicked()
        {
            if (CurrentType.Count == 0) { return; }
            var prevType = CurrentType.Pop();
            if (prevType.GetType() == typeof(WebCategoryResponse))
            {
                var prevCategory = prevType as WebCategoryResponse;
                if (prevCategory.ParentID == ApiSettings.baseShareGuid)
                {
                    //Go to Categories
                    this.RequestCategories();
                }
                else
                {
                    var subcategories = await App.SolneniaMobileApi.MediaService.GetWebSubcategories(prevCategory.ParentID.ToString());
                    DisplayItemsList.Clear();
                    if (subcategories == null) { return; }
                    subcategories.ForEach(e => DisplayItemsList.Add(e));
                }
            }

            // For a popped file type, the file types are reloaded for the newest remaining
            // category with a non-empty parent, found the same way as in OnItemSelected.
            if (prevType.GetType() == typeof(FileTypeResponse))
            {
                var prevCategory = this.CurrentType.Where(c => c.GetType() == typeof(WebCategoryResponse) && (c as WebCategoryResponse).ParentID != Guid.Empty).
                Select(c => c as WebCategoryResponse).
                FirstOrDefault();

                var fileTypes = await App.SolneniaMobileApi.MediaService.GetFileTypes(prevCategory.CategoryID.ToString());
                DisplayItemsList.Clear();
                if (fileTypes == null) { return; }
                fileTypes.ForEach(e => DisplayItemsList.Add(e));
            }

            // IsNotInRoot is cleared once the path is empty. This line is reached only when
            // neither reload returned early on a null result.
            if (CurrentType.Count == 0)
            {
                this.IsNotInRoot = false;
            }
        }
        #endregion

        #region Search Behaviors
        public Command SearchFileCommand { get; set; }
        async void OnFileSearched(object param)
        {
            // A non-string parameter is passed on as null. The search does not touch CurrentType,
            // and a null result leaves the list as it was.
            var matchingFiles = await App.SolneniaMobileApi.MediaService.GetMediaFilesByName(param as string);
            if (matchingFiles != null)
            {
                DisplayItemsList.Clear();
                matchingFiles.ForEach(e => DisplayItemsList.Add(e));
            }
        }

        public Command SearchTextChangedCommand { get; set; }

        void OnSearchTextChanged(object param)
        {
            // Clearing the search text, null or empty, reloads the root categories and empties the path.
            if (String.IsNullOrEmpty(param as string)){
                CurrentType.Clear();
                this.IsNotInRoot = false;
                RequestCategories();
            }
        }
        #endregion

        #region Properties
        private MediaSourceShareModel _media;
        public MediaSourceShareModel Media
        {
            get { return _media; }
            set { 
                _media = value;
                OnPropertyChanged("Media");
            }
        }

        private bool _isDetailPresented;
        public bool IsDetailPresented
        {
            get { return _isDetailPresented; }
            set { 
                _isDetailPresented = value;
                OnPropertyChanged("IsDetailPresented");
            }
        }

        private bool _isNotInRoot;
        public bool IsNotInRoot
        {
            get { return _isNotInRoot; }
            set {
                // Unlike the other setters, this one raises a notification only when the value
                // actually changes.
                if (_isNotInRoot != value)
                {
                    _isNotInRoot = value;
                    OnPropertyChanged("IsNotInRoot");
                }
            }
        }

        private ObservableCollection<object> _displayItemsList;
        public ObservableCollection<object> DisplayItemsList
        {
            get { return _displayItemsList; }
            set { 
                _displayItemsList = value;
                OnPropertyChanged("DisplayItemsList");
            }
        }

        private View _mediaView;
        public View MediaView
        {
            get { return _mediaView; }
            set {
                _mediaView = value;
                OnPropertyChanged("MediaView");
            }
        }
        #endregion
        #region CopyLink
        public System.Windows.Input.ICommand CopyLinkCommand { get; set; }

        async void OnCopyLink()
        {
            // If no clipboard service is registered, nothing happens and no alert appears.
            IClipboard clipboardService = DependencyService.Get<IClipboard>();
            if (clipboardService != null)
            {
                // The returned task is not awaited, so the success alert does not wait for the
                // copy to finish.
                clipboardService.SetTextAsync(this.Media.Url);
                
                await Alert.DisplayAlert(Labels.Done, Labels.ClipboardCopySuccess, Labels.OK);
            }
        }
        #endregion

        #region Download

        public Command DownloadCommand { get; set; }
        public async void OnDownload()
        {
            try
            {
                // IsBusy stays set until the download handler runs or a failure is caught.
                IsBusy = true;

                //Dependency
                IDownloader downloader = DependencyService.Get<IDownloader>();
                if(downloader != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Subscribed per download and removed again in the handler, or here when
                        // the download fails to start, so each download raises one alert.
                        try
                        {
                            downloader.OnFileDownloaded += Dependency_OnFileDownloaded;
                            // The file at Media.Url is saved under a folder named Downloads. The
                            // outcome is reported through OnFileDownloaded, not by this call.
                            downloader.DownloadFile(Media.Url, "Downloads");
                        }
                        catch (Exception)
                        {
                            downloader.OnFileDownloaded -= Dependency_OnFileDownloaded;
                            IsBusy = false;
                            await Alert.DisplayAlert(Labels.Error, Labels.ErrorDownloadingFile, Labels.OK);
                        }
                    });
                }


            }
            catch (Exception ex)
            {
                IsBusy = false;
                await Alert.DisplayAlert(Labels.Error, Labels.ErrorDownloadingFile, Labels.OK);
            }
        }

        /// <summary>
        /// Clears IsBusy and unsubscribes through the sender. It then reports success or failure
        /// based on e.FileSaved.
        /// </summary>
        private async void Dependency_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            IsBusy = false;
            (sender as IDownloader).OnFileDownloaded -= Dependency_OnFileDownloaded;

            if (e.FileSaved)
            {
                await Alert.DisplayAlert(Labels.Done, Labels.DownloadComplete, Labels.OK);
            }
            else
            {
                await Alert.DisplayAlert(Labels.Error, Labels.ErrorDownloadingFile, Labels.OK);
            }

        }
        #endregion

        #region Share
        public Command ShareCommand { get; set; }

        public void OnShare()
        {
            
            var shareService = DependencyService.Get<ISocialShare>();

            // Passes the media URL and title to the platform share service resolved from
            // DependencyService.
            shareService.ShareMe(Media.Url, Media.Title);
        }
        #endregion

        #region Open in Browser

        public Command OpenBrowserCommand { get; set; }

        public void OnOpenBrowser()
        {
            try
            {
                // The empty catch swallows any exception, such as the Uri constructor rejecting a
                // malformed URL, so nothing is shown.
                Device.OpenUri(new Uri(Media.Url));
            }
            catch
            {
            }
        }
        #endregion
    }
}

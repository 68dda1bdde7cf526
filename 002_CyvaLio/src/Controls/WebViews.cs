using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// A web view whose JavaScript and file transfers a renderer switches on.
    /// </summary>
    public class CustomWebView : WebView
    {
        public bool EnableJavaScript { get; set; }
        public bool EnableTransferFiles { get; set; }
    }

    /// <summary>
    /// Shows the page or document at Uri; the platform renderer opens a PDF in a viewer when
    /// IsPDFUri is set.
    /// </summary>
    public class PDFViewer : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PDFViewer));
        public static readonly BindableProperty IsPDFUriProperty = BindableProperty.Create(nameof(IsPDFUri), typeof(bool), typeof(PDFViewer), false);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public bool IsPDFUri
        {
            get => (bool)GetValue(IsPDFUriProperty);
            set => SetValue(IsPDFUriProperty, value);
        }
    }

    /// <summary>
    /// The page of a web view model (WebViewModelBase): its web view shows WebContent, the
    /// navigation bar NavigationContent, and the model's appearing and disappearing commands run
    /// with the page.
    /// </summary>
    public class ExternalWebView : ContentPage
    {
        readonly CustomWebView _webView = new CustomWebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

        public ExternalWebView(bool handleSSL)
        {
            HandleSSL = handleSSL;
            _webView.SetBinding(WebView.SourceProperty, "WebContent");
            this.SetBinding(NavigationPage.TitleViewProperty, "NavigationContent");
            Content = _webView;
        }

        /// <summary>
        /// Whether the platform accepts the certificate errors of the pages shown.
        /// </summary>
        public bool HandleSSL { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ViewModels.WebViewModelBase)?.AppearingCommand.Execute(_webView);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ViewModels.WebViewModelBase)?.DisappearingCommand.Execute(null);
        }

        /// <summary>
        /// Taken off its navigation stack, the page is done and its model stops answering
        /// "ForceRefresh".
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (this.Parent == null && BindingContext is ViewModels.WebViewModelBase viewModel)
                MessagingCenter.Unsubscribe<ViewModels.Settings.ManageDisplayViewModel>(viewModel, "ForceRefresh");
        }
    }
}

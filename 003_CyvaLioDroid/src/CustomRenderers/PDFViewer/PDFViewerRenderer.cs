/*
 * Shows a Forms PDFViewer element in an Android web view, either loading its Uri directly or
 * passing it to an embedded online document viewer when IsPDFUri is set. OnElementChanged sets
 * file access and makes the first load, and OnElementPropertyChanged reloads whenever Uri changes.
 * Both go through LoadUrl, which adds a scheme and picks a web view client for each path.
 */
using Android.Content;
using Android.Webkit;
using Android.Widget;
using CyvaLio.Droid.CustomRenderers.PDFViewer;
using System;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CyvaLio.Controls.PDFViewer), typeof(CyvaLio.Droid.CustomRenderers.PDFViewer.PDFViewerRenderer))]
namespace CyvaLio.Droid.CustomRenderers.PDFViewer
{
    public class PDFViewerRenderer : WebViewRenderer
    {
        string _viewerUrl = "https://drive.google.com/viewerng/viewer?embedded=true&url=";
        public PDFViewerRenderer(Context context) : base(context)
        {
        }
        private class MyWebViewClient : WebViewClient
        {
            private string baseUrl;

            public MyWebViewClient(string url)
            {
                baseUrl = url;
            }

            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
            {
                // Returning true stops the web view from navigating, so only addresses under the
                // viewer prefix open inside it and any other link is not loaded.
                return !url.StartsWith(baseUrl);
            }
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var pdfViewer = Element as CyvaLio.Controls.PDFViewer;
                Control.Settings.AllowFileAccess = true;
                Control.Settings.AllowFileAccessFromFileURLs = false;
                Control.Settings.AllowUniversalAccessFromFileURLs = false;
                // Halts any load already in progress so that the element's own Uri is what ends up
                // shown.
                Control.StopLoading();
                LoadUrl(pdfViewer.Uri, pdfViewer.IsPDFUri);
            }
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CyvaLio.Controls.PDFViewer.UriProperty.PropertyName)
            {
                var pdfViewer = (CyvaLio.Controls.PDFViewer)sender;
                LoadUrl(pdfViewer.Uri, pdfViewer.IsPDFUri);
            }
        }
        void LoadUrl(string url, bool isPDF)
        {
            try
            {
                if (!url.StartsWith("https://") && !url.StartsWith("http://"))
                {
                    url = "https://" + url;
                }
                if (isPDF)
                {
                    // The restrictive client is set on the PDF path only; a later non-PDF load
                    // gives the web view back its own client.
                    Control.SetWebViewClient(new MyWebViewClient(_viewerUrl));
                    // The document address is escaped into the viewer's url parameter.
                    Control.LoadUrl($"{_viewerUrl}{Uri.EscapeDataString(url)}");
                }
                else
                {
                    // Puts back the renderer's own client.
                    Control.SetWebViewClient(GetWebViewClient());
                    Control.LoadUrl(url);
                    // Allows pinch zoom without on-screen buttons and fits wide pages to the
                    // view's width.
                    Control.Settings.BuiltInZoomControls = true;
                    Control.Settings.DisplayZoomControls = false;
                    Control.Settings.LoadWithOverviewMode = true;
                    Control.Settings.UseWideViewPort = true;
                }

            }
            catch (Exception) { }
        }
    }
}

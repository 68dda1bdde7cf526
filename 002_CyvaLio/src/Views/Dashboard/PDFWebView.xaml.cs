/*
 * Builds a page whose XAML bindings use a PDFWebViewModel, created from the given title, URL and
 * PDF flag and handed this page itself.
 */
using CyvaLio.Styles;
using CyvaLio.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFWebView : ContentPage
    {
        public PDFWebView(string title, string url, bool isPDF = true)
        {
            InitializeComponent();
            BindingContext = new PDFWebViewModel(this, title, url, isPDF);
        }
    }
}

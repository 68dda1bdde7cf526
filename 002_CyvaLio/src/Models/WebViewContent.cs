/*
 * Holds a title and the URL of a page to display.
 */
using Xamarin.Forms;

namespace CyvaLio.Models
{
    public class WebViewContent
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }
}

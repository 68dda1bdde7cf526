/*
 * Holds one news item's title, content and the command it runs.
 */
using Xamarin.Forms;

namespace CyvaLio.Models
{
    public class DashboardNewsModel
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public Command Command { get; set; }
    }
}

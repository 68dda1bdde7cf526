using Xamarin.Forms;

namespace CyvaLio.Models
{
    /// <summary>
    /// Carousel object used by dashboard
    /// </summary>
    public class DashboardCarouselSource
    {
        public string URL { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Position value for the carousel; nothing in this class sorts by it.
        /// </summary>
        public int Order { get; set; }
        public Command Command { get; set; }
    }
}

/*
 * Enrollment screen data: tips, enrollment links and a QR image source; each tip is a title and
 * content pair.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CyvaLio.Models.Enroll
{
    public class EnrollModel
    {
        public ObservableCollection<TipEnrollModel> Tips { get; set; }
        public string EnrollLink { get; set; }
        public string EnrollDistributorLink { get; set; }
        public string EnrollMemberLink { get; set; }
        public ImageSource QRSource { get; set; }
    }
    public class TipEnrollModel
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}

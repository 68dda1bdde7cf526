using CyvaLio.Controls;
using Xamarin.Forms;

namespace CyvaLio.Views.Settings.Cells
{
    /// <summary>
    /// A row of the About page: a title over its value.
    /// </summary>
    public class AboutListCell : BaseListCell
    {
        public AboutListCell()
        {
            Title.SetBinding(Label.TextProperty, "Title");
            SubTitle1.SetBinding(Label.TextProperty, "Subtitle");
        }
    }
}

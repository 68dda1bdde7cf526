/*
 * List cell whose title label binds to the item's TypeDescription property.
 */
using CyvaLio.Controls;
using Xamarin.Forms;

namespace CyvaLio.Views.SocialShare.Cell
{
    public class FileTypeCell : BaseListCell
    {
        public FileTypeCell()
        {
            Title.SetBinding(Label.TextProperty, "TypeDescription");
        }
    }
}

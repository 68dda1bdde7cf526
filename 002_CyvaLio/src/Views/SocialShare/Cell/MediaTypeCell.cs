/*
 * List cell whose title label binds to the item's Title property.
 */
using CyvaLio.Controls;
using Xamarin.Forms;

namespace CyvaLio.Views.SocialShare.Cell
{
    public class MediaTypeCell : BaseListCell
    {

        public MediaTypeCell()
        {
            Title.SetBinding(Label.TextProperty, "Title");
        }

    }
}

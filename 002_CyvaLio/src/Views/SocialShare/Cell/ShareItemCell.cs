/*
 * List cell whose title label binds by name to the item's CategoryDescription property.
 */
using CyvaLio.Controls;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;

namespace CyvaLio.Views.SocialShare.Cell
{
    public class ShareItemCell : BaseListCell
    {

        public ShareItemCell()
        {
            Title.SetBinding(Label.TextProperty, "CategoryDescription");
        }
    }
}

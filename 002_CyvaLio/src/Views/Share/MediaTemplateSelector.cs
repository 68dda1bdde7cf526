/*
 * Picks a list cell for each bound item by its exact runtime type: category responses get
 * ShareItemCell, file type responses get FileTypeCell, file source responses get MediaTypeCell,
 * and any other item gets the category cell.
 */
using CyvaLio.Views.SocialShare.Cell;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;

namespace CyvaLio.Views.Share
{
    public class MediaTemplateSelector : DataTemplateSelector
    {
        public readonly DataTemplate CategoryTemplate = new DataTemplate(typeof(ShareItemCell));
        public readonly DataTemplate FileTemplate = new DataTemplate(typeof(FileTypeCell));
        public readonly DataTemplate MediaTemplate = new DataTemplate(typeof(MediaTypeCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Exact type comparison means a subclass of one of these responses does not match and
            // falls through to the default.
            if (item.GetType() == typeof(WebCategoryResponse))
            {
                return CategoryTemplate;
            }
            else if(item.GetType() == typeof(FileTypeResponse))
            {
                return FileTemplate;
            }
            else if (item.GetType() == typeof(FileSourceResponse))
            {
                return MediaTemplate;
            }

            return CategoryTemplate;
        }
    }
}

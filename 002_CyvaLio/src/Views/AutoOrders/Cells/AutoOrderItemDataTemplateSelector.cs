/*
 * Chooses the cell template for each auto order item: the top-rounded cell for the first item, the
 * bottom-rounded cell for the last, and the plain cell otherwise. The three templates are created
 * once per selector and reused for every item.
 */
using CyvaLio.Models.AutoOrders;
using Xamarin.Forms;

namespace CyvaLio.Views.AutoOrders.Cells
{
    class AutoOrderItemDataTemplateSelector : DataTemplateSelector
    {
        DataTemplate _topDataTemplate = new DataTemplate(typeof(AutoOrderItemCell.AutoOrderTopItemCell));
        DataTemplate _bottomDataTemplate = new DataTemplate(typeof(AutoOrderItemCell.AutoOrderBottomItemCell));
        DataTemplate _normalDataTemplate = new DataTemplate(typeof(AutoOrderItemCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var autoOrderDetail = item as AutoOrderDetail;


            // IsFirst is checked first, so an item marked both first and last gets the top cell.
            if (autoOrderDetail.IsFirst)
                return _topDataTemplate;
            else if (autoOrderDetail.IsLast)
                return _bottomDataTemplate;
            else
                return _normalDataTemplate;
        }
    }
}

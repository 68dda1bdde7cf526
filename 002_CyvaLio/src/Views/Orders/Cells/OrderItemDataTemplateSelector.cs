/*
 * Chooses which OrderItemCell variant renders each order item from its IsFirst, IsLast and
 * ParentItemID values. The five templates are created once per selector and reused for every item.
 */
using CyvaLio.Models.Orders;
using Xamarin.Forms;

namespace CyvaLio.Views.Orders.Cells
{
    public class OrderItemDataTemplateSelector : DataTemplateSelector
    {
        DataTemplate _topDataTemplate = new DataTemplate(typeof(OrderItemCell.OrderTopItemCell));
        DataTemplate _bottomDataTemplate = new DataTemplate(typeof(OrderItemCell.OrderBottomItemCell));
        DataTemplate _normalDataTemplate = new DataTemplate(typeof(OrderItemCell));
        DataTemplate _childDataTemplate = new DataTemplate(typeof(OrderItemCell.OrderChildItemCell));
        DataTemplate _orderChildItemBottomCell = new DataTemplate(typeof(OrderItemCell.OrderChildItemBottomCell));

        /// <summary>
        /// The item must be an OrderDetail. Checks run in order and IsFirst wins, so a lone item
        /// that is both first and last, or a first item that has a parent, gets the top template. A
        /// ParentItemID above zero marks a child row.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var orderItem = item as OrderDetail;

            if (orderItem.IsFirst)
            {
                return _topDataTemplate;
            }

            if (orderItem.IsLast)
            {
                if (orderItem.ParentItemID > 0)
                {
                    return _orderChildItemBottomCell;
                }
                return _bottomDataTemplate;
            }

            if (orderItem.ParentItemID > 0)
            {
                return _childDataTemplate;
            }

            return _normalDataTemplate;
        }
    }
}

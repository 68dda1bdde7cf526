/*
 * Copies one order-detail reply from the server into a line item, property by property, renaming
 * ItemID to ItemId. The constructor leaves IsFirst and IsLast false, so the code that builds the
 * list must set them on its two ends.
 */
using Solnenia_MobileApiModels.ResponseModels;

namespace CyvaLio.Models.Orders
{
    /// <summary>
    /// One line of an order's detail, with its place in the list.
    /// </summary>
    public class OrderDetail
    {
        public int ItemId { get; set; }
        public int ParentItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        public decimal PriceTotal { get; set; }
        public string CurrencyCode { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Not set by the constructor; both stay false until the list builder marks its first and
        /// last lines, and a one-line list needs both set on the same line.
        /// </summary>
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        public OrderDetail(OrderDetailReply orderDetail)
        {
            this.ItemId = orderDetail.ItemID;
            this.ParentItemID = orderDetail.ParentItemID;
            this.ItemCode = orderDetail.ItemCode;
            this.ItemDescription = orderDetail.ItemDescription;
            this.Quantity = orderDetail.Quantity;
            this.PriceTotal = orderDetail.PriceTotal;
            this.CurrencyCode = orderDetail.CurrencyCode;
            this.ImageUrl = orderDetail.ImageUrl;
        }
    }
}

/*
 * One line of a recurring order, built by copying every field of a service detail response except
 * the two position flags.
 */
using Solnenia_MobileApiModels.ResponseModels;

namespace CyvaLio.Models.AutoOrders
{
    public class AutoOrderDetail
    {
        public int AutoOrderID { get; set; }
        public int ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ParentItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        public decimal PriceEach { get; set; }
        public decimal PriceTotal { get; set; }
        public decimal BusinessVolumeEach { get; set; }
        public decimal BusinessVolume { get; set; }
        public decimal CommissionableVolumeEach { get; set; }
        public decimal CommissionableVolume { get; set; }
        public string ImageUrl { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// IsFirst and IsLast are not copied from the response; AutoOrder.FromAutoOrderReply sets
        /// them on the first and last lines so a list can style its edges.
        /// </summary>
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        /// <summary>
        /// Copies values as they stand, so ImageUrl must be set on the response before this runs
        /// for the built image link to appear here.
        /// </summary>
        public AutoOrderDetail(AutoOrderDetailResponse autoOrderDetail)
        {
            this.AutoOrderID = autoOrderDetail.AutoOrderID;
            this.ItemID = autoOrderDetail.ItemID;
            this.ItemCode = autoOrderDetail.ItemCode;
            this.ParentItemCode = autoOrderDetail.ParentItemCode;
            this.ItemDescription = autoOrderDetail.ItemDescription;
            this.Quantity = autoOrderDetail.Quantity;
            this.PriceEach = autoOrderDetail.PriceEach;
            this.PriceTotal = autoOrderDetail.PriceTotal;
            this.BusinessVolumeEach = autoOrderDetail.BusinessVolumeEach;
            this.BusinessVolume = autoOrderDetail.BusinessVolume;
            this.CommissionableVolumeEach = autoOrderDetail.CommissionableVolumeEach;
            this.CommissionableVolume = autoOrderDetail.CommissionableVolume;
            this.ImageUrl = autoOrderDetail.ImageUrl;
            this.CurrencyCode = autoOrderDetail.CurrencyCode;

        }
    }
}

/*
 * Declares the order reply shapes as plain settable properties. OrderReply extends the list-row
 * fields of OrderDetailBase with shipping, type, status, totals and payments. AutoOrderReply is
 * the full form of an auto order and AutoOrderResponse its list row, and both hold lines of the
 * same AutoOrderDetailResponse type. No class computes anything: totals, per-unit values and
 * paired IDs are all set independently.
 */
using System;
using System.Collections.Generic;
using Solnenia_MobileApiModels.Shared;

namespace Solnenia_MobileApiModels.ResponseModels
{
    /// <summary>
    /// The fields an order's list row shows.
    /// </summary>
    public class OrderDetailBase
    {
        public int OrderID { get; set; }
        public DateTime OrderDate { get; set; }
        public decimal Total { get; set; }
        public string CurrencyCode { get; set; }
        public int OrderStatusID { get; set; }
        /// <summary>
        /// Nothing here initializes the array, so it stays null unless the reply fills it.
        /// </summary>
        public OrderDetailReply[] Details { get; set; }
    }

    public class OrderReply : OrderDetailBase
    {
        /// <summary>
        /// The recipient's address; AutoOrderReply calls the same kind of field Recipient.
        /// </summary>
        public ShippingAddress Recipeint { get; set; }
        public ShipMethod ShipMethod { get; set; }
        /// <summary>
        /// Each ID sits next to its object (ShipMethodID beside ShipMethod, OrderTypeID beside
        /// OrderType). They are set separately, and nothing keeps them in agreement.
        /// </summary>
        public int ShipMethodID { get; set; }
        public OrderTypeReply OrderType { get; set; }
        public int OrderTypeID { get; set; }
        public OrderStatus OrderStatus { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal DiscountTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal SubTotal { get; set; }
        public string TrackingNumber1 { get; set; }
        /// <summary>
        /// Not nullable, so an order with no ship date set reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime ShippedDate { get; set; }
        /// <summary>
        /// Nullable, unlike the other IDs, so its absence is null rather than zero.
        /// </summary>
        public int? AutoOrderID { get; set; }
        public int ItemID { get; set; }
        public int CustomerID { get; set; }
        public PaymentReply[] Payment { get; set; }
    }

    public class OrderDetailReply
    {
        public int ItemID { get; set; }
        /// <summary>
        /// Order lines name their parent by int ID, while AutoOrderDetailResponse names it by
        /// ParentItemCode.
        /// </summary>
        public int ParentItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        public decimal PriceTotal { get; set; }
        public string CurrencyCode { get; set; }
        public string ImageUrl { get; set; }
    }

    public class OrderTypeReply
    {
    }

    public class PaymentReply
    {
        public string CreditCardNumber { get; set; }
    }

    public class AutoOrderReply
    {
        public int AutoOrderID { get; set; }
        public int CustomerID { get; set; }
        public string Description { get; set; }
        public int AutoOrderStatusID { get; set; }
        public int FrequencyTypeID { get; set; }
        public int WarehouseID { get; set; }
        public int ShipMethodID { get; set; }
        public ShipMethod ShipMethod { get; set; }
        public ShippingAddress Recipient { get; set; }
        public int AutoOrderProcessTypeID { get; set; }
        /// <summary>
        /// The enum value runs one above AutoOrderPaymentTypeID: ID 1 goes with PrimaryCreditCard
        /// (2) and ID 2 with ACH (3). Both are set separately, so whoever fills them must keep the
        /// pair in step.
        /// </summary>
        public AutoOrderPaymentType AutoOrderPaymentType { get; set; }
        /// <summary>
        /// The server's ID of the payment type; see AutoOrderPaymentType.
        /// </summary>
        public int AutoOrderPaymentTypeID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal DiscountTotal { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public decimal Total { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// The nullable dates are null when unset, while StartDate and CreatedDate fall back to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? StopDate { get; set; }
        public DateTime? LastRunDate { get; set; }
        public DateTime? NextRunDate { get; set; }
        public DateTime? CancelledDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public AutoOrderDetailResponse[] Details { get; set; }
    }

    /// <summary>
    /// The fields an auto order's list row shows.
    /// </summary>
    public class AutoOrderResponse
    {
        public int AutoOrderID { get; set; }
        public DateTime? NextRunDate { get; set; }
        public decimal Total { get; set; }
        public string CurrencyCode { get; set; }
        public int AutoOrderStatusID { get; set; }
        /// <summary>
        /// A List here but an array in AutoOrderReply.Details; both hold AutoOrderDetailResponse.
        /// </summary>
        public List<AutoOrderDetailResponse> Items { get; set; }
    }

    public class AutoOrderDetailResponse
    {
        public int AutoOrderID { get; set; }
        public int ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ParentItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Each per-unit figure sits beside its total, and nothing derives one from the other or
        /// from Quantity.
        /// </summary>
        public decimal PriceEach { get; set; }
        public decimal PriceTotal { get; set; }
        public decimal BusinessVolumeEach { get; set; }
        public decimal BusinessVolume { get; set; }
        public decimal CommissionableVolumeEach { get; set; }
        public decimal CommissionableVolume { get; set; }
        public string CurrencyCode { get; set; }
        public string ImageUrl { get; set; }
    }
}

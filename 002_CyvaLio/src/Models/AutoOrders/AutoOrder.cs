/*
 * Holds one recurring order for display and fills it from a service reply through
 * FromAutoOrderReply. That method copies the reply's totals, dates and identifiers. It wraps each
 * line item in an AutoOrderDetail with a product image link and first/last flags, and builds the
 * estimated-total caption from the subtotal and unit count. Last, it awaits the saved payment
 * methods and picks the one this order charges. The display properties read state that method
 * sets, and PaymentMethod is only set after the await.
 */
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Models.PaymentMethods;
using CyvaLio.Models.PaymentMethods.Interfaces;

namespace CyvaLio.Models.AutoOrders
{
    public class AutoOrder
    {
        public decimal SubTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal DiscountTotal { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public decimal Total { get; set; }
        public AutoOrderDetailResponse[] Details { get; set; }
        public ShipMethod ShipMethod { get; set; }
        public ShippingAddress Recipient { get; set; }
        public int AutoOrderID { get; set; }
        public int CustomerID { get; set; }
        public string Description { get; set; }
        public int AutoOrderStatusID { get; set; }
        public int FrequencyTypeID { get; set; }
        public string CurrencyCode { get; set; }
        public int WarehouseID { get; set; }
        public int ShipMethodID { get; set; }
        public int AutoOrderProcessTypeID { get; set; }
        public string Notes { get; set; }
        public int AutoOrderPaymentTypeID { get; set; }
        public AutoOrderPaymentType AutoOrderPaymentType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? StopDate { get; set; }
        public DateTime? LastRunDate { get; set; }
        public DateTime? NextRunDate { get; set; }
        public DateTime? CancelledDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Set only by FromAutoOrderReply and null until it runs, like DetailsList below.
        /// </summary>
        public string EstTotal { get; private set; }
        public List<AutoOrderDetail> DetailsList { get; private set; }
        /// <summary>
        /// Throws NullReferenceException when Recipient is null, as do the two properties below; a
        /// null name part becomes empty text, so only LastName "Lee" gives " Lee".
        /// </summary>
        public string ShippingAddressName => $@"{Recipient.FirstName} {Recipient.LastName}";
        public string ShippingAddressPart1 => Recipient.Address1;
        public string ShippingAddressPart2 => $@"{Recipient.City}, {Recipient.State} {Recipient.Zip}";
        public IAutoOrderPaymentMethod PaymentMethod { get; set; }
        /// <summary>
        /// Yields the card number for a CreditCard and the no-method label when PaymentMethod is
        /// null, and falls back to the same label if reading the method throws.
        /// </summary>
        public string PaymentData
        {
            get
            {
                // A method that is not a CreditCard, such as a bank account, describes itself.
                try
                {
                    return PaymentMethod == null ? Labels.NoPaymentMethodFound : PaymentMethod is CreditCard card ? card.CardNumber : PaymentMethod.ToString();
                }
                catch
                {
                    return Labels.NoPaymentMethodFound;
                }
            }
        }
        /// <summary>
        /// Must be awaited before PaymentMethod or PaymentData are read; Details must be non-null,
        /// or the foreach below throws.
        /// </summary>
        public async Task FromAutoOrderReply(AutoOrderReply autoOrder)
        {
            this.SubTotal = autoOrder.SubTotal;
            this.TaxTotal = autoOrder.TaxTotal;
            this.ShippingTotal = autoOrder.ShippingTotal;
            this.DiscountTotal = autoOrder.DiscountTotal;
            this.BusinessVolumeTotal = autoOrder.BusinessVolumeTotal;
            this.CommissionableVolumeTotal = autoOrder.CommissionableVolumeTotal;
            this.Total = autoOrder.Total;
            this.Details = autoOrder.Details;
            this.ShipMethod = autoOrder.ShipMethod;
            this.Recipient = autoOrder.Recipient;
            this.AutoOrderID = autoOrder.AutoOrderID;
            this.CustomerID = autoOrder.CustomerID;
            this.Description = autoOrder.Description;
            this.AutoOrderStatusID = autoOrder.AutoOrderStatusID;
            this.FrequencyTypeID = autoOrder.FrequencyTypeID;
            this.CurrencyCode = autoOrder.CurrencyCode;
            this.WarehouseID = autoOrder.WarehouseID;
            this.ShipMethodID = autoOrder.ShipMethodID;
            this.AutoOrderProcessTypeID = autoOrder.AutoOrderProcessTypeID;
            this.AutoOrderPaymentType = autoOrder.AutoOrderPaymentType;
            this.AutoOrderPaymentTypeID = autoOrder.AutoOrderPaymentTypeID;
            this.StartDate = autoOrder.StartDate;
            this.StopDate = autoOrder.StopDate;
            this.LastRunDate = autoOrder.LastRunDate;
            this.NextRunDate = autoOrder.NextRunDate;
            this.CancelledDate = autoOrder.CancelledDate;
            this.CreatedDate = autoOrder.CreatedDate;
            this.CreatedBy = autoOrder.CreatedBy;

            // Counts units across all lines for the caption built after the loop.
            int totalQty = 0;
            DetailsList = new List<AutoOrderDetail>();
            foreach (var detail in this.Details)
            {
                string countryIso = App.Identity.Country;
                string sku = detail.ItemCode;
                // Keeps only digits, spaces and hyphens, so an item code "AB-12 3x" becomes "-12
                // 3" in the image path.
                System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^0-9 -]");
                sku = rgx.Replace(sku ?? "", "");
                // Without a country or an item code, the detail keeps the ImageUrl sent in the
                // reply.
                if (!string.IsNullOrEmpty(countryIso) && !string.IsNullOrEmpty(detail.ItemCode))
                {
                    // Set on the reply item before it is wrapped below, because the
                    // AutoOrderDetail constructor copies ImageUrl; the whole link, country and SKU
                    // included, is lowercased.
                    detail.ImageUrl = $"https://s3-us-west-1.amazonaws.com/static.storefront.example/market/{countryIso}/sku/{sku}/landingpage_s.jpg".ToLower();
                }
                // Convert.ToInt32 rounds a fractional quantity to the nearest even integer, so 2.5
                // counts as 2 and 3.5 as 4.
                totalQty += Convert.ToInt32(detail.Quantity);
                DetailsList.Add(new AutoOrderDetail(detail));
            }

            // A single line gets both IsFirst and IsLast; an empty list gets neither.
            if (DetailsList.Count != 0)
            {
                DetailsList[0].IsFirst = true;
                DetailsList[DetailsList.Count - 1].IsLast = true;
            }

            // Uses SubTotal, not Total, formatted in the order's currency, and passes the unit
            // count as the second format argument.
            this.EstTotal = string.Format(Labels.EstimatedTotalFormat, Utilities.GlobalUtilities.FormatCurrency(this.SubTotal, this.CurrencyCode), totalQty);
            AutoOrderPaymentType paymentType;
            // Any integer string parses, even one with no named member, so an ID of 3 yields the
            // enum value 3 and replaces the value copied from the reply.
            if (Enum.TryParse(AutoOrderPaymentTypeID.ToString(), out paymentType))
            {
                this.AutoOrderPaymentType = paymentType;
            }

            // Fetches the methods of the signed-in customer from App.Identity, not of this order's
            // CustomerID.
            var paymentMethods = await App.DataService.GetCustomerPaymentMethodsAsync(App.Identity.CustomerID);
            // Keeps the first auto-order-capable method whose payment type, minus one, equals this
            // order's type; with no match PaymentMethod stays null and PaymentData shows the
            // no-method label.
            this.PaymentMethod = paymentMethods.OfType<CyvaLio.Models.PaymentMethods.Interfaces.IAutoOrderPaymentMethod>().FirstOrDefault(c => c.AutoOrderPaymentType - 1 == this.AutoOrderPaymentType);
        }
    }
}

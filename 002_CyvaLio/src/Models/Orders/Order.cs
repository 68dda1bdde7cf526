/*
 * Builds a display model of one order from an OrderReply: the constructor copies every reply
 * field, then walks the detail lines to possibly set each item's image URL, total the quantity and
 * wrap each line as an OrderDetail. It then sorts those lines so child items follow their parent,
 * flags the first and last, and formats the estimated total. The remaining properties compose
 * address and payment text from the copied fields on each read.
 */
using System;
using Solnenia_MobileApiModels.Shared;
using System.Collections.Generic;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Localization.Resources;
using CyvaLio.Utilities;
using System.Text.RegularExpressions;
using System.Linq;

namespace CyvaLio.Models.Orders
{
    public class Order
    {

        public ShippingAddress Recipeint { get; set; }

        public ShipMethod ShipMethod { get; set; }

        public int ShipMethodID { get; set; }

        public OrderTypeReply OrderType { get; set; }

        public int OrderTypeID { get; set; }

        public OrderStatus OrderStatus { get; set; }

        public int OrderStatusID { get; set; }

        public decimal CommissionableVolumeTotal { get; set; }
        
        public decimal BusinessVolumeTotal { get; set; }
        
        public decimal DiscountTotal { get; set; }

        public decimal TaxTotal { get; set; }

        public decimal ShippingTotal { get; set; }

        public decimal SubTotal { get; set; }
        
        public string TrackingNumber1 { get; set; }

        public decimal Total { get; set; }
        
        public string CurrencyCode { get; set; }
        
        public DateTime ShippedDate { get; set; }

        public DateTime OrderDate { get; set; }

        public int? AutoOrderID { get; set; }
        
        public int ItemID { get; set; }
        
        public int OrderID { get; set; }
        
        public int CustomerID { get; set; }

        public OrderDetailReply[] Details { get; set; }
        
        public PaymentReply[] Payment { get; set; }

        public string EstTotal {get;private set;}

        public List<OrderDetail> DetailsList { get; private set; }



        public Order(OrderReply order)
        {
            Recipeint = order.Recipeint;
            ShipMethod = order.ShipMethod;
            ShipMethodID = order.ShipMethodID;
            OrderType = order.OrderType;
            OrderTypeID = order.OrderTypeID;
            OrderStatus = order.OrderStatus;
            OrderStatusID = order.OrderStatusID;
            CommissionableVolumeTotal = order.CommissionableVolumeTotal;
            BusinessVolumeTotal = order.BusinessVolumeTotal;
            DiscountTotal = order.DiscountTotal;
            TaxTotal = order.TaxTotal;
            ShippingTotal = order.ShippingTotal;
            SubTotal = order.SubTotal;
            TrackingNumber1 = order.TrackingNumber1;
            Total = order.Total;
            CurrencyCode = order.CurrencyCode;
            ShippedDate = order.ShippedDate;
            OrderDate = order.OrderDate;
            AutoOrderID = order.AutoOrderID;
            ItemID = order.ItemID;
            OrderID = order.OrderID;
            CustomerID = order.CustomerID;
            Details = order.Details;
            Payment = order.Payment;

            // Quantity is summed across every detail line and is only used in the estimated-total
            // text below.
            int quantity = 0;
            DetailsList = new List<OrderDetail>();
            foreach (var item in Details)
            {
                var country = App.Identity.Country;
                var itemCode = item.ItemCode;

                // Strips everything but digits, spaces and hyphens from the item code before it
                // goes into the image path; a null code becomes empty.
                Regex rgx = new Regex("[^0-9 -]");
                itemCode = rgx.Replace(itemCode ?? "", "");

                // The image URL is set only when both the identity's country and the raw item code
                // are present, and the whole path is lowercased; otherwise the line keeps the
                // ImageUrl it arrived with.
                if (!string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(item.ItemCode))
                {
                    item.ImageUrl = string.Format("https://s3-us-west-1.amazonaws.com/static.storefront.example/market/{0}/sku/{1}/landingpage_s.jpg", country, itemCode).ToLower();
                }
                    
                quantity += Convert.ToInt32(item.Quantity);
                DetailsList.Add(new OrderDetail(item));
            }

            //Sorting items by parent child relationship 
            DetailsList = DetailsList.OrderBy(d => d.ParentItemID != 0 ? $"{d.ParentItemID}- {d.ItemId}" : $"{d.ItemId}- ").ToList();
            // The sort keys above are strings such as "12- " for item 12 and "12- 5" for its child
            // 5, so the child sorts right after its parent; keys compare as text, so item 100
            // sorts before item 20. IsFirst and IsLast are set after sorting so they mark the ends
            // of the displayed order, and an empty list gets no flags.
            if (DetailsList.Count > 0)
            {
                DetailsList[0].IsFirst = true;
                DetailsList[DetailsList.Count - 1].IsLast = true;
            }


            // Uses SubTotal, not Total, with the summed quantity; three lines of quantity 1, 2 and
            // 1 pass 4 as the count.
            EstTotal = string.Format(Labels.EstimatedTotalFormat, GlobalUtilities.FormatCurrency(SubTotal, CurrencyCode), quantity);
        }

        /// <summary>
        /// These address properties are recomputed from Recipeint on every read, so they follow
        /// later changes to it.
        /// </summary>
        public string ShippingAddressName
        {
            get
            {
                return string.Format("{0} {1}", Recipeint.FirstName, Recipeint.LastName);
            }
        }

        public string ShippingAddressPart1
        {
            get
            {
                return Recipeint.Address1;
            }
        }

        public string ShippingAddressPart2
        {
            get
            {
                return string.Format("{0}, {1} {2}", Recipeint.City, Recipeint.State, Recipeint.Zip);
            }
        }

        public string PaymentData
        {
            get
            {
                // Only the first payment is shown; no payments or an empty card number on the
                // first one yields the no-payments label.
                if (Payment == null || Payment.Length == 0 || string.IsNullOrEmpty(Payment[0].CreditCardNumber))
                {
                    return Labels.NoPaymentsFound;
                }

                // Keeps the last four characters, so ************1234 shows 1234; Math.Max stops a
                // shorter value such as 123 from giving a negative start, and it is then shown
                // whole.
                return string.Format(Labels.CardLastDigits, Payment[0].CreditCardNumber.Substring(Math.Max(Payment[0].CreditCardNumber.Length - 4, 0)));
            }
        }
    }
     
}

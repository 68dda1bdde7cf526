/*
 * Turns an order status code into the OrderStatuses description, upper-cased for the status label.
 */
using CyvaLio.Settings;
using CyvaLio.Settings.Lookups;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CyvaLio.Views.Orders.Cells
{
    public class OrderStatusTextConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a boxed int. ToUpper uses the current culture's casing rules.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            /*Convert Value to Text*/
            return OrderStatuses.GetDescription((int)value).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Maps an integer order status code to the text colour that the order cell uses for its status
 * label.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using CyvaLio.Styles;

namespace CyvaLio.Views.Orders.Cells
{
    public class OrderStatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int. Codes collapse onto four status colours, with several
            // codes sharing one, and any code not listed falls back to the platform accent colour.
            // For example, 0, 2, 3 and 4 all give the cancelled colour.
            switch ((int)value)
            {
                case 5:
                    return Colors.OrderStatusPending;
                case 6:
                    return Colors.OrderStatusPending;
                case 7:
                    return Colors.OrderStatusPrinted;
                case 8:
                    return Colors.OrderStatusPrinted;
                case 10:
                    return Colors.OrderStatusPending;
                case 9:
                    return Colors.OrderStatusShipped;

                case 0: // Cancelled
                case 3:
                case 4:
                case 2:
                    return Colors.OrderStatusCancelled;
                case 1: // Pending
                    return Colors.OrderStatusPending;
                default:
                    return Color.Accent;
            }
        }

        /// <summary>
        /// The status label only reads the code, so converting a colour back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

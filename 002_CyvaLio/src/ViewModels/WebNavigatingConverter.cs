/*
 * Returns the URL of a web view's navigating event for binding and cancels the web view's own
 * navigation of tel: links while still returning them; any other value yields an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    public class WebNavigatingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var args = value as WebNavigatingEventArgs;
            if (args != null)
            {
                if (args.Url.StartsWith("tel:"))
                {
                    args.Cancel = true;
                }

                return args.Url;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

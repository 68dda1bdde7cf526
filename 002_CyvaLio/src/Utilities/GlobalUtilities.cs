using System;
using CyvaLio.Services.Currency;
using CyvaLio.Settings;
using Xamarin.Forms;

namespace CyvaLio.Utilities
{
    public static class GlobalUtilities
    {
        public enum AvatarType
        {
            Default,
            Large
        }

        /// <summary>
        /// The server's address of a member's photo. refresh adds the current time, so a photo
        /// that has just changed is not taken from the image cache.
        /// </summary>
        public static string GetCustomerAvatarUrl(int customerId, AvatarType type, bool refresh = false)
        {
            var url = $"{ApiSettings.ApiUrlBase}customer/avatar?customerID={customerId}&size={type}";
            return refresh ? $"{url}&t={DateTime.Now.Ticks}" : url;
        }

        /// <summary>
        /// Formats through the platform's ICurrencyFormatter with the signed-in member's country.
        /// </summary>
        public static string FormatCurrency(decimal amount, string currencyCode)
        {
            return DependencyService.Get<ICurrencyFormatter>().FormatCurrency(amount, currencyCode, App.Identity?.Country);
        }

        /// <summary>
        /// "#RRGGBB"; the alpha is left out.
        /// </summary>
        public static string ColorToString(Color c)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(c.R * 255), (int)Math.Round(c.G * 255), (int)Math.Round(c.B * 255));
        }
    }
}

/*
 * Reads and clears WebView cookies through the shared CookieManager. ClearCookies parses a
 * domain's cookies with GetAllCookies, overwrites each name listed in keys with an empty value,
 * then flushes the store.
 */
using Android.Webkit;
using CyvaLio.Services.CookieStorage;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.CookieStorage.CookieStorage))]
namespace CyvaLio.Droid.Services.CookieStorage
{
    public class CookieStorage : ICookieStorage
    {
        public void ClearAllCookies()
        {
            CookieManager.Instance.RemoveAllCookies(null);
        }

        /// <summary>
        /// Runs on a background task; the returned Task completes after Flush.
        /// </summary>
        public Task ClearCookies(string domain, string[] keys)
        {
            return Task.Factory.StartNew(() =>
            {
                var cookieManager = CookieManager.Instance;
                var cookies = GetAllCookies(domain);
                foreach (var cookie in cookies)
                {
                    if (keys.Contains(cookie.Key, System.StringComparer.InvariantCultureIgnoreCase))
                    {
                        // Setting name= with no value blanks the cookie rather than removing it.
                        cookieManager.SetCookie(domain, cookie.Key + "=;");
                    }
                }
                cookieManager.Flush();
            });
        }

        public Dictionary<string, string> GetAllCookies(string domain)
        {
            var cookies = new Dictionary<string, string>();
            string cookieString = CookieManager.Instance.GetCookie(domain);
             // For a=1; b=x=y; the result maps a to 1 and b to x=y, and the empty piece after the
             // trailing semicolon adds an empty name with an empty value.
             if (!string.IsNullOrEmpty(cookieString))
                 foreach (var cookie in cookieString.Split(";", System.StringSplitOptions.None))
                 {
                     // The value runs from the first equals sign; a name sent twice keeps its first value.
                     var parts = cookie.Trim().Split("=", 2, System.StringSplitOptions.None);
                     cookies.TryAdd(parts[0], parts.Length > 1 ? parts[1] : "");
                 }
            return cookies;
        }
    }
}

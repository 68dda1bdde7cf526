/*
 * Formats an amount as currency using an ICU locale picked for the currency and country codes.
 * When no locale uses that currency, it falls back to the .NET current-culture currency format.
 * Locale picks are cached per currency and country pair; on a miss, all available ICU locales are
 * grouped by their currency before choosing.
 */
using Android.Icu.Text;
using Android.Icu.Util;
using CyvaLio.Services.Currency;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.Currency.CurrencyFormatter))]
namespace CyvaLio.Droid.Services.Currency
{
    public class CurrencyFormatter : ICurrencyFormatter
    {
        /// <summary>
        /// Caches the locale chosen for each currency code and country code.
        /// </summary>
        private static Dictionary<string, ULocale> ISOCurrenciesCache = new Dictionary<string, ULocale>();
        public string FormatCurrency(decimal amount, string currencyCode, string countryCode)
        {
            ULocale ciLocale = GetLocale(currencyCode, countryCode);
            if (ciLocale != null)
            {
                // The locale's own currency equals currencyCode, because GetLocale picks it from
                // locales grouped by that code.
                NumberFormat nfi = NumberFormat.GetCurrencyInstance(ciLocale);
                nfi.Currency = Android.Icu.Util.Currency.GetInstance(ciLocale);
                return nfi.Format(Convert.ToDouble(amount));
            }
            return amount.ToString("C");
        }

        private ULocale GetLocale(string currencyCode, string countryCode)
        {
            // The key is a plain concatenation, so EUR with DE is stored as EURDE.
            if (ISOCurrenciesCache.ContainsKey(currencyCode + countryCode))
            {
                return ISOCurrenciesCache[currencyCode + countryCode];
            }
            else
            {
                if (GetAllLocales().TryGetValue(currencyCode, out List<ULocale> locales))
                {
                    // Country codes compare exactly, so a lowercase code never matches and the
                    // currency-wide choice is used.
                    var countrySpecific = locales.Where(x => x.Country == countryCode);
                    ULocale locale;
                    // Preference order: an English locale in the country, any locale in the
                    // country, an English locale for the currency, then the first locale for it.
                    if (countrySpecific.Any())
                        locale = countrySpecific.FirstOrDefault(x => x.Language == "en") ?? countrySpecific.First();
                    else
                        locale = locales.FirstOrDefault(x => x.Language == "en") ?? locales.First();
                    ISOCurrenciesCache.TryAdd(currencyCode + countryCode,locale);
                    return locale;
                }
            }
            // Unknown currencies are not cached, so each later call rebuilds the full locale map
            // again.
            return null;
        }

        Dictionary<string, List<ULocale>> GetAllLocales()
        {
            var list = new Dictionary<string, List<ULocale>>();
            foreach (var locale in ULocale.GetAvailableLocales())
            {
                try
                {
                    Android.Icu.Util.Currency icuCurrency = Android.Icu.Util.Currency.GetInstance(locale);
                    if (list.ContainsKey(icuCurrency.CurrencyCode))
                    {
                        list[icuCurrency.CurrencyCode].Add(locale);
                    }
                    else
                    {
                        list.Add(icuCurrency.CurrencyCode, new List<ULocale>() { locale });
                    }
                }
                catch { }
            }
            return list;
        }
    }
}

/*
 * Formats an amount as text, given a currency code and a country code.
 */
namespace CyvaLio.Services.Currency
{
    public interface ICurrencyFormatter
    {
        string FormatCurrency(decimal amount, string currencyCode, string countryCode);
    }
}

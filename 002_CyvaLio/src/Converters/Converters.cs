/*
 * Value converters that bindings use to turn model values into display text or booleans. Most are
 * one-way, and their ConvertBack throws, so they suit only one-way bindings. The currency
 * converter reads two properties of the bound object by reflection and hands them to
 * GlobalUtilities.FormatCurrency. The date and frequency converters return an empty text for a
 * value of the wrong type.
 */
using System;
using System.Globalization;
using CyvaLio.Utilities;
using Xamarin.Forms;

namespace CyvaLio.Converters
{
    /// <summary>
    /// Formats an amount of the bound object in its currency. The names of the two properties are
    /// AmountProperty and CurrencyProperty, or a parameter such as 'Total|CurrencyCode'.
    /// </summary>
    public class CurrencyAmountConverter : IValueConverter
    {
        public string AmountProperty { get; set; }
        public string CurrencyProperty { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A string parameter takes precedence over the configured property names:
            // "Total|CurrencyCode" gives names[0] = "Total" and names[1] = "CurrencyCode". With no
            // string parameter, names is null and AmountProperty and CurrencyProperty are used.
            var names = (parameter as string)?.Split('|');
            var amount = value.GetType().GetProperty(names?[0] ?? AmountProperty).GetValue(value);
            var currency = value.GetType().GetProperty(names?[1] ?? CurrencyProperty).GetValue(value) as string;
            // Convert.ToDecimal accepts an int, double or decimal amount. A currency property that
            // is not a string arrives here as null.
            return GlobalUtilities.FormatCurrency(System.Convert.ToDecimal(amount), currency);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A date as text: Short "12/14/2026", String "December 14", Long "December 14, 2026", in the
    /// current culture. No date gives an empty text.
    /// </summary>
    public class DatetimeToHumanTextConverter : IValueConverter
    {
        public DatetimeToHumanTextStyle Parameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return string.Empty;
            }
            // The style comes from the Parameter property set on the converter, not from the
            // binding's parameter argument. Short and any unlisted value fall to the default
            // branch.
            switch (Parameter)
            {
                case DatetimeToHumanTextStyle.Long:
                    return date.ToString("MMMM d, yyyy", culture);
                case DatetimeToHumanTextStyle.String:
                    return date.ToString("MMMM d", culture);
                default:
                    // The "d" standard format is the short date pattern of the culture the binding
                    // passes in.
                    return date.ToString("d", culture);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// True for a text with something in it.
    /// </summary>
    public class StringEmptyBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value also gives false, because the as-cast yields null.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The text, or the parameter in place of an empty one.
    /// </summary>
    public class StringEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-string value is also replaced, and the parameter is returned as it is,
            // possibly null.
            return string.IsNullOrEmpty(value as string) ? parameter : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Negates in both directions, so a two-way binding round-trips. The value must be a bool,
    /// since a null or other type fails the cast.
    /// </summary>
    public class InvertedBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }

    /// <summary>
    /// The name of an auto order's frequency from its ID.
    /// </summary>
    public class FrequencyTypeConverter : IValueConverter
    {
        /// <summary>
        /// Numbering starts at 1, so ID 3 gives "Monthly" and ID 6 gives "Yearly".
        /// </summary>
        enum FrequencyType
        {
            Weekly = 1,
            BiWeekly,
            Monthly,
            Quarterly,
            SemiYearly,
            Yearly
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int from 1 to 6 gets a name; 0, 7 or a long gives an empty text.
            return value is int id && Enum.IsDefined(typeof(FrequencyType), id) ? ((FrequencyType)id).ToString() : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A one-way converter from a function.
    /// </summary>
    public class ValueConverter<T> : IValueConverter
    {
        readonly Func<object, T> _convert;

        public ValueConverter(Func<object, T> convert)
        {
            _convert = convert;
        }

        /// <summary>
        /// The function sees only the value; targetType, parameter and culture are ignored.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

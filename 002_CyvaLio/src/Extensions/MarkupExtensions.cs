using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Extensions
{
    /// <summary>
    /// A thickness from its four sides; Up is the top.
    /// </summary>
    public class ThicknessExtension : IMarkupExtension<Thickness>
    {
        public double Left { get; set; }
        public double Right { get; set; }
        public double Up { get; set; }
        public double Bottom { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider) => new Thickness(Left, Up, Right, Bottom);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>
    /// RequiredPercentage percent of FullValue (a screen size), plus AddValueToResult. For a
    /// GridLength or Thickness target, such as a row height or a margin, it gives that many units.
    /// </summary>
    public class ScreenMarckupExtension : IMarkupExtension
    {
        public double FullValue { get; set; }
        public double RequiredPercentage { get; set; }
        public double AddValueToResult { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) =>
            MarkupTarget.Fit(FullValue * RequiredPercentage / 100 + AddValueToResult, serviceProvider);
    }

    /// <summary>
    /// The smaller of Value1 and Value2.
    /// </summary>
    public class MathMinMarckupExtension : IMarkupExtension
    {
        public double Value1 { get; set; }
        public double Value2 { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => MarkupTarget.Fit(Math.Min(Value1, Value2), serviceProvider);
    }

    public class StringMarkupExtension : IMarkupExtension<string>
    {
        public string Value { get; set; }
        public bool UpperCase { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => UpperCase ? Value?.ToUpper() : Value;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    static class MarkupTarget
    {
        /// <summary>
        /// The number as the type of the property it is set on: a GridLength, a uniform
        /// Thickness or a double.
        /// </summary>
        public static object Fit(double value, IServiceProvider serviceProvider)
        {
            var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetProperty;
            var type = (target as BindableProperty)?.ReturnType ?? (target as PropertyInfo)?.PropertyType;
            return type == typeof(GridLength) ? new GridLength(value) : type == typeof(Thickness) ? new Thickness(value) : (object)value;
        }
    }
}

/*
 * A cached image that acts as a button: a tap gesture runs ClickCommand with
 * ClickCommandParameter, and colour changes rebuild ReplaceStringMap so that one SVG fill is
 * recoloured. OverrideColor, a bindable property, and ColorToOverride, a plain property, both call
 * UpdateColor when they change. UpdateColor only builds a map once both are set, so either one may
 * be set first.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CyvaLio.Utilities;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// An SVG icon that runs ClickCommand with ClickCommandParameter when tapped. The SVG colour
    /// ColorToOverride is drawn in OverrideColor, through ReplaceStringMap.
    /// </summary>
    public class SvgIconButton : CachedImage
    {
        public static readonly BindableProperty ClickCommandProperty = BindableProperty.Create(nameof(ClickCommand), typeof(ICommand), typeof(SvgIconButton));
        public static readonly BindableProperty ClickCommandParameterProperty = BindableProperty.Create(nameof(ClickCommandParameter), typeof(object), typeof(SvgIconButton));
        /// <summary>
        /// Color.Default is the unset value, and UpdateColor ignores it, so the SVG keeps its own
        /// colours until a real colour arrives.
        /// </summary>
        public static readonly BindableProperty OverrideColorProperty = BindableProperty.Create(nameof(OverrideColor), typeof(Color), typeof(SvgIconButton), Color.Default,
            propertyChanged: (b, o, n) => ((SvgIconButton)b).UpdateColor());

        /// <summary>
        /// A plain field, not a bindable property, so ColorToOverride cannot be bound.
        /// </summary>
        string _colorToOverride;

        public SvgIconButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // CanExecute is checked with the same parameter that Execute gets; with no
                // command, a tap does nothing.
                if (ClickCommand != null && ClickCommand.CanExecute(ClickCommandParameter))
                {
                    ClickCommand.Execute(ClickCommandParameter);
                }
            };
            GestureRecognizers.Add(tap);
        }

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }

        public object ClickCommandParameter
        {
            get => GetValue(ClickCommandParameterProperty);
            set => SetValue(ClickCommandParameterProperty, value);
        }

        public Color OverrideColor
        {
            get => (Color)GetValue(OverrideColorProperty);
            set => SetValue(OverrideColorProperty, value);
        }

        /// <summary>
        /// The "#RRGGBB" fill in the SVG that OverrideColor replaces.
        /// </summary>
        public string ColorToOverride
        {
            get => _colorToOverride;
            set
            {
                _colorToOverride = value;
                UpdateColor();
            }
        }

        /// <summary>
        /// Strings replaced in the SVG before it is drawn.
        /// </summary>
        public Dictionary<string, string> ReplaceStringMap { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        void UpdateColor()
        {
            // Returning here leaves any earlier map in place, so setting OverrideColor back to
            // Default does not undo a recolour already applied.
            if (string.IsNullOrEmpty(ColorToOverride) || OverrideColor == Color.Default)
            {
                return;
            }
            // Replaces the whole map, so any other entries set on ReplaceStringMap are lost. With
            // ColorToOverride "#000000", the key is "fill:#000000;", which matches only that exact
            // fill text.
            ReplaceStringMap = new Dictionary<string, string>
            {
                { $"fill:{ColorToOverride};", $"fill:{GlobalUtilities.ColorToString(OverrideColor)};" }
            };
        }
    }
}

using System;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// Represents a horizontal Progress Bar view.
    /// </summary>
    /// <remarks>This control is used to visually depict progress, from 0-100%</remarks>
    public class ProgressBar : Xamarin.Forms.ProgressBar
    {
        #region Bindable Properties
        /// <summary>
        /// This Progress uses a 0-100 scale, while the fill follows the base control's 0-1
        /// progress. The callback keeps the two in step.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
            propertyName: "Progress",
            returnType: typeof(double),
            declaringType: typeof(ProgressBar),
            defaultValue: 0.0,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (s, o, n) =>
            {
                if (s == null || n == null) return;
                var value = (double)n;
                // Clamps out-of-range input, so -20 becomes 0 and 250 becomes 100.
                var normalized = (value < 0) ? 0 : (value > 100) ? 100 : value;
                // Converts the 0-100 scale to the 0-1 scale that ProgressTo expects; for example,
                // 45 becomes 0.45, and 150 is first clamped to 100 and becomes 1.0.
                var percentage = (normalized >= 0) ? normalized / 100 : normalized;
                (s as ProgressBar).AnimateProgress(percentage);
            });

        /// <summary>
        /// Forwards the colour to BackgroundColor whenever it changes.
        /// </summary>
        public static readonly BindableProperty EmptyColorProperty = BindableProperty.Create(
            propertyName: "EmptyColor",
            returnType: typeof(Color),
            declaringType: typeof(ProgressBar),
            defaultValue: Color.Gray,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (s, o, n) =>
            {
                if (s == null || n == null) return;
                (s as ProgressBar).BackgroundColor = (Color)n;
            });

        /// <summary>
        /// Forwards the height to HeightRequest whenever it changes.
        /// </summary>
        public static readonly BindableProperty BarHeightProperty = BindableProperty.Create(
            propertyName: "BarHeight",
            returnType: typeof(double),
            declaringType: typeof(ProgressBar),
            defaultValue: 2.0,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (s, o, n) =>
            {
                if (s == null || n == null) return;
                (s as ProgressBar).HeightRequest = (double)n;
            });

        public static readonly BindableProperty AnimLengthProperty = BindableProperty.Create(
            propertyName: "AnimLength",
            returnType: typeof(uint),
            declaringType: typeof(ProgressBar),
            defaultValue: (uint)1500,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (s, o, n) =>
            {
                if (s == null || n == null) return;
                (s as ProgressBar).AnimLength = (uint)n;
            });
        #endregion

        #region Properties
        /// <summary>
        /// The current amount of progress in the control. The value must be between 0 and 100.
        /// Values &lt;0 and &gt;100 are normalized
        /// </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>
        /// The background color of the control.
        /// </summary>
        public Color EmptyColor
        {
            get { return (Color)GetValue(EmptyColorProperty); }
            set { SetValue(EmptyColorProperty, value); }
        }

        /// <summary>
        /// The height of the progress bar
        /// </summary>
        public double BarHeight
        {
            get { return (double)GetValue(BarHeightProperty); }
            set { SetValue(BarHeightProperty, value); }
        }

        /// <summary>
        /// The animation length upon progress change, set to 0 to disable.
        /// </summary>
        public uint AnimLength
        {
            get { return (uint)GetValue(AnimLengthProperty); }
            set { SetValue(AnimLengthProperty, value); }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a new instance of the ProgressBar class, from a Xamarin.Forms.ProgressBar
        /// </summary>

        public ProgressBar() : base()
        {
            //Setup the look of the bar, and default any progress to 0
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Center;
            // A property-changed callback does not run for a default value, so the default height
            // of 2.0 has to be applied here by hand.
            HeightRequest = BarHeight;
            Progress = 0.0;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Animate the bar to the given percentage filled
        /// </summary>
        /// <param name="value">A double value between 0 and 1 (inclusive) representing the percentage fill</param>
        private void AnimateProgress(double value)
        {
            // AnimLength is in milliseconds (1500 by default). The returned task is not awaited,
            // so a setter returns before the fill finishes.
            this.ProgressTo(value, AnimLength, Easing.CubicInOut);
        }

        #endregion
    }
}

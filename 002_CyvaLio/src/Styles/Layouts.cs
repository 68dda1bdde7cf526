/*
 * Shared layout numbers in device-independent units. The display size and scale start at 0 and
 * must be assigned before the derived values mean anything. Padding is 12 on the left and right
 * and 8 on the top and bottom.
 */
using Xamarin.Forms;

namespace CyvaLio.Styles
{
    public static class Layouts
    {
        public static double Margin => 16;

        public static Thickness Padding => new Thickness(PaddingHorizontal, PaddingVertical);

        public static double PaddingHorizontal => 12;

        /// <summary>
        /// 08 is plain decimal 8, since C# has no octal literals.
        /// </summary>
        public static double PaddingVertical => 08;

        public static double DisplayXSizePX { get; set; }

        public static double DisplayYSizePX { get; set; }

        public static float DisplayScale { get; set; }

        public static double IconSize => 30d;

        /// <summary>
        /// Width minus both margins, scaled to a 55:26 aspect; for a 400 wide display, (400 - 32) /
        /// 2.1154 gives about 173.96.
        /// </summary>
        public static double DashboardImageHeight => (DisplayXSizePX - (Margin * 2)) / (55d / 26);

        public static double AvatarBorderStroke => 5d;

        /// <summary>
        /// Zero on the left and right, and 20% of the display width on the top and bottom; 400
        /// gives 80.
        /// </summary>
        public static Thickness Layout => new Thickness(DisplayXSizePX * 0, DisplayXSizePX * 0.2);

        public static double IndicatorHeight => Margin * 2;

        public static float FrameCornerRadius => 5;

        public static Thickness MarginThickness => new Thickness(Margin);
    }
}

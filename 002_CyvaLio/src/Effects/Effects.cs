using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvaLio.Effects
{
    /// <summary>
    /// Draws only the bottom line of a search bar's field, through the platform effect of that
    /// name.
    /// </summary>
    public class BottomLineEffect : RoutingEffect
    {
        public BottomLineEffect() : base("CyvaLio.BottomLineEffect")
        {
        }
    }
}

namespace CyvaLio.Effects.Animations
{
    public static class ColorAnimation
    {
        /// <summary>
        /// Passes the colours from one to the other to callback over length milliseconds; true
        /// when the animation was cancelled.
        /// </summary>
        public static Task<bool> ColorTo(this VisualElement self, Color from, Color to, Action<Color> callback, uint length = 250, Easing easing = null)
        {
            Func<double, Color> transform = t => Color.FromRgba(
                from.R + t * (to.R - from.R),
                from.G + t * (to.G - from.G),
                from.B + t * (to.B - from.B),
                from.A + t * (to.A - from.A));
            var done = new TaskCompletionSource<bool>();
            self.Animate(nameof(ColorTo), transform, callback, 16, length, easing ?? Easing.Linear, (c, cancelled) => done.SetResult(cancelled));
            return done.Task;
        }
    }
}

// Stand-in for Rg.Plugins.Popup: popup pages pushed on, and removed from, one popup stack that lies
// over the app's pages. Nothing is drawn, so the animations only hold their settings.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public MoveAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Where a popup slides in from and out to, how long it takes in milliseconds, and its easing.
    /// </summary>
    public class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        static readonly List<PopupPage> _popupStack = new List<PopupPage>();

        /// <summary>
        /// The popups shown, the newest last.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task RemovePopupPageAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            if (_popupStack.Remove(page))
            {
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }

        public static async Task PopAllPopupAsync(this INavigation navigation, bool animate = true)
        {
            while (_popupStack.Count > 0)
            {
                await RemovePopupPageAsync(navigation, _popupStack[_popupStack.Count - 1], animate);
            }
        }
    }
}

/*
 * Shows a modal popup with a bold title, a secondary text and an OK button over a coloured
 * backdrop, using Rg.Plugins.Popup on the current main page's navigation. A caller builds one and
 * awaits ShowPopup. The OK button's command runs Close, which removes this same instance from the
 * popup stack.
 */
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace CyvaLio.Views.Main
{
    /// <summary>
    /// A popup with a title and a text, closed by its OK button.
    /// </summary>
    public class TitleContentInfoPopup : PopupPage
    {
        public TitleContentInfoPopup(string title, string content)
        {
            BackgroundColor = Colors.PopupBackground;
            var close = new Button { Text = Labels.OK, BackgroundColor = Color.Transparent, TextColor = Colors.ForegroundAccent, Command = new Command(async () => await Close()) };
            // The frame is 80 percent of Layouts.DisplayXSizePX wide and centred both ways; its
            // stack holds the title, then the text, then the button.
            Content = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Layouts.DisplayXSizePX * 0.8,
                BackgroundColor = Colors.CommonCellBackground,
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Content = new StackLayout
                {
                    Children =
                    {
                        new LabelDarkPrimary(title) { FontAttributes = FontAttributes.Bold },
                        new LabelDarkSecondary(content),
                        close
                    }
                }
            };
        }

        public Task ShowPopup() => Application.Current.MainPage.Navigation.PushPopupAsync(this);

        Task Close() => Application.Current.MainPage.Navigation.RemovePopupPageAsync(this);
    }
}

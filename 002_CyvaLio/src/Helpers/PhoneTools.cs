using System;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.WhatsApp;
using Xamarin.Forms;

namespace CyvaLio.Helpers
{
    public static class PhoneTools
    {
        /// <summary>
        /// Offers the given ways to reach a phone number and opens the one chosen: the dialler, a
        /// text message or a WhatsApp chat. Cancel does nothing.
        /// </summary>
        public static async Task ShowOptions(string title, string phone, PhoneOption[] options)
        {
            var names = options.Select(o => o == PhoneOption.Dial ? Labels.Call : o == PhoneOption.Sms ? Labels.Message : Labels.WhatsApp).ToArray();
            var choice = await Application.Current.MainPage.DisplayActionSheet(title, Labels.Cancel, null, names);

            if (choice == Labels.Call)
            {
                Device.OpenUri(new Uri($"tel:{phone}"));
            }
            else if (choice == Labels.Message)
            {
                Device.OpenUri(new Uri($"sms:{phone}"));
            }
            else if (choice == Labels.WhatsApp)
            {
                DependencyService.Get<IWhatsApp>()?.OpenChat(phone, string.Empty);
            }
        }
    }
}

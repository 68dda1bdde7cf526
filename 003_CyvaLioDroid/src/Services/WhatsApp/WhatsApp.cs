/*
 * Builds a wa.me link from a phone number and a message, and starts a view intent for it on the
 * current activity.
 */
using System;
using System.Linq;
using Android.Content;
using CyvaLio.Services.WhatsApp;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.WhatsApp.WhatsApp))]
namespace CyvaLio.Droid.Services.WhatsApp
{
    /// <summary>
    /// Opens a WhatsApp chat with the number, through its wa.me address.
    /// </summary>
    public class WhatsApp : IWhatsApp
    {
        public void OpenChat(string phone, string message)
        {
            // Keeps only the digits, so "+1 (555) 010-9999" becomes "15550109999"; a null phone
            // gives an empty number.
            var number = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
            var uri = Android.Net.Uri.Parse($"https://wa.me/{number}?text={Uri.EscapeDataString(message ?? string.Empty)}");
            CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Intent.ActionView, uri));
        }
    }
}

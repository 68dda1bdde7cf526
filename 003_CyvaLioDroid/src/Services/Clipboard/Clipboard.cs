/*
 * Reads and writes plain text on the system clipboard through the current activity's
 * ClipboardManager; both methods run synchronously.
 */
using ClipboardManager = Android.Content.ClipboardManager;
using Android.Widget;
using CyvaLio.Services.Clipboard;
using Plugin.CurrentActivity;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.Clipboard.Clipboard))]
namespace CyvaLio.Droid.Services.Clipboard
{
    public class Clipboard : IClipboard
    {
        public string GetTextAsync()
        {
            var manager = (ClipboardManager)CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.ClipboardService);
            // Returns null when the clipboard is empty or its first item holds no text; only the
            // first item is read.
            return manager.PrimaryClip?.GetItemAt(0)?.Text;
        }

        public void SetTextAsync(string text)
        {
            var manager = (ClipboardManager)CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.ClipboardService);
            // The new clip replaces whatever was there.
            manager.PrimaryClip = ClipData.NewPlainText("Text", text);
        }
    }
}

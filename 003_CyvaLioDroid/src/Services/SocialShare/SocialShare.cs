using Android.Content;
using CyvaLio.ViewModels.SocialShare;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.SocialShare.SocialShare))]
namespace CyvaLio.Droid.Services.SocialShare
{
    /// <summary>
    /// Shares a link through the app the user picks from Android's share sheet.
    /// </summary>
    public class SocialShare : ISocialShare
    {
        public void ShareMe(string link, string title)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, title);
            intent.PutExtra(Intent.ExtraText, link);
            CrossCurrentActivity.Current.Activity.StartActivity(Intent.CreateChooser(intent, title));
        }
    }
}

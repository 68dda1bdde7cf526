/*
 * Android entry activity that sets up Xamarin.Forms and its plugins, records screen size and build
 * info in shared settings, and then loads the Forms App. It also receives permission and activity
 * results and passes them on to the services that asked for them. A single callback and a
 * pick-image completion source connect callers to OnActivityResult. Two Firebase services run
 * alongside it. One keeps the latest push token in a static field, and the other saves each
 * incoming data message and shows it as a notification.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;

using Xamarin.Forms.Platform.Android;
using Plugin.Permissions;
using Plugin.CurrentActivity;
using Android.Runtime;
using FFImageLoading;
using FFImageLoading.Forms.Platform;
using Android.Content;
using CyvaLio.Droid.Services.ImageCropper;
using Firebase.Iid;
using Android.Gms.Common;
using Android.Util;
using Firebase.Messaging;
using Android.Media;
using System.Threading.Tasks;

namespace CyvaLio.Droid
{
    [Activity(Label = "NorriVel", Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        internal static readonly string NOTIFICATION_CHANNEL_ID = "my_notification_channel";
        /// <summary>
        /// Set at the start of each OnCreate, so it holds the most recently created activity and is
        /// null before the first one.
        /// </summary>
        public static MainActivity Current { get; private set; }

        public const string TAG = "MainActivity";
        /// <summary>
        /// Starts empty and only ever takes a non-empty token from
        /// MyFirebaseIDService.OnTokenRefresh.
        /// </summary>
        public static string FirebaseToken = "";

        protected override void OnCreate(Bundle bundle)
        {
            Current = this;

            // These layouts must be assigned before base.OnCreate, which reads them when it builds
            // the Forms activity.
            ToolbarResource = Resource.Layout.AppToolbar;
            TabLayoutResource = Resource.Layout.AppTabs;

            base.OnCreate(bundle);
            // The returned flag is not checked here. On an unresolvable error the call finishes
            // the activity, but the rest of OnCreate still runs.
            IsPlayServicesAvailable();

            Rg.Plugins.Popup.Popup.Init(this, bundle);
            // Forms flags only take effect when set before Forms.Init.
            Xamarin.Forms.Forms.SetFlags("IndicatorView_Experimental");
            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");
            Xamarin.Forms.Forms.Init(this, bundle);
            CrossCurrentActivity.Current.Init(this, bundle);

            // Pixels are divided by density to give density-independent units. For example, 1080
            // by 1920 px at density 3.0 gives 360 by 640.
            var width = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            var height = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);

            // The larger side always goes to Y and the smaller to X, so a 640 by 360 landscape
            // start still gives Y 640 and X 360.
            CyvaLio.Styles.Layouts.DisplayYSizePX = width > height ? width : height;
            CyvaLio.Styles.Layouts.DisplayXSizePX = width < height ? width : height;
            CyvaLio.Styles.Layouts.DisplayScale = Resources.DisplayMetrics.Density;

            CachedImageRenderer.Init(true);

            // Reads the package info of this app's own package through the plugin's application
            // context.
            CyvaLio.Settings.BuildInfo.VersionName = CrossCurrentActivity.Current.AppContext.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.AppContext.PackageName, 0).VersionName;
            CyvaLio.Settings.BuildInfo.VersionNumber = CrossCurrentActivity.Current.AppContext.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.AppContext.PackageName, 0).VersionCode;

            LoadApplication(new App());
        }

        /// <summary>
        /// Returns true only on Success. A user-resolvable error is logged and returns false. Any
        /// other error also finishes the activity.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            var resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Log.Debug(TAG, GoogleApiAvailability.Instance.GetErrorString(resultCode));

                else
                {
                    Log.Debug(TAG, "This device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                Log.Debug(TAG, "Google Play Services is available.");
                return true;
            }
        }

        /// <summary>
        /// Each result goes to all three handlers in this order, each with the same arguments.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            CyvaLio.Droid.Services.Contacts.ContactsListAndroid.OnPermissionResult(requestCode, permissions, grantResults);
            CyvaLio.Droid.Helper.Downloader.AndroidDownloader.OnPermissionResult(requestCode, permissions, grantResults);
        }

       

        /// <summary>
        /// Request code that callers must use for OnActivityResult to complete
        /// PickImageTaskCompletionSource.
        /// </summary>
        public static readonly int PickImageId = 1000;

        private Action<int, Android.App.Result, Android.Content.Intent> _resultCallback;
        public void StartActivity(Intent intent, int requestCode, System.Action<int, Android.App.Result, Android.Content.Intent> resultCallback) {
            _resultCallback = resultCallback;
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Must be set to a new, uncompleted source before a PickImageId result arrives, because
        /// SetResult is called on it directly.
        /// </summary>
        public TaskCompletionSource<string> PickImageTaskCompletionSource { set; get; }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The cropper sees every result first, whatever its request code.
            CyvaLio.Droid.Services.ImageCropper.ImageCropperImplementation.OnActivityResult(requestCode, resultCode, data);

            // A cancelled or empty pick completes the task with null instead of faulting it.
            if (requestCode == PickImageId)
            {
                if (resultCode == Result.Ok && data != null)
                {
                    PickImageTaskCompletionSource.SetResult(data.DataString);
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(null);
                }
            }

            // The callback is used once and cleared before it runs, so a later result never reaches
            // an earlier caller, and a callback that starts another activity keeps the new one.
            // Only one callback is held, so starting a second activity replaces the first.
            if (_resultCallback != null) {
                var resultCallback = _resultCallback;
                _resultCallback = null;
                // The callback receives any request code, including PickImageId and cropper
                // results, so it must check requestCode itself.
                resultCallback(requestCode, resultCode, data);
            }
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIDService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            // A null or empty token leaves the previously stored value in place.
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            if (string.IsNullOrEmpty(refreshedToken))
            {
                return;
            }

            MainActivity.FirebaseToken = refreshedToken;
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            var notification = message.GetNotification();
            if(message.Data != null)
            {
                // Any exception while building, saving or showing the message is discarded, and
                // the message is then dropped without a trace.
                try
                {
                    // TryGetValue resets the out value to null when a key is missing, so these
                    // empty-string starts do not survive a missing "title" or "message".
                    string title = "";
                    string msg = "";

                    message.Data.TryGetValue("title", out title);
                    message.Data.TryGetValue("message", out msg);

                    var pushData = new CyvaLio.Services.PushNotification.PushNotificationData
                    {
                        Message = msg,
                        Title = title,
                        CreatedDate = DateTime.Now,
                        Read = false
                    };

                    // SaveMessage returns at its first await, so the notification below is shown
                    // without waiting for the save to finish.
                    SaveMessage(pushData);

                    var push = new CyvaLio.Droid.Services.PushNotifications.PushNotification();
                    push.Push(title, msg);
                }
                catch
                {

                }
            }
        }

        private async static void SaveMessage(CyvaLio.Services.PushNotification.PushNotificationData message)
        {
            // Awaited apart from OnMessageReceived, so a failure is swallowed here.
            try
            {
                await CyvaLio.App.PushNotifications.PutAsync(message);
            }
            catch
            {

            }
        }
    }
}

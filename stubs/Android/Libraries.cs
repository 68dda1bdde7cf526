// Stand-in for the Android libraries that 003_CyvaLioDroid calls: AndroidX, Material, Firebase,
// Play services, the Edmodo image cropper, Plugin.CurrentActivity, Plugin.Permissions and the
// Android start-up of FFImageLoading and Rg.Plugins.Popup. The device has a fingerprint sensor with
// one enrolled finger, Play services, and a user who grants what the app asks for.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Permission = Android.Content.PM.Permission;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Context.GrantedPermissions)
            {
                return Context.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// The user grants each permission asked for; the answer reaches the activity's
        /// OnRequestPermissionsResult on the main thread.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            lock (Context.GrantedPermissions)
            {
                Context.GrantedPermissions.UnionWith(permissions);
            }
            var results = Array.ConvertAll(permissions, p => Permission.Granted);
            Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace AndroidX.Core.App
{
    /// <summary>
    /// The device's notification shade: the channels made and the notifications shown, by id.
    /// </summary>
    public class NotificationManagerCompat
    {
        static readonly NotificationManagerCompat _manager = new NotificationManagerCompat();
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        public static NotificationManagerCompat From(Context context) => _manager;

        public NotificationChannel GetNotificationChannel(string id) => _channels.TryGetValue(id, out var channel) ? channel : null;

        public void CreateNotificationChannel(NotificationChannel channel) => _channels[channel.Id] = channel;

        public void Notify(int id, Notification notification)
        {
            if (!_channels.ContainsKey(notification.ChannelId))
            {
                // Android drops a notification whose channel doesn't exist.
                return;
            }
            lock (Notifications)
            {
                Notifications[id] = notification;
            }
        }
    }

    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification _notification;

            public Builder(Context context, string channelId)
            {
                _notification = new Notification { ChannelId = channelId };
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            public Notification Build() => _notification;
        }
    }
}

namespace AndroidX.Core.OS
{
    public class CancellationSignal
    {
        internal event Action Canceled;

        public bool IsCanceled { get; private set; }

        public void Cancel()
        {
            if (!IsCanceled)
            {
                IsCanceled = true;
                Canceled?.Invoke();
            }
        }
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    using AndroidX.Core.OS;

    public class FingerprintManagerCompat
    {
        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();

        public bool IsHardwareDetected => true;

        public bool HasEnrolledFingerprints => true;

        /// <summary>
        /// The enrolled finger touches the sensor: success reaches the callback on the main
        /// thread, unless the scan is cancelled first, which reports ErrorCanceled.
        /// </summary>
        public void Authenticate(CryptoObject crypto, int flags, CancellationSignal cancel, AuthenticationCallback callback, Handler handler)
        {
            // The flags and handler arguments are ignored here, and every callback is posted to
            // the main looper; on Android, callbacks go to the given handler's looper, or to the
            // main thread when it is null.
            cancel.Canceled += () => Looper.MainLooper.Post(() =>
                callback.OnAuthenticationError((int)Android.Hardware.Fingerprints.FingerprintState.ErrorCanceled, new Java.Lang.CharSequence("Fingerprint operation canceled.")));
            Looper.MainLooper.Post(() =>
            {
                if (!cancel.IsCanceled)
                {
                    callback.OnAuthenticationSucceeded(new AuthenticationResult(crypto));
                }
            });
        }

        public class CryptoObject
        {
            public CryptoObject(Javax.Crypto.Cipher cipher)
            {
                Cipher = cipher;
            }

            public Javax.Crypto.Cipher Cipher { get; }
        }

        public class AuthenticationResult
        {
            internal AuthenticationResult(CryptoObject cryptoObject)
            {
                CryptoObject = cryptoObject;
            }

            public CryptoObject CryptoObject { get; }
        }

        public class AuthenticationCallback
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }

            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
            {
            }

            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString)
            {
            }
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentManager
    {
        /// <summary>
        /// The fragments shown, by tag.
        /// </summary>
        public Dictionary<string, DialogFragment> Fragments { get; } = new Dictionary<string, DialogFragment>();
    }

    /// <summary>
    /// A dialog fragment: Show builds its view on the main thread, Dismiss takes it away.
    /// </summary>
    public class DialogFragment : Java.Lang.Object, IDialogInterface
    {
        FragmentManager _manager;
        string _tag;

        public Bundle Arguments { get; set; }

        public Android.Views.View View { get; private set; }

        public virtual Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }

        public void Show(FragmentManager manager, string tag)
        {
            _manager = manager;
            _tag = tag;
            manager.Fragments[tag] = this;
            Looper.MainLooper.Post(() => View = OnCreateView(new Android.Views.LayoutInflater(), null, null));
        }

        public void Dismiss()
        {
            if (_manager != null && _manager.Fragments.Remove(_tag))
            {
                OnDismiss(this);
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
        public AndroidX.Fragment.App.FragmentManager SupportFragmentManager { get; } = new AndroidX.Fragment.App.FragmentManager();
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>
        /// This install's messaging token.
        /// </summary>
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>
        /// The topics whose messages reach this device.
        /// </summary>
        public HashSet<string> SubscribedTopics { get; } = new HashSet<string>();

        public void SubscribeToTopic(string topic)
        {
            lock (SubscribedTopics)
            {
                SubscribedTopics.Add(topic);
            }
        }

        public void UnsubscribeFromTopic(string topic)
        {
            lock (SubscribedTopics)
            {
                SubscribedTopics.Remove(topic);
            }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>
    /// A message from the messaging server: its sender and its data payload.
    /// </summary>
    public class RemoteMessage
    {
        public RemoteMessage(string from, IDictionary<string, string> data)
        {
            From = from;
            Data = data;
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// This always gives null here; Firebase gives the message's notification payload when the
        /// message carries one.
        /// </summary>
        public Notification GetNotification() => null;

        public class Notification
        {
        }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        /// <summary>
        /// This is a fixed false here; Play services answers true for error codes the user can
        /// resolve.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => false;

        /// <summary>
        /// Play services gives the name of the result code's constant here, not this formatted
        /// text.
        /// </summary>
        public string GetErrorString(int errorCode) => $"Play services error {errorCode}";
    }
}

namespace Com.Theartofdev.Edmodo.Cropper
{
    public class CropImageView
    {
        public enum CropShape
        {
            Rectangle,
            Oval
        }
    }

    /// <summary>
    /// The image cropper. The user crops as the app asked, and the cropped image reaches the
    /// starting activity's OnActivityResult.
    /// </summary>
    public static class CropImage
    {
        public const int CropImageActivityRequestCode = 203;
        public const int CropImageActivityResultErrorCode = 204;

        public static ActivityBuilder Activity(Android.Net.Uri uri) => new ActivityBuilder(uri);

        public static ActivityResult GetActivityResult(Intent data) => new ActivityResult(Android.Net.Uri.Parse(data.DataString));

        public class ActivityResult
        {
            internal ActivityResult(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public Android.Net.Uri Uri { get; }
        }

        public class ActivityBuilder
        {
            readonly Android.Net.Uri _uri;

            internal ActivityBuilder(Android.Net.Uri uri)
            {
                _uri = uri;
            }

            public CropImageView.CropShape Shape { get; private set; }

            public string Title { get; private set; }

            public ActivityBuilder SetCropShape(CropImageView.CropShape shape)
            {
                Shape = shape;
                return this;
            }

            /// <summary>
            /// The ratio is ignored here, and Start always crops a centre square; the real cropper
            /// holds the crop window to the x:y ratio.
            /// </summary>
            public ActivityBuilder SetAspectRatio(int x, int y) => this;

            public ActivityBuilder SetActivityTitle(string title)
            {
                Title = title;
                return this;
            }

            /// <summary>
            /// Crops the picture to its centre square, saved beside it, and hands that file back;
            /// a picture that can't be read comes back as the error result.
            /// </summary>
            public void Start(Activity activity)
            {
                var source = _uri.Path;
                var cropped = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), "cropped_" + System.IO.Path.GetFileName(source));
                var bitmap = System.IO.File.Exists(source) ? Android.Graphics.BitmapFactory.DecodeByteArray(System.IO.File.ReadAllBytes(source), 0, (int)new System.IO.FileInfo(source).Length) : null;
                if (bitmap == null)
                {
                    activity.FinishActivityForResult(CropImageActivityRequestCode, (Result)CropImageActivityResultErrorCode, null);
                    return;
                }
                var side = Math.Min(bitmap.Width, bitmap.Height);
                using (var square = Android.Media.ThumbnailUtils.ExtractThumbnail(bitmap, side, side, Android.Media.ThumnailExtractOptions.None))
                using (var file = System.IO.File.Create(cropped))
                {
                    square.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
                }
                activity.FinishActivityForResult(CropImageActivityRequestCode, Result.Ok, new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(cropped))));
            }
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        class CurrentActivity : ICurrentActivity
        {
            public Activity Activity { get; set; }

            public Context AppContext => Application.Context;

            /// <summary>
            /// The real plugin's Init also registers activity lifecycle callbacks so that the
            /// current activity follows later activities; here it only stores the one it is given.
            /// </summary>
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// This does nothing here; Plugin.Permissions uses this call to complete its pending
        /// permission requests with the granted results.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// This does nothing here; FFImageLoading's Init sets up its Android image renderer.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// This does nothing here; Rg.Plugins.Popup's Init sets up its Android popup platform.
        /// </summary>
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}

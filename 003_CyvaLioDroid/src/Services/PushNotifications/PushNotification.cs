using Android.App;
using AndroidX.Core.App;
using CyvaLio.Services.PushNotification;
using Firebase.Messaging;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.PushNotifications.PushNotification))]
namespace CyvaLio.Droid.Services.PushNotifications
{
    /// <summary>
    /// Notifications through Firebase: the device follows the topics of its company and member,
    /// and a message shows as a notification on the app's channel.
    /// </summary>
    public class PushNotification : IPushNotification
    {
        static int _nextId;
        static readonly System.Collections.Generic.List<string> _topics = new System.Collections.Generic.List<string>();

        public void Push(string title, string message)
        {
            var manager = NotificationManagerCompat.From(Application.Context);
            if (manager.GetNotificationChannel(MainActivity.NOTIFICATION_CHANNEL_ID) == null)
            {
                manager.CreateNotificationChannel(new NotificationChannel(MainActivity.NOTIFICATION_CHANNEL_ID, "CyvaLio", NotificationImportance.Default));
            }
            var notification = new NotificationCompat.Builder(Application.Context, MainActivity.NOTIFICATION_CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .Build();
            manager.Notify(++_nextId, notification);
        }

        /// <summary>
        /// Follows the member's topics in place of the ones of whoever signed in before.
        /// </summary>
        public void RegisterToPushNotifications(string companyID, int CustomerID)
        {
            UregisterForPushNotifications();
            _topics.Add($"company_{companyID}");
            _topics.Add($"customer_{CustomerID}");
            _topics.ForEach(topic => FirebaseMessaging.Instance.SubscribeToTopic(topic));
        }

        /// <summary>
        /// Leaves the topics followed, so no member's notifications reach the device any more.
        /// </summary>
        public void UregisterForPushNotifications()
        {
            _topics.ForEach(topic => FirebaseMessaging.Instance.UnsubscribeFromTopic(topic));
            _topics.Clear();
        }
    }
}

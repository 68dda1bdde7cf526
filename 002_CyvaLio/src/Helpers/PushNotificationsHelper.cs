using CyvaLio.Services.PushNotification;
using Xamarin.Forms;

namespace CyvaLio.Helpers
{
    /// <summary>
    /// The user's choice to receive notifications, on by default, and the device's registration
    /// through IPushNotification.
    /// </summary>
    public class PushNotificationsHelper
    {
        public bool IsNotificationsEnabled => SettingsHelper.Read("NotificationsEnabled", true);

        /// <summary>
        /// Registers the device for the member's notifications and turns the choice on.
        /// </summary>
        public void SubscribeForPushNotifications(string companyId, int customerId)
        {
            DependencyService.Get<IPushNotification>().RegisterToPushNotifications(companyId, customerId);
            TogglePushNotifications(true);
        }

        /// <summary>
        /// Unregisters the device and turns the choice off.
        /// </summary>
        public void UnsubscribeForPushNotifications()
        {
            DependencyService.Get<IPushNotification>().UregisterForPushNotifications();
            TogglePushNotifications(false);
        }

        public void TogglePushNotifications(bool enabled)
        {
            SettingsHelper.Write("NotificationsEnabled", enabled);
        }
    }
}

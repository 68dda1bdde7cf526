namespace CyvaLio.Services.PushNotification
{
    public interface IPushNotification
    {
        /// <summary>
        /// Push carries only a title and a message, with no MessageActionType.
        /// </summary>
        void Push(string title, string message);

        /// <summary>
        /// Registers the application with the FCM (Android) and Apple (iOS) network (if not
        /// already registered for notifications.  Android requires that the device token is
        /// registered when the app is first launched, so we need to re-register the token
        /// when the user logs in in case he/she uses a different account on the device.
        /// </summary>
        /// <param name="companyID">Company ID that the registration is assigned to for targeting</param>
        /// <param name="CustomerID">Customer ID that the registration is assigned to for targeting</param>
        void RegisterToPushNotifications(string companyID, int CustomerID);

        /// <summary>
        /// Unregister ourselves as we should no longer receive notifications for the user. (Logging out)
        /// </summary>
        void UregisterForPushNotifications();
    }

    /// <summary>
    /// DefaultAction is 0, so an unset action type is the default one.
    /// </summary>
    public enum MessageActionType
    {
        DefaultAction,
        OrderAction
    }
}

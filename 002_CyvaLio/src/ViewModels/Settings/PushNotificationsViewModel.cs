/*
 * Reads whether notifications are enabled from PushNotificationsHelper. Loads the stored
 * notifications from BlobDb, oldest CreatedDate first, into PushNotificationsList. The toggle
 * command records the new state, then subscribes with PushNotificationSettings.CompanyId and
 * App.Identity.CustomerID, or unsubscribes.
 */
using CyvaLio.Helpers;
using CyvaLio.Helpers.Sqlite;
using CyvaLio.Services.PushNotification;
using CyvaLio.Settings;
using System;
using System.Linq;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    class PushNotificationsViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<object> PushNotificationsList
        {
            get { return _pushNotificationsList; }
            set
            {
                _pushNotificationsList = value;
                OnPropertyChanged(nameof(PushNotificationsList));
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<object> _pushNotificationsList;

        public bool IsNotificationsEnabled
        {
            get { return _isNotificationsEnabled; }
            set
            {
                _isNotificationsEnabled = value;

                OnPropertyChanged(nameof(IsNotificationsEnabled));
            }
        }
        private bool _isNotificationsEnabled;
        /// <summary>
        /// Shared by the constructor, which reads its enabled state, and by the toggle handler.
        /// </summary>
        private PushNotificationsHelper _notificationsHelper;

        public Command NotificationsToggledCommand { get; set; }

        public PushNotificationsViewModel(Page context) : base(context)
        {
            _notificationsHelper = new PushNotificationsHelper();
            IsNotificationsEnabled = _notificationsHelper.IsNotificationsEnabled;

            PushNotificationsList = new System.Collections.ObjectModel.ObservableCollection<object>();

            // The parameter is cast straight to bool, so anything else throws.
            NotificationsToggledCommand = new Command((param) => OnToggledNotifications((bool)param));

            // Async void and not awaited, so the list fills after the constructor returns.
            GetPushNotifications();
        }

        private async void GetPushNotifications()
        {
            IsBusy = true;

            // The database object is disposed once the notifications have been read and added.
            using (BlobDb access = new BlobDb())
            {

                (await access.GetNotifications()).ToList().OrderBy(e => e.CreatedDate).ToList().ForEach(f => PushNotificationsList.Add(f));
            }

            IsBusy = false;
        }

        private void OnToggledNotifications(bool enable)
        {
            // The property is updated before the subscribe or unsubscribe call runs.
            IsNotificationsEnabled = enable;

            if (enable)
            {
                _notificationsHelper.SubscribeForPushNotifications(PushNotificationSettings.CompanyId, App.Identity.CustomerID);
            }
            else
            {
                _notificationsHelper.UnsubscribeForPushNotifications();
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Droid;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.PushNotification;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views;
using Firebase.Messaging;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// J21-J25: the settings rows for push notifications, biometric login, display, privacy and about.
    /// </summary>
    public class SettingsTests
    {
        static SettingsViewModel OpenSettings(RunningApp app, string user = "jcarter")
        {
            SignInTests.SignInToMainPage(app, user);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown is SettingsView));
            return app.ViewModel<SettingsViewModel>();
        }

        static Page OpenRow(RunningApp app, SettingsViewModel settings, string name)
        {
            app.Shown.Find<ListView>().TapItem(settings.SettingsList.Single(s => s.Name == name));
            Assert.True(app.WaitFor(() => !(app.Shown is SettingsView)));
            return app.Shown;
        }

        static HashSet<string> Topics => FirebaseMessaging.Instance.SubscribedTopics;

        [Fact]
        public async Task PushNotificationsSwitchFollowsTheTopicsAndTheInboxListsWhatArrived()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            Assert.Equal(new[] { "company_17", "customer_1001" }, Topics.OrderBy(t => t));

            // A message as Firebase hands it over, on its own thread.
            var data = new Dictionary<string, string> { ["title"] = "Rank advance", ["message"] = "You are a Director now" };
            // A message without a data payload is not kept.
            var received = Task.Run(() =>
            {
                new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("/topics/company_17", null));
                new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("/topics/customer_1001", data));
            });
            Assert.True(app.WaitFor(() => received.IsCompleted));
            Assert.Contains(AndroidX.Core.App.NotificationManagerCompat.From(null).Notifications.Values, n => n.Title == "Rank advance");

            var page = OpenRow(app, settings, Labels.PushNotifications);
            var model = app.ViewModel<PushNotificationsViewModel>();
            var list = page.Find<ListView>();
            Assert.Equal(new[] { "Rank advance" }, list.ItemsSource.Cast<PushNotificationData>().Select(n => n.Title));
            Assert.Equal("You are a Director now", ((PushNotificationData)list.ItemsSource.Cast<object>().Single()).Message);

            var toggle = page.Find<Switch>();
            Assert.True(toggle.IsToggled);
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            Assert.Empty(Topics);
            Assert.False(model.IsNotificationsEnabled);
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = true);
            Assert.Equal(new[] { "company_17", "customer_1001" }, Topics.OrderBy(t => t));
        }
    
        [Fact]
        public async Task BiometricLoginTurnsOnWithTheRightPasswordOnlyAndOffAfterConfirmation()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            Assert.Equal(Labels.Login_Fingerprint, settings.SettingsList[4].Name);
            Assert.Equal(Labels.DisplaySettings, settings.SettingsList[5].Name);

            var page = OpenRow(app, settings, Labels.Login_Fingerprint);
            Assert.Equal(Labels.EnterCredentialsForBiometric, app.AnswerAlert(true).Message);
            var model = app.ViewModel<ManageBiometricLoginViewModel>();
            var helper = new Helpers.BiometricLoginHelper();
            var user = page.Find<FloatLabelCustomEntry>(e => !e.IsPassword);
            var password = page.Find<FloatLabelCustomEntry>(e => e.IsPassword);
            var save = page.Find<Button>();
            var toggle = page.Find<Switch>();

            user.Type("jcarter");
            save.Tap();
            Assert.Equal(Labels.Error_EnterPassword, app.AnswerAlert(true).Message);
            password.Type("wrong");
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = true);
            Assert.Equal(Labels.WrongCredentials, app.AnswerAlert(true).Message);
            Assert.True(app.WaitFor(() => !toggle.IsToggled));
            user.Type("tnkosi");
            password.Type("Secret123!");
            save.Tap();
            Assert.Equal(Labels.ErrorNotSameCustomerLogin, app.AnswerAlert(true).Message);
            Assert.False(helper.IsBiometricLoginActivated);
            Assert.Equal(1001, App.Identity.CustomerID);

            user.Type("jcarter");
            save.Tap();
            Assert.Equal(Labels.Done, app.AnswerAlert(true).Message);
            Assert.True(toggle.IsToggled && helper.IsBiometricLoginActivated);
            Assert.Equal("jcarter", helper.SavedUsername);
            Assert.False(user.IsVisible);

            // Turning off asks first; No keeps it on.
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            Assert.Equal(Labels.DesactivateBiometricLogin, app.AnswerAlert(false).Message);
            Assert.True(app.WaitFor(() => toggle.IsToggled));
            Assert.True(helper.IsBiometricLoginActivated);
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            app.AnswerAlert(true);
            Assert.True(app.WaitFor(() => !helper.IsBiometricLoginActivated));
            Assert.Null(helper.SavedUsername);
            Assert.True(user.IsVisible);
        }
    }
}

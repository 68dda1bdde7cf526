/*
 * Checks the settings rows: push notifications with their Firebase topics and inbox, biometric
 * login, font size and theme, and the privacy and about links. Each test starts the app, signs in
 * and opens Settings through OpenSettings, then opens a row with OpenRow and works that page's
 * controls. The checks look at stored settings, the subscribed topics, alerts, started activities
 * and whether the pages behind were rebuilt. The display test changes static styles, so it puts
 * them back in a finally block.
 */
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
using CyvaLio.Views.Settings.Display;
using Firebase.Messaging;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The settings rows for push notifications, biometric login, display, privacy and about.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Signs in as the given member, taps the Settings menu row, waits for SettingsView and
        /// returns its view model once it is no longer busy.
        /// </summary>
        static SettingsViewModel OpenSettings(RunningApp app, string user = "jcarter")
        {
            SignInTests.SignInToMainPage(app, user);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown is SettingsView));
            return app.ViewModel<SettingsViewModel>();
        }

        /// <summary>
        /// Taps the settings entry with this name and returns whatever page is then on top; any
        /// page other than SettingsView counts as opened.
        /// </summary>
        static Page OpenRow(RunningApp app, SettingsViewModel settings, string name)
        {
            app.Shown.Find<ListView>().TapItem(settings.SettingsList.Single(s => s.Name == name));
            Assert.True(app.WaitFor(() => !(app.Shown is SettingsView)));
            return app.Shown;
        }

        /// <summary>
        /// Read afresh on each use, so asserts always see the current set of subscribed topics.
        /// </summary>
        static HashSet<string> Topics => FirebaseMessaging.Instance.SubscribedTopics;

        [Fact]
        public async Task PushNotificationsSwitchFollowsTheTopicsAndTheInboxListsWhatArrived()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            // Signing in subscribes the company topic and the customer topic. The set has no
            // order, so it is sorted before comparing.
            Assert.Equal(new[] { "company_17", "customer_1001" }, Topics.OrderBy(t => t));

            // Messages as Firebase hands them over, on its own thread; one without a data payload is not kept.
            var data = new Dictionary<string, string> { ["title"] = "Rank advance", ["message"] = "You are a Director now" };
            // Messages are delivered on a worker thread, as Firebase does. WaitFor keeps the main
            // loop running until both are handled, because the test thread is the main thread.
            var received = Task.Run(() =>
            {
                // This message has no data payload, so it is not kept and the inbox later lists
                // only one message.
                new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("/topics/company_17", null));
                new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage("/topics/customer_1001", data));
            });
            Assert.True(app.WaitFor(() => received.IsCompleted));
            // The message with data also posts a system notification carrying its title.
            Assert.Contains(AndroidX.Core.App.NotificationManagerCompat.From(null).Notifications.Values, n => n.Title == "Rank advance");

            var page = OpenRow(app, settings, Labels.PushNotifications);
            var model = app.ViewModel<PushNotificationsViewModel>();
            var list = page.Find<ListView>();
            // Only the message with data is listed, with its title and its message text.
            Assert.Equal(new[] { "Rank advance" }, list.ItemsSource.Cast<PushNotificationData>().Select(n => n.Title));
            Assert.Equal("You are a Director now", ((PushNotificationData)list.ItemsSource.Cast<object>().Single()).Message);

            var toggle = page.Find<Switch>();
            Assert.True(toggle.IsToggled);
            // Turning the switch off unsubscribes from every topic at once, with no wait.
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            Assert.Empty(Topics);
            Assert.False(model.IsNotificationsEnabled);
            // The choice outlives a new sign-in.
            var signIn = App.LoginByCredentials(new Solnenia_MobileApiModels.AuthModels.LoginRequest { UserName = "jcarter", Password = "Secret123!" });
            Assert.True(app.WaitFor(() => signIn.IsCompleted) && signIn.Result.Success);
            Assert.Empty(Topics);
            // Turning the switch back on restores both topics.
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = true);
            Assert.Equal(new[] { "company_17", "customer_1001" }, Topics.OrderBy(t => t));
        }

        [Fact]
        public async Task BiometricLoginTurnsOnWithTheRightPasswordOnlyAndOffAfterConfirmation()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            // For this member, who has the Payments row, the fingerprint row is at index 4 and
            // Display at 5.
            Assert.Equal(Labels.Login_Fingerprint, settings.SettingsList[4].Name);
            Assert.Equal(Labels.DisplaySettings, settings.SettingsList[5].Name);

            var page = OpenRow(app, settings, Labels.Login_Fingerprint);
            // Opening the row first shows an alert asking for credentials, which is answered
            // before the page is used.
            Assert.Equal(Labels.EnterCredentialsForBiometric, app.AnswerAlert(true).Message);
            app.ViewModel<ManageBiometricLoginViewModel>();
            // Gives read access to the stored activation flag and the saved username.
            var helper = new Helpers.BiometricLoginHelper();
            // The two entries are told apart only by IsPassword.
            var user = page.Find<FloatLabelCustomEntry>(e => !e.IsPassword);
            var password = page.Find<FloatLabelCustomEntry>(e => e.IsPassword);
            var save = page.Find<Button>();
            var toggle = page.Find<Switch>();

            user.Type("jcarter");
            // Saving with no password is refused with the enter-password error.
            save.Tap();
            Assert.Equal(Labels.Error_EnterPassword, app.AnswerAlert(true).Message);
            password.Type("wrong");
            // Turning the switch on with a wrong password shows the wrong-credentials alert and
            // flips the switch back off.
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = true);
            Assert.Equal(Labels.WrongCredentials, app.AnswerAlert(true).Message);
            Assert.True(app.WaitFor(() => !toggle.IsToggled));
            user.Type("tnkosi");
            password.Type("Secret123!");
            save.Tap();
            // Valid credentials that belong to another customer are refused. Nothing is activated,
            // and the signed-in identity stays customer 1001.
            Assert.Equal(Labels.ErrorNotSameCustomerLogin, app.AnswerAlert(true).Message);
            Assert.False(helper.IsBiometricLoginActivated);
            Assert.Equal(1001, App.Identity.CustomerID);

            user.Type("jcarter");
            // Credentials that match the signed-in member activate biometric login, save the
            // username and hide the username field.
            save.Tap();
            Assert.Equal(Labels.Done, app.AnswerAlert(true).Message);
            Assert.True(toggle.IsToggled && helper.IsBiometricLoginActivated);
            Assert.Equal("jcarter", helper.SavedUsername);
            Assert.False(user.IsVisible);

            // Turning off asks first; No keeps it on.
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            // Turning the switch off asks for confirmation. Answering no flips the switch back on
            // and leaves the login active.
            Assert.Equal(Labels.DesactivateBiometricLogin, app.AnswerAlert(false).Message);
            Assert.True(app.WaitFor(() => toggle.IsToggled));
            Assert.True(helper.IsBiometricLoginActivated);
            Phone.Launcher.RunOnMainThread(() => toggle.IsToggled = false);
            // Answering yes deactivates it, clears the saved username and shows the username field
            // again.
            app.AnswerAlert(true);
            Assert.True(app.WaitFor(() => !helper.IsBiometricLoginActivated));
            Assert.Null(helper.SavedUsername);
            Assert.True(user.IsVisible);
        }

        [Fact]
        public async Task DisplayChangesTheFontSizeAndTheThemeAndThePagesRestyle()
        {
            await using var app = await RunningApp.StartAsync();
            // At startup the sign-in button's text is white and the menu light grey.
            Assert.True(app.WaitFor(() => app.MainPage is Views.Login.LoginView));
            // Checked before sign-in, at the default theme.
            Assert.Equal(Color.White, app.MainPage.Find<Button>().TextColor);
            var settings = OpenSettings(app);
            var settingsPage = (ContentPage)app.Shown;
            // Kept so that the restyle after a font change can be detected by reference.
            var (content, menu) = (settingsPage.Content, app.Menu);
            Assert.Equal(Color.FromHex("#EFEFEF"), menu.BackgroundColor);
            var page = (ManageDisplayView)OpenRow(app, settings, Labels.DisplaySettings);
            app.ViewModel<ManageDisplayViewModel>();
            var slider = page.Find<SliderStepper>();
            // The dark-theme section is the first DisplaySettingSection on the page and the
            // automatic one is the last.
            var (dark, automatic) = (page.Find<DisplaySettingSection>(), page.Descendants().OfType<DisplaySettingSection>().Last());
            var title = page.Find<LabelDarkPrimary>(l => l.Text == Labels.FontSize);
            try
            {
                // At font level 0 the section title is 15.
                Assert.Equal(15, title.FontSize);
                // A drag stops on whole steps.
                Phone.Launcher.RunOnMainThread(() => slider.Value = 1.6);
                // 1.6 snaps to step 2, which is stored as level 2, and the title grows from 15 to
                // 18.
                Assert.Equal(2, slider.Value);
                Assert.Equal(2, App.Settings.GetFontSizeLevel());
                Assert.Equal(18, title.FontSize);
                Assert.Equal(18, dark.titleLabel.FontSize);
                // Ending the drag applies the change. A popup shows while the pages behind are
                // rebuilt, and it closes when they are done.
                Phone.Launcher.RunOnMainThread(() => ((ISliderController)slider).SendDragCompleted());
                Assert.True(app.WaitFor(() => Rg.Plugins.Popup.Extensions.NavigationExtension.PopupStack.Count == 0));
                // The pages behind restyle: new content, a new menu.
                Assert.NotSame(content, settingsPage.Content);
                Assert.NotSame(menu, app.Menu);

                // The dark switch stores "DarkT" and sets the static colours at once; the page
                // backgrounds follow asynchronously.
                Phone.Launcher.RunOnMainThread(() => dark.switchSetting.IsToggled = true);
                Assert.Equal("DarkT", App.Settings.GetCurrentTheme());
                Assert.Equal(Color.FromHex("#000"), Styles.Colors.DefaultBackground);
                Assert.Equal(Color.White, Styles.Colors.TextLightPrimary);
                Assert.True(app.WaitFor(() => settingsPage.BackgroundColor == Color.FromHex("#000") && page.BackgroundColor == Color.FromHex("#000")));
                // Turning it off stores "LightT" and the settings page goes back to white.
                Phone.Launcher.RunOnMainThread(() => dark.switchSetting.IsToggled = false);
                Assert.Equal("LightT", App.Settings.GetCurrentTheme());
                Assert.True(app.WaitFor(() => settingsPage.BackgroundColor == Color.FromHex("#FFFFFF")));

                // Automatic dark mode follows the clock, 19:00 to 07:00, and locks the manual switch.
                var night = System.DateTime.Now.TimeOfDay is var t && (t.Hours >= 19 || t.Hours < 7);
                // Automatic mode disables the manual switch and sets it and the theme from the
                // current hour.
                Phone.Launcher.RunOnMainThread(() => automatic.switchSetting.IsToggled = true);
                Assert.True(App.Settings.IsAutomaticDarkModeEnabled());
                Assert.False(dark.IsEnabled);
                Assert.Equal(night, dark.switchSetting.IsToggled);
                Assert.Equal(night ? "DarkT" : "LightT", App.Settings.GetCurrentTheme());
                Assert.True(app.WaitFor(() => Rg.Plugins.Popup.Extensions.NavigationExtension.PopupStack.Count == 0));
                // After a restart the stored sign-in goes straight to the main page, and the
                // stored theme and font level (18 at level 2) are applied again.
                app.Restart();
                Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));
                Assert.Equal(night ? Color.FromHex("#000") : Color.FromHex("#FFFFFF"), Styles.Colors.DefaultBackground);
                Assert.Equal(18, Styles.Fonts.MediumSize);
            }
            finally
            {
                // The styles are static and outlive this app, so they are reset to level 0 and the
                // light theme even when an assert failed.
                Styles.Fonts.SetFontSizeLevel(0);
                Styles.Colors.LightT();
            }
        }

        [Fact]
        public async Task PrivacyOpensTheCountrysPageAndAboutTheDevelopersPage()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app, "tnkosi");
            // This member has no Payments row, so the later rows move up by one.
            Assert.DoesNotContain(settings.SettingsList, s => s.Name == Labels.Payments);
            // Without Payments the fingerprint row comes after Display, before Privacy.
            Assert.Equal(new[] { Labels.DisplaySettings, Labels.Login_Fingerprint, Labels.Privacy }, settings.SettingsList.Skip(3).Take(3).Select(s => s.Name));

            // The Privacy page's button opens the privacy page for the member's country.
            OpenRow(app, settings, Labels.Privacy).Find<Button>().Tap();
            Assert.True(app.WaitFor(() => Android.App.Activity.StartedActivities.LastOrDefault().intent?.DataString == "https://www.company-site.example/en-za/Policy/Privacy/"));

            // A country without its own page gets the American one.
            App.Identity.Country = "FR";
            app.Shown.Find<Button>().Tap();
            Assert.True(app.WaitFor(() => Android.App.Activity.StartedActivities.Last().intent.DataString == "https://www.company-site.example/en-us/Policy/Privacy/"));

            // The pop runs on the main thread; the wait confirms Settings is on top before the
            // next row is opened.
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());
            Assert.True(app.WaitFor(() => app.Shown is SettingsView));
            var about = OpenRow(app, settings, Labels.About);
            var model = app.ViewModel<AboutViewModel>();
            // The first about item shows the app version and the second the developer.
            Assert.Equal(new[] { "v1.0-1", "Solnenia Office" }, model.AboutItems.Select(i => i.Subtitle));
            // Tapping the developer item opens the developer's site.
            about.Find<ListView>().TapItem(model.AboutItems[1]);
            Assert.True(app.WaitFor(() => Android.App.Activity.StartedActivities.Last().intent.DataString == "http://www.developer.example/"));
        }
    }
}

/*
 * Drives the login screen as a user would, then checks which page the app lands on and what it
 * keeps. Each test starts its own RunningApp, which `await using` disposes at the end. SignIn only
 * fills the two entries and taps the button, so each caller here answers the alert that follows:
 * the fingerprint offer on success, or an error message on refusal. SignInToMainPage declines the
 * fingerprint offer and waits for the master-detail page, and StepUpsTests reuses it. The
 * Restart-based tests check what the stored "AuthRes" blob brings back at a cold start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Views.Login;
using Solnenia_MobileApiModels.AuthModels;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// Signing in, staying signed in, signing out.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// The entries are told apart only by IsPassword: the first non-password
        /// FloatLabelCustomEntry gets the user name, the first password one gets the password, and
        /// the first Button in the tree is tapped.
        /// </summary>
        static void SignIn(RunningApp app, string user, string password)
        {
            // Waiting rather than checking once lets this run right after a start, restart or
            // refused sign-in, while the page may still be changing.
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
            var login = app.MainPage;
            login.Find<FloatLabelCustomEntry>(e => !e.IsPassword).Type(user);
            login.Find<FloatLabelCustomEntry>(e => e.IsPassword).Type(password);
            login.Find<Button>().Tap();
        }

        /// <summary>
        /// Signs in and declines the fingerprint sign-in the app offers.
        /// </summary>
        public static void SignInToMainPage(RunningApp app, string user = "jcarter")
        {
            SignIn(app, user, "Secret123!");
            // After a good password the fingerprint offer is the first alert; false declines it,
            // and the title check fails the test if any other alert appears.
            Assert.Equal(Labels.Login_Fingerprint, app.AnswerAlert(false).Title);
            Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));
        }

        [Fact]
        public async Task SignInWithPasswordOpensTheMainPageAndRemembersTheUser()
        {
            await using var app = await RunningApp.StartAsync();
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
            // The first StackLayout with a gesture recognizer is taken as the remember-me control;
            // tapping it before signing in is what makes the user name come back after Logout
            // below.
            var remember = app.MainPage.Find<StackLayout>(s => s.GestureRecognizers.Count > 0);
            remember.Tap();

            SignInToMainPage(app);
            // In the backend's fresh data jcarter is customer 1001, and the tests below expect
            // tnkosi as 1002 and mlopez as 1003.
            Assert.Equal(1001, App.Identity.CustomerID);
            Assert.Equal("MainNavigationView", ((MasterDetailPage)app.MainPage).Master.GetType().Name);

            await App.Logout();
            // After Logout the login page shows again, with the remembered user name already in
            // the user entry.
            Assert.Equal("jcarter", app.MainPage.Find<FloatLabelCustomEntry>(e => !e.IsPassword).Text);
        }

        [Fact]
        public async Task SignInRefusalsShowTheirMessages()
        {
            await using var app = await RunningApp.StartAsync();

            // Each refusal raises an alert that must be answered before the next SignIn. The
            // empty-password check uses Contains where the others use Equal.
            SignIn(app, "jcarter", "");
            Assert.Contains(Labels.Error_EnterPassword, app.AnswerAlert(true).Message);

            SignIn(app, "jcarter", "wrong");
            Assert.Equal(Labels.WrongCredentials, app.AnswerAlert(true).Message);

            SignIn(app, "inactive", "Secret123!");
            Assert.Equal(Labels.UnauthorizedCustomerMessage, app.AnswerAlert(true).Message);
            // None of the three refusals leaves the login page.
            Assert.IsType<LoginView>(app.MainPage);
        }

        [Fact]
        public async Task ColdStartRestoresTheSavedSignInUntilTheServerRefusesIt()
        {
            await using var app = await RunningApp.StartAsync();
            SignInToMainPage(app, "tnkosi");

            // The stored sign-in survives the restart, so the app opens straight to the main page
            // as tnkosi with no typing.
            app.Restart();
            Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));
            Assert.Equal(1002, App.Identity.CustomerID);

            // A refresh token the server doesn't know.
            await App.DbContext.AddAuthBlob("AuthRes", new LoginReply { Identity = App.Identity, Token = "t", RefreshToken = "stale", Environment = Solnenia_MobileApiModels.Shared.EnvironmentType.Production });
            // With the stale refresh token stored, the restart ends on the login page instead of
            // the main page.
            app.Restart();
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
        }

        [Fact]
        public async Task FingerprintSignsInWithTheStoredCredentials()
        {
            await using var app = await RunningApp.StartAsync();
            SignIn(app, "mlopez", "Secret123!");
            // This time the fingerprint offer is accepted, which is what lets the fingerprint
            // button sign mlopez in after Logout.
            app.AnswerAlert(true);
            Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));

            await App.Logout();
            // The fingerprint button is the SvgIconButton that has a ClickCommand. It must be
            // visible after the offer was accepted, and tapping it signs in as 1003 without
            // typing.
            var fingerprint = app.MainPage.Find<SvgIconButton>(b => b.ClickCommand != null);
            Assert.True(fingerprint.IsVisible);
            fingerprint.Tap();

            Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));
            Assert.Equal(1003, App.Identity.CustomerID);
        }

        /// <summary>
        /// Polls the menu until it holds an IconLabel containing a Label with the SignOut text. The
        /// assignment inside the lambda keeps the match from the last poll, which is returned.
        /// </summary>
        static IconLabel SignOutRow(RunningApp app)
        {
            var menu = ((MasterDetailPage)app.MainPage).Master;
            IconLabel signOut = null;
            Assert.True(app.WaitFor(() => (signOut = menu.Find<IconLabel>(i => i.Descendants().OfType<Label>().Any(l => l.Text == Labels.SignOut))) != null));
            return signOut;
        }

        [Fact]
        public async Task ResumingWithoutASessionSignsOut()
        {
            await using var app = await RunningApp.StartAsync();
            SignInToMainPage(app);
            // Used here only to wait until the menu is built before the session is cleared.
            SignOutRow(app);

            // With Identity cleared, raising resume on the main thread must bring back the login
            // page.
            App.Identity = null;
            Phone.Launcher.RunOnMainThread(() => Application.Current.SendResume());
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
        }

        [Fact]
        public async Task SignOutFromTheMenuEndsTheSession()
        {
            await using var app = await RunningApp.StartAsync();
            SignInToMainPage(app);

            SignOutRow(app).Tap();

            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
            // Sign-out must delete the AuthRes blob, which is why the following restart also lands
            // on the login page.
            Assert.Null(await App.DbContext.GetAuthBlobByKey("AuthRes"));
            app.Restart();
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));
        }
    }
}

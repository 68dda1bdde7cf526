/*
 * Walks one path through the app: dashboard, upcoming promotions, the filter popup, one member's
 * profile, that member's web office, and back to the quick report. Pages are found by type name or
 * view model, and controls are matched by the command they are bound to, so the test follows the
 * view models' commands. Each step waits for its page before acting on it.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Dashboard;
using CyvaLio.ViewModels.UpcomingPromotions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// Upcoming promotions and their filters, the profile of a member reached from there, and
    /// that member's web office.
    /// </summary>
    public class StepUpsTests
    {
        [Fact]
        public async Task StepUpsFilterAndOpenAMembersProfileAndWebOffice()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            var dashboard = app.ViewModel<DashboardViewModel>();
            // The step-ups entry is the view whose tap gesture is bound to the dashboard's
            // OpenStepUpsCommand.
            app.Shown.Find<View>(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == dashboard.OpenStepUpsCommand)).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "UpcomingPromotionsView"));
            var model = app.ViewModel<UpcomingPromotionsViewModel>();
            // Unfiltered, only one coming-up member is listed.
            Assert.Equal(new[] { "Maria Lopez" }, model.ComingUp.Select(c => c.DisplayName));

            // The filters: any earlier period, the team below the personal level.
            app.Shown.Find<SvgIconButton>(b => b.ClickCommand == model.FilterCommand).Tap();
            // The filter popup must be the only page on the popup stack; Single fails if there are
            // none or several.
            var filters = Assert.Single(NavigationExtension.PopupStack);
            filters.Find<Checkbox>(c => c.Text == Filters.PreviousPeriod).Tap();
            filters.Find<Checkbox>(c => c.Text == Filters.TeamLevel).Tap();
            filters.Find<Button>(b => b.Text == Filters.Apply).Tap();
            // Waits until the popup is closed, loading is done and two rows are present, so the
            // names are not read from a half-filled list.
            Assert.True(app.WaitFor(() => NavigationExtension.PopupStack.Count == 0 && !model.IsBusy && model.ComingUp.Count == 2));
            // The names are sorted before comparing, so only which members appear is checked, not
            // their order.
            Assert.Equal(new[] { "Emily Stone", "Grace Owusu" }, model.ComingUp.Select(c => c.DisplayName).OrderBy(n => n));

            // TapItem finds the row by its index in ItemsSource, and works whether or not the list
            // is grouped.
            app.Shown.Find<ListView>().TapItem(model.ComingUp.Single(c => c.DisplayName == "Grace Owusu"));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ProfileView"));
            var profile = app.ViewModel<ProfileViewModel>();
            Assert.Equal(1007, profile.CustomerData.CustomerId);

            app.Shown.Find<Button>(b => b.Command == profile.OpenProfileWebCommand).Tap();
            Assert.True(app.WaitFor(() => app.Shown is ExternalWebView));
            var web = app.Shown.Find<CustomWebView>();
            // The URL comes from the Android WebView behind the renderer, which can be missing
            // until it is created. The null checks and `== true` keep the poll false until then,
            // and the address must carry the sso query.
            Assert.True(app.WaitFor(() => ((WebViewRenderer)FormsAppCompatActivity.GetRenderer(web))?.Control.Url?.StartsWith("https://office.example/gowusu?sso=") == true));

            // Two pops leave the web page and then the profile, returning to upcoming promotions.
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "UpcomingPromotionsView"));
            app.Shown.Find<Button>(b => b.Command == model.GoToReportCommand).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "QuickReportView"));
        }
    }
}

/*
 * Drives the running app through its side menu and bottom tabs after signing in. Each test starts
 * its own RunningApp, signs in through SignInTests, and finds menu entries by their item's name.
 * Navigation is asynchronous, so every tap is followed by a WaitFor on the shown page's type name
 * or on the current tab's title. The second test signs in as a different member, whose country and
 * type change which menu entries and tabs exist.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The side menu and the bottom tabs.
    /// </summary>
    public class NavigationTests
    {
        /// <summary>
        /// Looks up a menu entry by its item's name; the second test asserts null from it for
        /// entries that member does not get.
        /// </summary>
        static IconLabelNav Entry(RunningApp app, string name) =>
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == name);

        [Fact]
        public async Task MenuShowsTheMemberAndOpensItsEntries()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            var texts = app.Menu.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("John Carter", texts);
            Assert.Contains("Director", texts);
            Assert.Contains("ID #CV1001", texts);

            var orders = Entry(app, Labels.Orders);
            orders.Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "OrdersView"));
            // Selection moves with the tap: the tapped entry is marked and Dashboard, the entry
            // selected before it, is cleared.
            Assert.True(orders.IsSelected);
            Assert.False(Entry(app, Labels.Dashboard).IsSelected);

            Entry(app, Labels.Leads2).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadsView"));
            Entry(app, Labels.Rank).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "RanksView"));
            Entry(app, Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "SettingsView"));

            // A tab's page opens on its tab, popped to its root.
            Entry(app, Labels.Dashboard).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "DashboardView"));
            // Taps the first StackLayout in the menu that has a gesture recognizer; the wait that
            // follows shows that it selects the Profile tab.
            app.Menu.Find<StackLayout>(s => s.GestureRecognizers.Count > 0).Tap();
            Assert.True(app.WaitFor(() => App.LowerNavigationPage.CurrentPage.Title == Labels.Profile));
        }

        [Fact]
        public async Task EntriesFollowTheMembersCountryAndType()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app, "tnkosi");

            // This member's country and type leave out Rank and Auto Orders and add the Africa
            // enrollment entry.
            Assert.Null(Entry(app, Labels.Rank));
            Assert.Null(Entry(app, Labels.AutoOrders));
            Assert.NotNull(Entry(app, Labels.Enroll_Africa));
            // The bottom tabs follow the same rules, and the expected array also fixes their
            // order.
            Assert.Equal(new[] { Labels.Dashboard, Labels.Shop, Labels.Enroll_Africa, Labels.Share, Labels.Profile },
                App.LowerNavigationPage.Children.Select(t => t.Title));
        }
    }
}

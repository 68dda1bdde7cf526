/*
 * Exercises the Commissions settings page, where a member is paid by check or by direct deposit,
 * and checks both what the backend stores and what the page shows when reopened. OpenPayout signs
 * in and then calls ReopenPayout, which goes through Settings to the page and returns its view
 * model; tests call ReopenPayout again to see saved data loaded back. Bank reads the country and
 * state pickers as one tuple, so a test can wait on and compare all three values together. Saved
 * gets a backend call's result by polling for completion. The last test uses reflection to swap
 * the API's regions service for SlowRegions, so one country's regions arrive late.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Settings;
using CyvaLio.ViewModels.Settings;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The commission payout method, by check or direct deposit.
    /// </summary>
    public class PayoutTests
    {
        static ManageCommissionsViewModel OpenPayout(RunningApp app, string user)
        {
            SignInTests.SignInToMainPage(app, user);
            return ReopenPayout(app);
        }

        static ManageCommissionsViewModel ReopenPayout(RunningApp app)
        {
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "SettingsView"));
            var settings = app.Shown.Find<ListView>();
            // The settings rows are SettingTrigerModel items; Single fails if the Commissions row
            // is missing or appears twice.
            settings.TapItem(settings.ItemsSource.Cast<SettingTrigerModel>().Single(r => r.Name == Labels.Commissions));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageCommissionsView"));
            return app.ViewModel<ManageCommissionsViewModel>();
        }

        /// <summary>
        /// The codes and the regions' countries that the country and state pickers show.
        /// </summary>
        static (string, string, string) Bank(Page page)
        {
            // The third value joins the distinct country codes of every region in the state
            // picker, so "CA" means every listed region is Canadian, while a mix of two countries
            // would list both codes; SelectedItem?.ToString() gives null when nothing is selected.
            var state = page.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.State);
            return (page.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country).SelectedItem?.ToString(), state.SelectedItem?.ToString(),
                string.Join(",", state.ItemsSource.Cast<RegionsReply>().Select(r => r.CountryCode).Distinct()));
        }

        /// <summary>
        /// The regions of one country, given a second late as on a slow network.
        /// </summary>
        sealed class SlowRegions : SyraRio.Interfaces.IRegionsService
        {
            /// <summary>
            /// Read when the object is built; SetValue's argument is created before the field is
            /// replaced, so this wraps the real service and not the wrapper itself.
            /// </summary>
            readonly SyraRio.Interfaces.IRegionsService _server = App.MobileApi.RegionsService;
            public string Slow;
            public Task<CountryReply[]> GetCountries() => _server.GetCountries();
            public async Task<RegionsReply[]> GetRegions(string countryCode)
            {
                var reply = await _server.GetRegions(countryCode);
                // The delay comes after the reply has been fetched, so only the Slow country's
                // regions arrive a second later than the rest.
                if (countryCode == Slow) await Task.Delay(1000);
                return reply;
            }
        }

        /// <summary>
        /// Waits through WaitFor before reading Result, so Result is read only after the task has
        /// finished; if the wait times out, the assert fails first.
        /// </summary>
        static T Saved<T>(RunningApp app, Task<T> call)
        {
            Assert.True(app.WaitFor(() => call.IsCompleted));
            return call.Result;
        }

        [Fact]
        public async Task PayoutMovesFromCheckToDirectDepositWithItsBankShownOnReopening()
        {
            await using var app = await RunningApp.StartAsync();
            var model = OpenPayout(app, "jcarter");
            Assert.Equal(PayableType.Check, model.PayableType);
            var page = app.Shown;
            var picker = page.Find<ListPicker>();
            Assert.Equal(Labels.Checks, ((ListPickerItem)picker.SelectedItem).Description);

            // Index 1 selects direct deposit; the wait also needs countries loaded and the page
            // idle before any field is filled.
            Phone.Launcher.RunOnMainThread(() => picker.SelectedIndex = 1);
            Assert.True(app.WaitFor(() => model.DirectDepositPropertyBool && !model.CheckPropertyBool && model.Countries.Count > 0 && !model.IsBusy));
            page.Find<FloatLabelEntry>(e => e.Placeholder == Labels.NameOnBankAccount).Type("John Carter");
            page.Find<FloatLabelEntry>(e => e.Placeholder == Labels.BankAccountNumber).Type("000123456789");
            page.Find<FloatLabelEntry>(e => e.Placeholder == Labels.BankName).Type("Zion Bank");
            page.Find<FloatLabelEntry>(e => e.Placeholder == Labels.BankCity).Type("Provo");
            var country = page.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country);
            Phone.Launcher.RunOnMainThread(() => country.SelectedItem = model.Countries.Single(c => c.ToString() == "CA"));
            var state = page.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.State);
            // The state picker fills only after the chosen country's regions load, so the test
            // waits for Ontario to appear before selecting it.
            Assert.True(app.WaitFor(() => state.ItemsSource?.Cast<RegionsReply>().Any(r => r.RegionCode == "ON") == true));
            Phone.Launcher.RunOnMainThread(() => state.SelectedItem = state.ItemsSource.Cast<RegionsReply>().Single(r => r.RegionCode == "ON"));

            // Saving is done by tapping the Done label in the page's title view.
            NavigationPage.GetTitleView(page).Find<Label>(l => l.Text == Labels.Done).Tap();
            Assert.True(app.WaitFor(() => !model.IsBusy));
            var deposit = Saved(app, App.MobileApi.AccountService.GetAccountDirectDeposit());
            // The stored account number comes back masked to its last four digits, and country and
            // state are saved as codes.
            Assert.Equal(("John Carter", "********6789", "Zion Bank", "Provo", "CA", "ON"),
                (deposit.NameOnAccount, deposit.BankAccountNumberDisplay, deposit.BankName, deposit.BankCity, deposit.BankCountry, deposit.BankState));
            Assert.Equal(PayableType.DirectDeposit, Saved(app, App.DataService.GetCustomerAsync(1001)).PayableType);

            // Left and opened again: the saved bank's country and province, with Canada's provinces.
            Phone.Launcher.RunOnMainThread(() => page.Navigation.PopAsync());
            ReopenPayout(app);
            // The result of this wait is ignored on purpose; the Assert that follows reports the
            // actual tuple if the values never settled.
            app.WaitFor(() => Bank(app.Shown) == ("CA", "ON", "CA"));
            Assert.Equal(("CA", "ON", "CA"), Bank(app.Shown));
        }

        [Fact]
        public async Task SavedDirectDepositLoadsItsBankAndACheckKeepsItsPayee()
        {
            await using var app = await RunningApp.StartAsync();
            var model = OpenPayout(app, "tnkosi");
            // This member already has a direct deposit; the bank loads after the page opens, so
            // the test waits on BankName.
            Assert.True(app.WaitFor(() => model.DirectDepositPropertyBool && model.BankName == "First National Bank"));
            Assert.Equal("Thandi Nkosi", app.Shown.Find<FloatLabelEntry>(e => e.Placeholder == Labels.NameOnBankAccount).Text);
            app.WaitFor(() => Bank(app.Shown) == ("ZA", "GP", "ZA"));
            Assert.Equal(("ZA", "GP", "ZA"), Bank(app.Shown));

            Phone.Launcher.RunOnMainThread(() => app.Shown.Find<ListPicker>().SelectedIndex = 0);
            Assert.True(app.WaitFor(() => model.CheckPropertyBool && !model.DirectDepositPropertyBool));
            // Switching to check fills the payee with the member's name.
            Assert.Equal("Thandi Nkosi", app.Shown.Find<FloatLabelEntry>(e => e.Placeholder == Labels.PayToTheOrderOf).Text);
            app.Shown.Find<FloatLabelEntry>(e => e.Placeholder == Labels.PayToTheOrderOf).Type("T. Nkosi");
            // CompleteCommand saves the page just as the Done label does.
            Phone.Launcher.RunOnMainThread(() => model.CompleteCommand.Execute(null));
            Assert.True(app.WaitFor(() => !model.IsBusy));
            var customer = Saved(app, App.DataService.GetCustomerAsync(1002));
            Assert.Equal((PayableType.Check, "T. Nkosi"), (customer.PayableType, customer.PayableToName));
        }

        [Fact]
        public async Task ACountryPickedWhileTheSavedCountrysRegionsAreSlowKeepsItsOwnRegions()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app, "tnkosi");
            // Replaces the value of the RegionsService property through its backing field, so the
            // payout page's region requests go through SlowRegions with South Africa delayed.
            typeof(SyraRio.SolneniaMobileApi).GetField("<RegionsService>k__BackingField", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(App.MobileApi, new SlowRegions { Slow = "ZA" });
            var model = ReopenPayout(app);
            // Opening the page requests the regions of the saved country, South Africa, which are
            // delayed; Canada is picked while that request is still pending.
            Assert.True(app.WaitFor(() => model.Countries.Count > 0));
            Phone.Launcher.RunOnMainThread(() => app.Shown.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country).SelectedItem = model.Countries.Single(c => c.ToString() == "CA"));
            Assert.True(app.WaitFor(() => model.Regions.Cast<RegionsReply>().Any(r => r.CountryCode == "CA")));

            // South Africa's provinces come after Canada's.
            Assert.False(app.WaitFor(() => model.Regions.Cast<RegionsReply>().Any(r => r.CountryCode != "CA"), 3));
            // The bank country stays Canada too, matching the regions the picker shows.
            Assert.Equal(("CA", "CA"), (model.BankCountry, Bank(app.Shown).Item3));
        }
    }
}

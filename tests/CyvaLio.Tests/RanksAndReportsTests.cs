/*
 * Drives the signed-in app through the ranks, quick reports, recent activity and commissions pages
 * and checks what each shows and does. Each test starts a fresh app and backend, signs in, opens a
 * page from the side menu or the dashboard, then waits for the page's view model to stop being
 * busy. It acts through list taps, commands, back presses and web navigation events, sending
 * anything that touches the UI through the main thread. The checks cover view-model flags, popups,
 * action sheets and the activities the app starts.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Ranks;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Commissions;
using CyvaLio.ViewModels.Dashboard;
using CyvaLio.ViewModels.Ranks;
using CyvaLio.Views.Main;
using CyvaLio.Views.Ranks.Cell;
using Rg.Plugins.Popup.Extensions;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// Ranks, reports, recent activity, commissions.
    /// </summary>
    public class RanksAndReportsTests
    {
        /// <summary>
        /// Taps the side-menu row whose item name equals the localized entry, then waits up to the
        /// default ten seconds until the top page's type name equals page; it fails the test if
        /// that page never appears.
        /// </summary>
        static void Open(RunningApp app, string entry, string page)
        {
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == entry).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == page));
        }

        [Fact]
        public async Task RanksShowProgressAndPageThroughQualifications()
        {
            // await using disposes the backend when the test ends, even when an assert throws.
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Open(app, Labels.Rank, "RanksView");
            var ranks = app.ViewModel<RanksViewModel>();
            // The title is the localized format filled with the signed-in member's name.
            Assert.Equal(string.Format(Labels.RanksFor, "John Carter"), app.Shown.Title);
            Assert.Equal("Director", ranks.CurrentRank.RankDescription);
            Assert.Equal(100, ranks.CurrentRankProgress);
            // The first rank carries IsFirst and the last carries IsLast, so the flags mark the
            // two ends of the list.
            Assert.True(ranks.Ranks.First().IsFirst && ranks.Ranks.Last().IsLast);

            var qualified = ranks.Ranks.Single(r => r.RankDescription == "Qualified Director");
            // Tapping a rank turns the qualifications panel on at once, but its data loads later,
            // so the next check waits instead of reading it directly.
            app.Shown.Find<ListView>().TapItem(qualified);
            Assert.True(ranks.IsQualificationsEnabled);
            Assert.True(app.WaitFor(() => ranks.RankDisplayed.RankQualificationsData != null));
            Assert.Equal("94%", ranks.RankDisplayed.RankQualificationsData.Percentage);
            // The chosen rank has ranks before and after it, so both paging flags are true.
            Assert.True(ranks.CanMoveToPrevious && ranks.CanMoveToNext);

            // A tapped qualification tells what it needs.
            var carousel = (RankDetailCarouselCell)app.Shown.Find<CarouselView>().ItemTemplate.CreateContent();
            // The cell is built from the carousel's template outside any page, so its binding
            // context is set by hand to the displayed rank before a row tap is sent.
            carousel.BindingContext = ranks.RankDisplayed;
            // Single fails the test unless the first qualification group holds exactly one "Team
            // volume" entry.
            var teamVolume = ranks.RankDisplayed.RankQualificationsData.Qualifications[0].Cast<RankQualificationDetail>().Single(q => q.QualificationDescription == "Team volume");
            // Runs on the main thread because the tap pushes a popup; the popup's labels give the
            // achieved amount "out of" the required amount.
            Phone.Launcher.RunOnMainThread(() => carousel.NotifyRowTapped(0, 1, null));
            Assert.True(app.WaitFor(() => NavigationExtension.PopupStack.LastOrDefault() is TitleContentInfoPopup));
            Assert.Contains($"12,500 {Labels.OutOF} 15,000", NavigationExtension.PopupStack.Last().Descendants().OfType<Label>().Select(l => l.Text));
            // Closes every popup so later steps start from an empty popup stack.
            Phone.Launcher.RunOnMainThread(() => Application.Current.MainPage.Navigation.PopAllPopupAsync());

            // Read before paging, because the command changes RankIndex.
            var nextRank = ranks.Ranks[ranks.RankIndex + 1];
            // The string "1" pages forward by one. RankDisplayed changes at once, while the new
            // rank's qualifications arrive later and are waited for.
            Phone.Launcher.RunOnMainThread(() => ranks.ChangePageCommand.Execute("1"));
            Assert.Same(nextRank, ranks.RankDisplayed);
            Assert.True(app.WaitFor(() => nextRank.RankQualificationsData != null));

            // The first back press on this page only closes the qualifications panel; the page
            // stays.
            Phone.Launcher.RunOnMainThread(() => app.Shown.SendBackButtonPressed());
            Assert.False(ranks.IsQualificationsEnabled);

            // Back again leaves the page, which then no longer restyles.
            var page = (ContentPage)app.Shown;
            // The content is kept so that a later restyle, which would replace it, can be
            // detected.
            var content = page.Content;
            // The second back press goes to the main page and leaves the ranks page for the
            // dashboard.
            Phone.Launcher.RunOnMainThread(() => app.MainPage.SendBackButtonPressed());
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "DashboardView"));
            // Sends the same "ForceRefresh" message the display settings send. The left page
            // keeping its old content shows that it no longer reacts to it.
            Phone.Launcher.RunOnMainThread(() => MessagingCenter.Send(new ViewModels.Settings.ManageDisplayViewModel(app.Shown), "ForceRefresh"));
            Assert.Same(content, page.Content);
        }

        [Fact]
        public async Task ReportsFollowTheRegionAndOfferTheirPhoneLinks()
        {
            await using var app = await RunningApp.StartAsync();
            // Signs in as a second member, from another region, whose report list has four
            // entries.
            SignInTests.SignInToMainPage(app, "tnkosi");
            Open(app, Labels.Reports, "QuickReportView");
            var reports = app.ViewModel<QuickReportViewModel>();
            // The list fills asynchronously, so the count is waited for.
            Assert.True(app.WaitFor(() => reports.QuickReportList.Count == 4));
            Assert.Contains("New Distributors and Members", reports.QuickReportList.Select(r => r.Title));

            var report = reports.QuickReportList.First();
            app.Shown.Find<ListView>().TapItem(report);
            Assert.True(reports.IsReportDetailEnabled);
            var web = app.Shown.Find<WebView>();
            // The detail web view loads the tapped report's own URL.
            Assert.Equal(report.Url, ((UrlWebViewSource)web.Source).Url);

            // A phone link in the report offers the ways to reach the number.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "tel:+27825550178");
            // Raises the web view's Navigating event with a phone link. The handler cancels the
            // navigation and offers an action sheet of ways to reach the number.
            Phone.Launcher.RunOnMainThread(() => web.SendNavigating(link));
            Assert.True(link.Cancel);
            // For this member's number the sheet offers WhatsApp. Choosing it starts an activity
            // with a WhatsApp chat link built from the number's digits without the plus sign and
            // an empty text parameter.
            app.ChooseInSheet(sheet => Labels.WhatsApp);
            Assert.True(app.WaitFor(() => Android.App.Activity.StartedActivities.Any(a => a.intent.DataString == "https://wa.me/27825550178?text=")));

            // Back closes the report detail but stays on the reports page.
            Phone.Launcher.RunOnMainThread(() => app.Shown.SendBackButtonPressed());
            Assert.False(reports.IsReportDetailEnabled);
        }

        [Fact]
        public async Task ReportsThatFailToLoadSayIt()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // Waits until the dashboard has finished loading, so only the reports request meets
            // the stopped backend.
            app.ViewModel<DashboardViewModel>();
            Open(app, Labels.Reports, "QuickReportView");
            // Stopping the backend after the page opens makes the reports request fail. The
            // generic error alert is answered, and the list stays empty rather than null.
            await app.Backend.DisposeAsync();
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            Assert.Empty(app.ViewModel<QuickReportViewModel>().QuickReportList);
        }

        [Fact]
        public async Task RecentActivityOpensWithItsReport()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // The Recent Activity menu entry opens the same reports page, with the Recent Activity
            // report already selected and its detail shown.
            Open(app, Labels.RecentActivity, "QuickReportView");
            var reports = app.ViewModel<QuickReportViewModel>();
            Assert.True(app.WaitFor(() => reports.IsReportDetailEnabled));
            Assert.Equal("Recent Activity", reports.SelectedReport.Title);
            // The default member has six reports, against four for the member in the other region.
            Assert.Equal(6, reports.QuickReportList.Count);

            // A US member's phone link offers a call or a message.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "tel:+18015550171");
            Phone.Launcher.RunOnMainThread(() => app.Shown.Find<WebView>().SendNavigating(link));
            // A US number gets only Call and Message, without WhatsApp; ChooseInSheet returns the
            // sheet so its buttons can be compared in order.
            Assert.Equal(new[] { Labels.Call, Labels.Message }, app.ChooseInSheet(s => Labels.Call).Buttons);
            // Choosing Call starts an activity with the unchanged tel URI.
            Assert.True(app.WaitFor(() => Android.App.Activity.StartedActivities.Any(a => a.intent.DataString == "tel:+18015550171")));
        }

        [Fact]
        public async Task CommissionsListPeriodsAndShowTheirBonuses()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // Commissions are opened through the dashboard's command, not the side menu, and run
            // on the main thread because the command navigates.
            Phone.Launcher.RunOnMainThread(() => app.ViewModel<DashboardViewModel>().OpenCommissionsCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "CommissionsView"));
            var commissions = app.ViewModel<CommissionsViewModel>();
            // The real-time period comes first, followed by the two historical ones.
            Assert.Equal(new[] { "RealTime", "Historical", "Historical" }, commissions.Commissions.Select(c => c.Type));

            Phone.Launcher.RunOnMainThread(() => commissions.FilterCommand.Execute(null));
            // The filter sheet's date option with the up arrow sorts ascending, so the earliest
            // period moves to the top.
            app.ChooseInSheet(sheet => $"{Labels.FilterDate} \u2191");
            Assert.Equal("October 2026", commissions.Commissions[0].Period.PeriodDescription);

            // Tapping a period loads its detail asynchronously, so the flag is waited for.
            app.Shown.Find<ListView>().TapItem(commissions.Commissions.Single(c => c.Period.PeriodDescription == "November 2026"));
            Assert.True(app.WaitFor(() => commissions.IsDetailCommissionPresented));
            Assert.Equal(3, commissions.CurrentCommission.Bonuses.Count);
            // The total is checked as a decimal to the cent.
            Assert.Equal(673.15m, commissions.CurrentCommission.Total);
            Assert.Equal("Director", commissions.CurrentCommission.Rank);
            Assert.Equal(Labels.PaidStatus, commissions.CurrentCommission.PaidStatus);

            // Back hides the commission detail and leaves the list in place.
            Phone.Launcher.RunOnMainThread(() => app.Shown.SendBackButtonPressed());
            Assert.False(commissions.IsDetailCommissionPresented);
        }
    }
}

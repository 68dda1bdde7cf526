/*
 * Drives the signed-in app through its dashboard and the pages it opens, against a running app and
 * its test backend. Each test starts a fresh app with RunningApp.StartAsync and signs in with
 * SignInTests.SignInToMainPage. It then acts on view models and controls on the main thread
 * through Phone.Launcher.RunOnMainThread, and polls with app.WaitFor until the shown page or the
 * bound data changes. Two tests dispose the backend partway through to check that a failed load
 * shows the generic error alert and leaves the page usable. Each alert must be answered with
 * AnswerAlert before the flow can go on.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Dashboard;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The dashboard, the document viewer, company news, the activity wall.
    /// </summary>
    public class DashboardTests
    {
        [Fact]
        public async Task DashboardShowsTheMembersDataAndOpensItsPages()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            var dashboard = app.ViewModel<DashboardViewModel>();

            Assert.Equal("John Carter", dashboard.Header.Username);
            Assert.Equal("Director", dashboard.Header.CurrentRankDescription);
            // NextRankDescription is built from the localized NextRankFormat, so the expected text
            // is formatted the same way instead of being written out, and it holds in any culture
            // of Labels.
            Assert.Equal(string.Format(Labels.NextRankFormat, "Qualified Director"), dashboard.Header.NextRankDescription);
            Assert.Equal(new[] { "Holiday specials", "Compensation plan 2026", "Convention" }, dashboard.Banners.Select(b => b.Title));
            // Assert.Single fails if the strip holds no step-up or more than one.
            Assert.Equal("Maria Lopez", Assert.Single(dashboard.StepUps).DisplayName);
            Assert.Equal("Holiday shipping schedule", dashboard.News.First().Title);
            Assert.Equal("challenge_90_unlocked.png", dashboard.Challenge.CurrentChallenge.Image);
            // The default member's data has a valid card for the auto-order; the next test signs
            // in as a member whose data lacks one.
            Assert.False(dashboard.HasCardIssue);

            // The earnings of the period, in the member's currency; a tap opens the commissions.
            var earnings = app.Shown.Find<LabelDarkPrimary>(l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == dashboard.OpenCommissionsCommand));
            // The earnings label is located by its tap gesture bound to OpenCommissionsCommand
            // because its text arrives later, so WaitFor polls until the formatted amount appears.
            Assert.True(app.WaitFor(() => earnings.Text == "$394.36"));
            earnings.Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "CommissionsView"));
        }

        [Fact]
        public async Task CardProblemNoticeShowsWhenNoValidCardPaysAnAutoOrder()
        {
            await using var app = await RunningApp.StartAsync();
            // The second argument picks another backend user in place of the default one.
            SignInTests.SignInToMainPage(app, "gowusu");
            Assert.True(app.ViewModel<DashboardViewModel>().HasCardIssue);
        }

        [Fact]
        public async Task DocumentViewerShowsAndDownloadsTheBannersDocument()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            var plan = app.ViewModel<DashboardViewModel>().Banners.Single(b => b.Title == "Compensation plan 2026");
            // The banner command pushes a page, so it runs on the main thread like a real tap.
            Phone.Launcher.RunOnMainThread(() => plan.Command.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "PDFWebView"));

            var viewer = app.Shown.Find<PDFViewer>();
            Assert.True(viewer.IsPDFUri);
            // The document URL is the backend's base URL plus the media path, so it is built from
            // the test backend's own Url.
            Assert.Equal($"{app.Backend.Url}media/file/comp-plan-2026.pdf", viewer.Uri);
            // The renderer may not exist yet, and the null-conditional keeps WaitFor polling until
            // it does. The WebView should then load the embedded online viewer, with the PDF
            // address escaped as its url query parameter.
            Assert.True(app.WaitFor(() => ((Xamarin.Forms.Platform.Android.WebViewRenderer)Xamarin.Forms.Platform.Android.FormsAppCompatActivity.GetRenderer(viewer))?.Control.Url
                == "https://drive.google.com/viewerng/viewer?embedded=true&url=" + System.Uri.EscapeDataString(viewer.Uri)));

            // The download button sits in the navigation bar's title view, not in the page
            // content.
            NavigationPage.GetTitleView(app.Shown).Find<SvgIconButton>().Tap();
            Assert.Equal(Labels.DownloadComplete, app.AnswerAlert(true).Message);
            // The file lands in the Downloads folder of external storage, named after the last
            // segment of the document URL.
            Assert.True(File.Exists(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Downloads", "comp-plan-2026.pdf")));
        }

        [Fact]
        public async Task NewsSortsSearchesAndOpensAnItem()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // The dashboard's first news entry is the one the news page should open on.
            var latest = app.ViewModel<DashboardViewModel>().News.First();
            Phone.Launcher.RunOnMainThread(() => latest.Command.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "NewsViewNew"));
            var news = (NewsViewModel)app.Shown.BindingContext;

            // Opened on the item it was asked for.
            Assert.True(app.WaitFor(() => news.IsHeaderEnabled));
            // An enabled header means a single item's HTML is shown, not only the list.
            Assert.Contains("December 20", ((HtmlWebViewSource)news.NewsSource).Html);
            // The icon button on the title banner closes the open item, which turns the header
            // off.
            app.Shown.Find<TitleBannerComponent>().Find<SvgIconButton>().Tap();
            Assert.False(news.IsHeaderEnabled);

            Phone.Launcher.RunOnMainThread(() => news.FilterCommand.Execute(null));
            // Sort options are listed as a label followed by an arrow. This picks the name sort
            // that ends with the upward arrow, which puts the entry starting with "A" first.
            app.ChooseInSheet(sheet => sheet.Buttons.First(b => b.StartsWith(Labels.FilterName) && b.EndsWith("\u2191")));
            Assert.True(app.WaitFor(() => news.NewsList.First().Description == "Annual convention tickets"));

            // Only one entry's description contains "tea".
            Phone.Launcher.RunOnMainThread(() => news.SearchCommand.Execute("tea"));
            Assert.Equal("New Vital Tea flavour", Assert.Single(news.NewsList).Description);
            // Clearing the text through SearchTextChangedCommand restores all three entries.
            Phone.Launcher.RunOnMainThread(() => news.SearchTextChangedCommand.Execute(""));
            Assert.Equal(3, news.NewsList.Count());

            var list = app.Shown.Find<ListView>(l => l.ItemsSource == news.NewsList);
            // Tapping a row replaces NewsSource with that item's HTML.
            list.TapItem(news.NewsList.Last());
            Assert.True(app.WaitFor(() => ((HtmlWebViewSource)news.NewsSource).Html.Contains("Tickets")));

            // Back closes the item, then leaves the page.
            Phone.Launcher.RunOnMainThread(() => app.MainPage.SendBackButtonPressed());
            // The first back press only closes the item, so the news page stays shown.
            Assert.False(news.IsHeaderEnabled);
            Assert.Equal("NewsViewNew", app.Shown.GetType().Name);
            Phone.Launcher.RunOnMainThread(() => app.MainPage.SendBackButtonPressed());
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "DashboardView"));
        }

        [Fact]
        public async Task NewsThatFailToLoadSayItAndStillSortAndSearch()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            var latest = app.ViewModel<DashboardViewModel>().News.First();
            // The backend is gone before the news page opens, so its load request fails.
            await app.Backend.DisposeAsync();
            Phone.Launcher.RunOnMainThread(() => latest.Command.Execute(null));
            // Dismissing the alert lets the test reach the view model of the page that failed to
            // load.
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            var news = app.ViewModel<NewsViewModel>();
            Phone.Launcher.RunOnMainThread(() => news.FilterCommand.Execute(null));
            // Sorting and searching still run on the empty list, and the list stays empty.
            app.ChooseInSheet(sheet => sheet.Buttons.First());
            Phone.Launcher.RunOnMainThread(() => news.SearchCommand.Execute("tea"));
            Assert.Empty(news.NewsList);
        }

        [Fact]
        public async Task ActivityWallOfADownlineMemberOpensTheirProfiles()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // Single also checks that there is exactly one step-up.
            var maria = app.ViewModel<DashboardViewModel>().StepUps.Single();
            // The same card of the step-up strip opens the profile each time it is tapped.
            var strip = app.Shown.Find<CollectionView>(c => c.ItemsSource == app.ViewModel<DashboardViewModel>().StepUps);
            // Assigning an unchanged SelectedItem raises no change in Xamarin.Forms, so the second
            // selection below navigates only if the selection was cleared in between.
            Phone.Launcher.RunOnMainThread(() => strip.SelectedItem = maria);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ProfileView"));
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "DashboardView"));
            Phone.Launcher.RunOnMainThread(() => strip.SelectedItem = maria);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ProfileView"));
            app.ViewModel<ProfileViewModel>();

            // The recent-activity button is found by its command, because its text may be
            // localized.
            var recent = app.Shown.Descendants().OfType<Button>().First(b => b.Command == ((ProfileViewModel)app.Shown.BindingContext).OpenRecentActivityCommand);
            recent.Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "CustomerWallView"));
            var wall = (CustomerWallViewModel)app.Shown.BindingContext;
            // The wall loads asynchronously, so the test waits for all five entries.
            Assert.True(app.WaitFor(() => wall.CustomerWallList.Count() == 5));
            var items = wall.CustomerWallList.ToList();
            // Each entry's text comes from a localized format filled with a name and, for sign-ups
            // and rank advances, a rank.
            Assert.Equal(string.Format(Labels.CustomerWallShoppingCartFormat, "Maria Lopez"), items[0].Text);
            Assert.Equal(string.Format(Labels.CustomerWallSignupFormat, "Chris Adams", "Distributor"), items[1].Text);
            Assert.Equal(string.Format(Labels.CustomerWallSignupFormat, "Emily Stone", "Distributor"), items[2].Text);
            // Names holding "order" and "under".
            Assert.Equal(string.Format(Labels.CustomerWallRecurringFormat, "Ava Borders"), items[3].Text);
            Assert.Equal(string.Format(Labels.CustomerWallRankAdvanceFormat, "Leah Sunderland", "Manager"), items[4].Text);
            // Loading more gets the whole wall again, which takes the list's place.
            Phone.Launcher.RunOnMainThread(() => wall.LoadMoreCommand.Execute(null));
            Assert.True(app.WaitFor(() => !wall.IsBusy));
            // The texts match in the same order with the count unchanged, which shows the reload
            // replaced the list and appended nothing.
            Assert.Equal(items.Select(i => i.Text), wall.CustomerWallList.Select(i => i.Text));
            // Re-read so the tapped item is one of the list's current entries.
            items = wall.CustomerWallList.ToList();

            // Index 2 is the second sign-up entry; its profile has customer id 1005.
            app.Shown.Find<ListView>().TapItem(items[2]);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ProfileView" && ((ProfileViewModel)app.Shown.BindingContext).CustomerData?.CustomerId == 1005));

            // Her rank goes by the app's title for it, on the profile and on the ranks page.
            var emily = app.ViewModel<ProfileViewModel>();
            // The rank label must equal the app's localized Ranks resource, not raw server text.
            Assert.True(app.WaitFor(() => app.Shown.Descendants().OfType<Label>().Any(l => l.Text == Ranks.Rank_010_US_CA)));
            Phone.Launcher.RunOnMainThread(() => emily.OpenRanksCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "RanksView"));
            Assert.True(app.WaitFor(() => app.ViewModel<CyvaLio.ViewModels.Ranks.RanksViewModel>().CurrentRank?.RankDescription == Ranks.Rank_010_US_CA));

            // Without the server the wall says so and keeps what it shows.
            await app.Backend.DisposeAsync();
            Phone.Launcher.RunOnMainThread(() => wall.LoadMoreCommand.Execute(null));
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            // After the failed reload the wall still holds its five entries.
            Assert.True(app.WaitFor(() => !wall.IsBusy && wall.CustomerWallList.Count == 5));
        }
    }
}

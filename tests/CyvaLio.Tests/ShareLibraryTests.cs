/*
 * Checks the share library in the Share tab: drilling from categories through items and file types
 * to a file, the file's four actions, climbing back up, and searching. Name turns each kind of
 * list entry into its display text, so a list can be compared as an array of strings. The local
 * Open taps an entry by name and waits until either the detail shows or the list has changed.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels.SocialShare;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The share library's categories, file types and files, its search, and a file's
    /// download, link, share and browser.
    /// </summary>
    public class ShareLibraryTests
    {
        /// <summary>
        /// Categories, file types and files each keep their text in a different property; any other
        /// item maps to null.
        /// </summary>
        static string Name(object item) => item switch
        {
            WebCategoryResponse c => c.CategoryDescription,
            FileTypeResponse t => t.TypeDescription,
            FileSourceResponse f => f.Title,
            _ => null
        };

        [Fact]
        public async Task LibraryDrillsDownToAFileAndBackUp()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // Switches tabs by setting the lower tabbed page's current page, on the main thread.
            Phone.Launcher.RunOnMainThread(() => App.LowerNavigationPage.CurrentPage = App.LowerNavigationPage.Children.Single(t => t.Title == Labels.Share));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ShareView"));
            var model = (ShareViewModel)app.Shown.BindingContext;
            var list = app.Shown.Find<ListView>();
            // Recomputed on each call, so waits see the list as it is now.
            string[] Shown() => model.DisplayItemsList.Select(Name).ToArray();
            void Open(string name)
            {
                var before = Shown();
                list.TapItem(model.DisplayItemsList.Single(i => Name(i) == name));
                // Tapping a file shows its detail without changing the list, so either change ends
                // the wait.
                Assert.True(app.WaitFor(() => model.IsDetailPresented || !Shown().SequenceEqual(before)));
            }
            Assert.True(app.WaitFor(() => Shown().SequenceEqual(new[] { "Products", "Business Opportunity" })));

            Open("Products");
            Assert.Equal(new[] { "Vital Tea", "Slim Bar" }, Shown());
            Open("Vital Tea");
            Assert.Equal(new[] { "Images", "Videos", "Documents" }, Shown());
            Open("Documents");
            Assert.Equal(new[] { "Vital Tea fact sheet" }, Shown());
            Open("Vital Tea fact sheet");
            // A PDF gets a PDFViewer whose URI points at the file under the backend's media path.
            var viewer = Assert.IsType<PDFViewer>(model.MediaView);
            Assert.True(viewer.IsPDFUri);
            Assert.Equal($"{app.Backend.Url}media/file/vital-tea-facts.pdf", viewer.Uri);

            // The visible grid holding icon buttons is the file detail, and each button inside it
            // is found by the command it is bound to.
            var detail = app.Shown.Find<Grid>(g => g.IsVisible && g.Children.OfType<SvgIconButton>().Any());
            detail.Find<SvgIconButton>(b => b.ClickCommand == model.DownloadCommand).Tap();
            Assert.Equal(Labels.DownloadComplete, app.AnswerAlert(true).Message);
            // Downloading saves the file under Downloads on external storage, using the same file
            // name.
            Assert.True(File.Exists(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Downloads", "vital-tea-facts.pdf")));
            detail.Find<SvgIconButton>(b => b.ClickCommand == model.CopyLinkCommand).Tap();
            Assert.Equal(Labels.ClipboardCopySuccess, app.AnswerAlert(true).Message);
            // Copying the link puts the viewer's URI on the clipboard.
            Assert.Equal(viewer.Uri, DependencyService.Get<Services.Clipboard.IClipboard>().GetTextAsync());
            detail.Find<SvgIconButton>(b => b.ClickCommand == model.ShareCommand).Tap();
            // Sharing starts a chooser whose wrapped intent carries the URI as its text.
            Assert.Equal(viewer.Uri, ((Intent)Activity.StartedActivities.Last().intent.Extras[Intent.ExtraIntent]).Extras[Intent.ExtraText]);
            detail.Find<SvgIconButton>(b => b.ClickCommand == model.OpenBrowserCommand).Tap();
            Assert.True(app.WaitFor(() => Activity.StartedActivities.Last().intent.DataString == viewer.Uri));

            // Back up the path, a level at a time.
            var back = app.Shown.Find<SvgIconButton>(b => b.ClickCommand == model.BackCommand);
            back.Tap();
            Assert.True(app.WaitFor(() => Shown().SequenceEqual(new[] { "Images", "Videos", "Documents" })));
            back.Tap();
            Assert.True(app.WaitFor(() => Shown().SequenceEqual(new[] { "Vital Tea", "Slim Bar" })));
            back.Tap();
            Assert.True(app.WaitFor(() => Shown().SequenceEqual(new[] { "Products", "Business Opportunity" })));
            // At the categories the model is back in the root.
            Assert.False(model.IsNotInRoot);
        }

        [Fact]
        public async Task SearchFindsFilesByNameAndAnEmptySearchGoesBackToTheCategories()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Phone.Launcher.RunOnMainThread(() => App.LowerNavigationPage.CurrentPage = App.LowerNavigationPage.Children.Single(t => t.Title == Labels.Share));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ShareView"));
            var model = (ShareViewModel)app.Shown.BindingContext;
            var search = app.Shown.Find<CustomSearchBar>();
            // The query includes an ampersand and matches file titles. The search only runs when
            // the search button is pressed.
            search.Type("Tea & Slim");
            Phone.Launcher.RunOnMainThread(() => search.OnSearchButtonPressed());
            Assert.True(app.WaitFor(() => model.DisplayItemsList.Select(Name).SequenceEqual(new[] { "Tea & Slim Bar flyer" })));
            // Clearing the text alone, without pressing search, brings back the top categories.
            search.Type("");
            Assert.True(app.WaitFor(() => model.DisplayItemsList.Select(Name).SequenceEqual(new[] { "Products", "Business Opportunity" })));
        }
    }
}

/*
 * Checks the enrolment page reached from the side menu. After sign-in, the test waits for the QR
 * image, then checks the three links, the tips and the member section. It then uses the list
 * footer's buttons to copy, share and open a link. Copying is checked through the clipboard
 * service and its alert, while sharing and the browser are checked through the Android intents
 * recorded in Activity.StartedActivities.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Enroll;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The enrolment links, their QR image, copy, share and browser.
    /// </summary>
    public class EnrollTests
    {
        [Fact]
        public async Task EnrollLinksAreCopiedSharedAndOpened()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == RegionLabels.Enroll).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "EnrollView"));
            var model = app.ViewModel<EnrollViewModel>();
            // A non-null QR source shows the enrolment data has loaded, so the link fields can be
            // read.
            Assert.True(app.WaitFor(() => model.EnrollSource.QRSource != null));
            Assert.Equal(("https://join.example/jcarter/autopool", "https://join.example/jcarter/distributor", "https://join.example/jcarter/member"),
                (model.EnrollSource.EnrollLink, model.EnrollSource.EnrollDistributorLink, model.EnrollSource.EnrollMemberLink));
            Assert.Equal(4, model.EnrollSource.Tips.Count);
            Assert.True(model.ShowMemberSection);

            // The action buttons live in the ListView's footer, which is searched as its own
            // element.
            var footer = (Element)app.Shown.Find<ListView>().Footer;
            footer.Find<SvgIconButton>(b => b.ClickCommand == model.CopyLinkDistributorCommand).Tap();
            Assert.Equal(Labels.ClipboardCopySuccess, app.AnswerAlert(true).Message);
            // Only the distributor link is copied by this button.
            Assert.Equal(model.EnrollSource.EnrollDistributorLink, DependencyService.Get<Services.Clipboard.IClipboard>().GetTextAsync());

            footer.Find<Button>(b => b.Command == model.ShareCommand).Tap();
            // Sharing starts a chooser, and the shared text sits in the intent wrapped inside the
            // chooser's extras.
            var chooser = Activity.StartedActivities.Last().intent;
            Assert.Equal(model.EnrollSource.EnrollLink, ((Intent)chooser.Extras[Intent.ExtraIntent]).Extras[Intent.ExtraText]);

            footer.Find<Button>(b => b.Command == model.OpenInBrowserCommand).Tap();
            // Opening in the browser starts an intent whose data is the main enrolment link.
            Assert.True(app.WaitFor(() => Activity.StartedActivities.Last().intent.DataString == model.EnrollSource.EnrollLink));
        }
    }
}

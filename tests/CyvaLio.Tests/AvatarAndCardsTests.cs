using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels;
using FFImageLoading.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// J16 one's avatar, J19-J20 one's payment cards, from the Settings page.
    /// </summary>
    public class AvatarAndCardsTests
    {
        static SettingsViewModel OpenSettings(RunningApp app, string user = "jcarter")
        {
            SignInTests.SignInToMainPage(app, user);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "SettingsView"));
            return app.ViewModel<SettingsViewModel>();
        }

        static void TapRow(RunningApp app, SettingsViewModel settings, string name) =>
            app.Shown.Find<ListView>().TapItem(settings.SettingsList.Single(s => s.Name == name));

        static SKBitmap ServedAvatar(RunningApp app, int customerID)
        {
            var get = new HttpClient().GetByteArrayAsync($"{app.Backend.Url}customer/avatar?customerID={customerID}");
            Assert.True(app.WaitFor(() => get.IsCompleted));
            return SKBitmap.Decode(get.Result);
        }

        [Fact]
        public async Task AvatarFromTheGalleryIsCroppedSentAndFollowedByTheMenu()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            var menuAvatar = app.Menu.Find<CachedImage>();
            var before = menuAvatar.Source;

            TapRow(app, settings, Labels.Avatar);
            app.ChooseInSheet(s => Labels.ChangePhoto);
            app.ChooseInSheet(s => Labels.ChooseFromLibrary);
            Assert.Equal(Labels.AvatarImageUpdated, app.AnswerAlert(true).Message);
            var avatar = ServedAvatar(app, 1001);
            Assert.Equal((500, 500), (avatar.Width, avatar.Height));
            Assert.Contains("&t=", ((UriImageSource)menuAvatar.Source).Uri.Query);
        }

        [Fact]
        public async Task OwnProfileAvatarTakenWithTheCameraThenRemoved()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Phone.Launcher.RunOnMainThread(() => App.LowerNavigationPage.CurrentPage = App.LowerNavigationPage.Children.Single(t => t.Title == Labels.Profile));
            var profile = app.ViewModel<ProfileViewModel>();
            var photo = app.Shown.Find<CachedImage>(i => i.GestureRecognizers.Count > 0);

            photo.Tap();
            app.ChooseInSheet(s => Labels.ChangePhoto);
            app.ChooseInSheet(s => Labels.TakePhoto);
            Assert.Equal(Labels.AvatarImageUpdated, app.AnswerAlert(true).Message);
            Assert.Equal(500, ServedAvatar(app, 1001).Width);
            Assert.Contains("&t=", profile.CustomerImage.ToString());

            photo.Tap();
            app.ChooseInSheet(s => Labels.RemoveCurrentPhoto);
            Assert.Equal(Labels.AvatarImageUpdated, app.AnswerAlert(true).Message);
            Assert.Equal(1, ServedAvatar(app, 1001).Width);

            // There is no photo left to remove.
            photo.Tap();
            app.ChooseInSheet(s => Labels.RemoveCurrentPhoto);
            Assert.Equal(Labels.Error_AvatarPhoto, app.AnswerAlert(true).Message);
        }
    }
}

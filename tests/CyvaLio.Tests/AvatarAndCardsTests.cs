using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views.Settings.Paymethods.Cells;
using Solnenia_MobileApiModels.ResponseModels;
using FFImageLoading.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// One's avatar and one's payment cards, from the Settings page.
    /// </summary>
    public class AvatarAndCardsTests
    {
        /// <summary>
        /// Passing null for user means the caller is already signed in, so only the menu's Settings
        /// entry is tapped; the view model is read once SettingsView shows.
        /// </summary>
        static SettingsViewModel OpenSettings(RunningApp app, string user = "jcarter")
        {
            if (user != null)
            {
                SignInTests.SignInToMainPage(app, user);
            }
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "SettingsView"));
            return app.ViewModel<SettingsViewModel>();
        }

        /// <summary>
        /// Taps the list row whose item has the given Name; Single fails the test if no row or
        /// several rows match.
        /// </summary>
        static void TapRow(RunningApp app, SettingsViewModel settings, string name) =>
            app.Shown.Find<ListView>().TapItem(settings.SettingsList.Single(s => s.Name == name));

        /// <summary>
        /// Fetches the stored avatar straight from the server. The main thread keeps running
        /// through WaitFor while the request is pending, and Result is read only once the task has
        /// completed.
        /// </summary>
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

            TapRow(app, settings, Labels.Avatar);
            app.ChooseInSheet(s => Labels.ChangePhoto);
            app.ChooseInSheet(s => Labels.ChooseFromLibrary);
            Assert.Equal(Labels.AvatarImageUpdated, app.AnswerAlert(true).Message);
            var avatar = ServedAvatar(app, 1001);
            // The image picked from the library is served at 500 by 500 pixels.
            Assert.Equal((500, 500), (avatar.Width, avatar.Height));
            // The menu's avatar, found before the change, now has a URI whose query contains &t=,
            // so the menu follows the new avatar.
            Assert.Contains("&t=", ((UriImageSource)menuAvatar.Source).Uri.Query);
        }

        [Fact]
        public async Task OwnProfileAvatarTakenWithTheCameraThenRemoved()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            // The tab is switched on the main thread, by making the child page titled Profile the
            // current one.
            Phone.Launcher.RunOnMainThread(() => App.LowerNavigationPage.CurrentPage = App.LowerNavigationPage.Children.Single(t => t.Title == Labels.Profile));
            var profile = app.ViewModel<ViewModels.ProfileViewModel>();
            // The profile photo is the CachedImage that has a gesture recognizer, that is, the
            // tappable one.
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
            // After removal the server serves a 1-pixel-wide image in place of the photo.
            Assert.Equal(1, ServedAvatar(app, 1001).Width);

            // There is no photo left to remove.
            photo.Tap();
            app.ChooseInSheet(s => Labels.RemoveCurrentPhoto);
            // The second removal gives the avatar error instead of the updated message.
            Assert.Equal(Labels.Error_AvatarPhoto, app.AnswerAlert(true).Message);
        }

        /// <summary>
        /// Waits for the page, then for its two card slots; there are two even when one of them is
        /// empty, as the next test shows.
        /// </summary>
        static ManagePaymentMethodsViewModel OpenCards(RunningApp app, SettingsViewModel settings)
        {
            TapRow(app, settings, Labels.Payments);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManagePaymentMethodsView"));
            var cards = app.ViewModel<ManagePaymentMethodsViewModel>();
            Assert.True(app.WaitFor(() => cards.PaymentMethods.Count == 2));
            return cards;
        }

        /// <summary>
        /// Opens the card in slot 0 or 1 and waits until both the card and the countries list have
        /// loaded.
        /// </summary>
        static ManagePaymentMethodViewModel OpenCard(RunningApp app, ManagePaymentMethodsViewModel cards, int slot)
        {
            app.Shown.Find<ListView>().TapItem(cards.PaymentMethods[slot]);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManagePaymentMethodView"));
            var card = (ManagePaymentMethodViewModel)app.Shown.BindingContext;
            Assert.True(app.WaitFor(() => card.CreditCard != null && card.Countries != null));
            return card;
        }

        /// <summary>
        /// Fields are found by their placeholder, which is the localized label string.
        /// </summary>
        static void Type(RunningApp app, string placeholder, string text) => app.Shown.Find<FloatLabelCustomEntry>(e => e.Placeholder == placeholder).Type(text);

        /// <summary>
        /// Waits until the picker's items contain a match, since they can load after the page
        /// shows, then sets SelectedItem on the main thread.
        /// </summary>
        static void Pick(RunningApp app, string placeholder, System.Func<object, bool> item)
        {
            var picker = app.Shown.Find<FloatCustomLabelPicker>(p => p.Placeholder == placeholder);
            Assert.True(app.WaitFor(() => picker.ItemsSource?.Cast<object>().Any(item) == true));
            Phone.Launcher.RunOnMainThread(() => picker.SelectedItem = picker.ItemsSource.Cast<object>().First(item));
        }

        /// <summary>
        /// The Done label sits in the page's navigation title view, not in its content.
        /// </summary>
        static void Done(RunningApp app) => NavigationPage.GetTitleView(app.Shown).Find<Label>(l => l.Text == Labels.Done).Tap();

        [Fact]
        public async Task NewCardInTheEmptySlotIsCheckedTokenizedAndSaved()
        {
            await using var app = await RunningApp.StartAsync();
            var settings = OpenSettings(app);
            var cards = OpenCards(app, settings);
            var list = app.Shown.Find<ListView>();
            // Slot 0 shows the saved card, with its number masked to the last four digits; slot 1
            // shows the empty-slot cell.
            Assert.IsType<CompletedCreditCard>(list.TemplatedItems[0]);
            Assert.IsType<EmptyCreditCardCell>(list.TemplatedItems[1]);
            Assert.Equal("************1111", ((CreditCardAccountReply)cards.PaymentMethods[0]).CreditCardNumberDisplay);

            OpenCard(app, cards, 1);
            Type(app, Labels.NameOnBankAccount, "John Carter");
            Type(app, Labels.CreditCardNumber, "5555 5555 5555 4444");
            Pick(app, Labels.ExpirationMonth, m => m.ToString() == "May");
            // The year is two after the current one, so the card does not expire as time passes.
            Pick(app, Labels.ExpirationYear, y => (int)y == System.DateTime.Now.Year + 2);
            Type(app, Labels.StreetAddress, "245 Oak Street");
            Pick(app, Labels.Country, c => ((CountryReply)c).CountryCode == "US");
            Pick(app, Labels.State, r => ((RegionsReply)r).RegionCode == "UT");
            Type(app, Labels.City, "Salt Lake City");
            Done(app);
            // Every field but the zip is filled, so Done refuses with the empty-fields alert.
            Assert.Equal(Labels.ErrorEmptyFields, app.AnswerAlert(true).Message);

            Type(app, Labels.Zip, "84101");
            Done(app);
            Assert.Equal(Labels.PaymentMethodSaved, app.AnswerAlert(true).Message);
            // Back at the root of the tab.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "DashboardView"));
            // The user is already signed in, so OpenSettings gets null. The new card sits in slot
            // 1, masked to its last four digits, with type description Mastercard and type code 2.
            var added = (CreditCardAccountReply)OpenCards(app, OpenSettings(app, null)).PaymentMethods[1];
            Assert.Equal(("************4444", "Mastercard", 2), (added.CreditCardNumberDisplay, added.CreditCardTypeDescription, added.CreditCardType));
        }

        [Fact]
        public async Task ExpiredCardIsRefusedUntilItHasAValidNumberAndAComingYear()
        {
            await using var app = await RunningApp.StartAsync();
            var card = OpenCard(app, OpenCards(app, OpenSettings(app, "gowusu")), 0);
            // The stored card opens with its title, March as its month, year 0, and an empty
            // number.
            Assert.Equal(("Primary Card", "March", 0), (card.Title, card.Month, card.Year));
            Assert.Equal("", card.CreditCard.CreditCardNumberDisplay);

            // The number on file is shown masked, so it must be typed again; then the past year.
            Done(app);
            Assert.Equal(Labels.ErrorEmptyFields, app.AnswerAlert(true).Message);
            // This number passes the Luhn check, so the refusal below comes from the expired year
            // alone.
            Type(app, Labels.CreditCardNumber, "5555555555554444");
            Done(app);
            Assert.Equal(Labels.Error_SavePaymentMethod, app.AnswerAlert(true).Message);

            // A number that fails the Luhn check.
            Pick(app, Labels.ExpirationYear, y => (int)y == System.DateTime.Now.Year + 1);
            // The year is now valid, so the number alone decides the refusal.
            Type(app, Labels.CreditCardNumber, "5555555555554445");
            Done(app);
            Assert.Equal(Labels.Error_SavePaymentMethod, app.AnswerAlert(true).Message);

            Type(app, Labels.CreditCardNumber, "5555555555554444");
            Done(app);
            Assert.Equal(Labels.PaymentMethodSaved, app.AnswerAlert(true).Message);
            // Billing is read back from the server through the app's API client. Only the year
            // changed: month 3 and the city Chicago were kept from the stored card.
            var billing = App.MobileApi.CustomerService.GetCustomerBilling();
            Assert.True(app.WaitFor(() => billing.IsCompleted));
            Assert.Equal((System.DateTime.Now.Year + 1, 3, "Chicago"), (billing.Result.PrimaryCreditCard.ExpirationYear, billing.Result.PrimaryCreditCard.ExpirationMonth, billing.Result.PrimaryCreditCard.BillingCity));
        }

        [Fact]
        public async Task CardExpiringThisMonthStillPaysTheAutoOrders()
        {
            await using var app = await RunningApp.StartAsync();
            OpenCard(app, OpenCards(app, OpenSettings(app, "gowusu")), 0);
            Type(app, Labels.CreditCardNumber, "5555555555554444");
            // The card expires in the current month of the current year.
            Pick(app, Labels.ExpirationMonth, m => m.ToString() == System.DateTime.Now.ToString("MMMM"));
            Pick(app, Labels.ExpirationYear, y => (int)y == System.DateTime.Now.Year);
            Done(app);
            Assert.Equal(Labels.PaymentMethodSaved, app.AnswerAlert(true).Message);
            // After a restart the dashboard shows no card issue for a card that expires this
            // month.
            app.Restart();
            Assert.True(app.WaitFor(() => app.MainPage is MasterDetailPage));
            Assert.False(app.ViewModel<ViewModels.Dashboard.DashboardViewModel>().HasCardIssue);
        }

        [Fact]
        public async Task CardOpenedOfflineSaysSoAndKeepsItsFields()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            app.ViewModel<ViewModels.Dashboard.DashboardViewModel>();
            var cards = OpenCards(app, OpenSettings(app, null));
            await app.Backend.DisposeAsync();
            app.Shown.Find<ListView>().TapItem(cards.PaymentMethods[0]);
            // Opening the card offline shows the generic error, yet the page still opens with the
            // card and its month, while Country stays null.
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            var card = (ManagePaymentMethodViewModel)app.Shown.BindingContext;
            Assert.True(app.WaitFor(() => card.CreditCard != null && card.Month != null));
            Assert.Null(card.Country);
        }

        [Fact]
        public async Task ConfirmedDeleteEmptiesTheCardsSlot()
        {
            await using var app = await RunningApp.StartAsync();
            var cards = OpenCards(app, OpenSettings(app));
            ((ViewCell)app.Shown.Find<ListView>().TemplatedItems[0]).View.Find<SvgIconButton>(b => b.ClickCommand != null).Tap();
            // The first alert asks for confirmation and is accepted; the second reports the
            // deletion.
            Assert.Equal(Labels.DeletePaymentQuestion, app.AnswerAlert(true).Message);
            Assert.Equal(Labels.PaymentMethodDeleted, app.AnswerAlert(true).Message);
            // The list reloads with two slots, both now with a CreditCardType of 0.
            Assert.True(app.WaitFor(() => !cards.IsBusy && cards.PaymentMethods.Count == 2));
            Assert.All(cards.PaymentMethods, m => Assert.Equal(0, ((CreditCardAccountReply)m).CreditCardType));
        }
    }
}

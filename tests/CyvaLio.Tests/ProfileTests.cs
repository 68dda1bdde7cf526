/*
 * Drives the Profile tab and the address and contact forms it opens, checking what the member
 * sees, which outside actions are launched and what the backend stores. OpenProfileTab signs in,
 * selects the Profile tab and waits in Loaded until the shown ProfileView has customer data with a
 * rank. TapSection taps a contact or address section, and its action sheet is answered through
 * ChooseInSheet; LastOpened then reads the data of the last Android activity started, which holds
 * the tel, sms, mailto, map or WhatsApp link. Forms are saved by Save, which taps a label in the
 * page's title view. Where no control reaches an action, tests run the command directly or send
 * the MessagingCenter message.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Addresses;
using CyvaLio.Views.Profile;
using Solnenia_MobileApiModels.RequestModels;
using Xamarin.Forms;
using Xunit;
using ManageAddressesViewModel = CyvaLio.ViewModels.Settings.ManageAddressesViewModel;
using ManageProfileViewModel = CyvaLio.ViewModels.Settings.ManageProfileViewModel;

namespace CyvaLio.Tests
{
    /// <summary>
    /// A member's profile, the saved addresses and their form, one's contact information.
    /// </summary>
    public class ProfileTests
    {
        static ProfileViewModel OpenProfileTab(RunningApp app, string user)
        {
            SignInTests.SignInToMainPage(app, user);
            app.ViewModel<CyvaLio.ViewModels.Dashboard.DashboardViewModel>();
            // Selects the Profile tab by its title on the main thread, because it changes the
            // lower tab page's current page.
            Phone.Launcher.RunOnMainThread(() => App.LowerNavigationPage.CurrentPage = App.LowerNavigationPage.Children.Single(t => t.Title == Labels.Profile));
            return Loaded(app);
        }

        static ProfileViewModel Loaded(RunningApp app)
        {
            // A non-null rank marks the customer data as loaded; the ProfileView check comes
            // first, so the cast never runs against another page.
            Assert.True(app.WaitFor(() => app.Shown is ProfileView && ((ProfileViewModel)app.Shown.BindingContext).CustomerData?.Rank != null));
            return app.ViewModel<ProfileViewModel>();
        }

        /// <summary>
        /// A tap on the icon of the profile's section with that title.
        /// </summary>
        static void TapSection(RunningApp app, string title) => app.Shown.Find<GenericGridSection>(s => s.Title == title).Find<SvgIconButton>().Tap();

        /// <summary>
        /// The data string of the intent behind the most recently started activity is the link the
        /// last action opened.
        /// </summary>
        static string LastOpened => Android.App.Activity.StartedActivities.Last().intent.DataString;

        /// <summary>
        /// Reads a label's FormattedText when it has one, so text built from spans is compared as a
        /// single string.
        /// </summary>
        static string[] Texts(Page page) => page.Descendants().OfType<Label>().Select(l => l.FormattedText?.ToString() ?? l.Text).ToArray();

        static void Pick(RunningApp app, FloatCustomLabelPicker picker, System.Func<object, bool> item)
        {
            // Picker lists load asynchronously, so this waits until a matching item exists and
            // then selects the first match on the main thread.
            Assert.True(app.WaitFor(() => picker.ItemsSource?.Cast<object>().Any(item) == true));
            Phone.Launcher.RunOnMainThread(() => picker.SelectedItem = picker.ItemsSource.Cast<object>().First(item));
        }

        static void Save(RunningApp app, Page form, string label)
        {
            NavigationPage.GetTitleView(form).Find<Label>(l => l.Text == label).Tap();
        }

        [Fact]
        public async Task OwnProfileShowsTheMemberAndOpensContactsAddressesRanksAndTheEnroller()
        {
            await using var app = await RunningApp.StartAsync();
            var profile = OpenProfileTab(app, "jcarter");
            var texts = Texts(app.Shown);
            Assert.Contains("John Carter", texts);
            Assert.Contains("ID #CV1001", texts);
            Assert.Contains("Director", texts);
            // The mail address is shown as one comma-joined line.
            Assert.Contains("PO Box 881, Salt Lake City, UT, 84110, US", texts);
            // The next three ranks above Director not yet reached.
            Assert.Equal(new[] { "Qualified Director", "Sapphire Director", "One Ruby Director" }, app.Shown.Descendants().OfType<RankItemView>().Select(r => r.Title));

            TapSection(app, Labels.PrimaryPhone);
            // ChooseInSheet returns the sheet it answered, so its Buttons show what was offered;
            // here that is Call and Message.
            Assert.Equal(new[] { Labels.Call, Labels.Message }, app.ChooseInSheet(s => Labels.Call).Buttons);
            Assert.Equal("tel:+1 801 555 0142", LastOpened);
            TapSection(app, Labels.Mobile);
            app.ChooseInSheet(s => Labels.Message);
            Assert.Equal("sms:+1 801 555 0199", LastOpened);
            TapSection(app, Labels.MainEmail);
            Assert.Equal("mailto:john.carter@mail.example", LastOpened);
            TapSection(app, Labels.MainAddress);
            app.ChooseInSheet(s => Labels.ViewAddress);
            // Commas in the address are escaped as %2C in the map query, while spaces are left as
            // they are.
            Assert.Equal("http://maps.google.com/maps?q=245 Oak Street%2C Suite 4%2C Salt Lake City%2C UT%2C 84101%2C US", LastOpened);

            // An address edited from the profile is shown once the profile is back.
            TapSection(app, Labels.MailAddress);
            Assert.Equal(new[] { Labels.ViewAddress, Labels.EditAddress }, app.ChooseInSheet(s => Labels.EditAddress).Buttons);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressView"));
            var form = app.Shown;
            // The form loads its state after the country, so the test waits for Utah before
            // editing; the field is then found by its current text.
            Assert.True(app.WaitFor(() => ((AddressViewModel)form.BindingContext).StateReply?.RegionCode == "UT"));
            form.Find<FloatLabelCustomEntry>(e => e.Text == "PO Box 881").Type("PO Box 990");
            Save(app, form, Labels.Save);
            Assert.Equal(Labels.Alert_AddressSaved, app.AnswerAlert(true).Message);
            // Accepting the saved alert closes the form, and the profile reloads, showing the new
            // mail address.
            Assert.True(app.WaitFor(() => app.Shown is ProfileView && !profile.IsBusy && profile.CustomerData.MailAddress1 == "PO Box 990"));

            // The empty slot offers a new address of its type.
            TapSection(app, Labels.OtherAddress);
            app.ChooseInSheet(s => Labels.NewAddress);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressView"));
            // A new address takes the type of the empty slot that was tapped, here Other.
            Assert.Equal(Solnenia_MobileApiModels.Shared.AddressType.Other, ((AddressViewModel)app.Shown.BindingContext).AddressData.Type);
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());

            // Waits for the profile to be shown and loaded again after the form is popped.
            Loaded(app);
            app.Shown.Find<SvgIconButton>(b => b.ClickCommand == profile.OpenRanksCommand).Tap();
            // The ranks page is titled with the member's name.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "RanksView" && app.Shown.Title == "Ranks for John Carter"));
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());

            // The view shows no enroller, so its command is run as a tap would.
            Phone.Launcher.RunOnMainThread(() => profile.OpenEnrollerCommand.Execute(null));
            // The enroller opens in a new ProfileView with its own view model, so the wait checks
            // that the binding context has changed; 1000 is the enroller's customer ID.
            Assert.True(app.WaitFor(() => app.Shown is ProfileView p && p.BindingContext != profile));
            Assert.Equal(1000, Loaded(app).CustomerData.CustomerId);
        }

        [Fact]
        public async Task AnotherMembersProfileOnlyShowsAndMembersOutsideAmericaGetWhatsApp()
        {
            await using var app = await RunningApp.StartAsync();
            var own = OpenProfileTab(app, "tnkosi");
            TapSection(app, Labels.PrimaryPhone);
            Assert.Contains(Labels.WhatsApp, app.ChooseInSheet(s => Labels.WhatsApp).Buttons);
            // Outside America the phone sheet offers WhatsApp; the link uses the number's digits
            // only, with an empty text parameter.
            Assert.Equal("https://wa.me/27215550177?text=", LastOpened);

            Phone.Launcher.RunOnMainThread(() => own.OpenEnrollerCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown is ProfileView p && p.BindingContext != own));
            var other = Loaded(app);
            // Another member's profile cannot be edited, and only the recent activity and profile
            // buttons are visible.
            Assert.False(other.IsEnableEditing);
            Assert.Equal(new[] { Labels.ViewRecentActivity, Labels.ViewProfile }, app.Shown.Descendants().OfType<Button>().Where(b => b.IsVisible).Select(b => b.Text));
            TapSection(app, Labels.MainAddress);
            // On another member's address, only viewing is offered.
            Assert.Equal(new[] { Labels.ViewAddress }, app.ChooseInSheet(s => Labels.Cancel).Buttons);
            TapSection(app, Labels.OtherAddress);
            // An empty address slot on another member's profile opens nothing, so this one-second
            // wait is expected to time out.
            Assert.False(app.WaitFor(() => Phone.Launcher.Dialog != null, 1));

            // A member the server doesn't know.
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PushAsync(new ProfileView(4242)));
            Assert.Equal(Labels.UnableToLoadUserData, app.AnswerAlert(true).Message);
            // After the alert the unknown profile goes away and the enroller's profile is shown
            // again.
            Assert.True(app.WaitFor(() => app.Shown.BindingContext == other));
        }

        [Fact]
        public async Task TheRefreshAfterAnEditKeepsTheRankAndFailedLoadsAreTold()
        {
            await using var app = await RunningApp.StartAsync();
            var profile = OpenProfileTab(app, "jcarter");
            // The message the contact form sends once it has saved.
            var form = new ManageProfileViewModel(app.Shown);
            Assert.True(app.WaitFor(() => !form.IsBusy));
            var before = profile.CustomerData;
            // The profile listens for "InfoUpdated" from this view model and reloads, so its
            // CustomerData becomes a new object.
            Phone.Launcher.RunOnMainThread(() => MessagingCenter.Send(form, "InfoUpdated"));
            Assert.True(app.WaitFor(() => profile.CustomerData != before));
            // The reloaded data still carries the rank.
            Assert.Equal("Director", profile.CustomerData.Rank?.RankDescription);

            // Disposing the backend makes every later call fail.
            await app.Backend.DisposeAsync();
            Phone.Launcher.RunOnMainThread(() => profile.OpenRanksCommand.Execute(null));
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);

            // A profile that could not load says so, once made and once shown; its buttons and
            // addresses do no harm.
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PushAsync(new ProfileView(1003)));
            // One alert comes when the view is made and one when it is shown.
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            var other = app.ViewModel<ProfileViewModel>();
            // Each command shows the generic error instead of acting on missing data.
            foreach (var command in new[] { other.OpenRecentActivityCommand, other.OpenProfileWebCommand, other.OpenRanksCommand })
            {
                Phone.Launcher.RunOnMainThread(() => command.Execute(null));
                Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
            }
            // Tapping an address on the failed profile opens no sheet.
            TapSection(app, Labels.MainAddress);
            Assert.False(app.WaitFor(() => Phone.Launcher.Dialog != null, 1));

            // Last, as the profiles of earlier tests hear the message too.
            Phone.Launcher.RunOnMainThread(() => MessagingCenter.Send(form, "InfoUpdated"));
            // With the backend down, each profile's reload reports the generic error, and the test
            // answers it.
            Assert.Equal(Labels.Alert_GenericErrorMessage, app.AnswerAlert(true).Message);
        }

        [Fact]
        public async Task SavedAddressesListAndAnAddressSavedOnTheServer()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app, "jcarter");
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Settings).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "SettingsView"));
            app.Shown.Find<ListView>().TapItem(((SettingsViewModel)app.Shown.BindingContext).SettingsList.Single(r => r.Name == Labels.Addresses));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressesView"));
            var model = (ManageAddressesViewModel)app.Shown.BindingContext;
            // The list holds two slots: the main address and an empty slot for the other address.
            Assert.True(app.WaitFor(() => model.AddressesList.Count == 2));
            Assert.False(model.IsBusy);
            var list = app.Shown.Find<ListView>();
            // The template selector picks the cell type from the item, so a filled address and an
            // empty slot get different cells.
            Assert.Equal(new[] { "AddressListItemCell", "EmptyAddressCell" },
                model.AddressesList.Select(a => ((DataTemplateSelector)list.ItemTemplate).SelectTemplate(a, list).CreateContent().GetType().Name));

            // The main address keeps its country.
            list.TapItem(model.AddressesList[0]);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressView"));
            // The main address's country picker is disabled, so its country cannot be changed.
            Assert.False(app.Shown.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country).IsEnabled);
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());

            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressesView"));
            // A reference to the old item is kept so the test can tell it has been replaced after
            // saving.
            var shipping = model.AddressesList[1];
            list.TapItem(shipping);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressView"));
            var form = app.Shown;
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Address1).Type("9 Elm Road");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.City).Type("Provo");
            Save(app, form, Labels.Save);
            // Saving without a country, state and zip fails validation with the empty-fields
            // alert.
            Assert.Equal(Labels.ErrorEmptyFields, app.AnswerAlert(true).Message);

            Pick(app, form.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country), c => c.ToString() == "US");
            Pick(app, form.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.State), r => ((Solnenia_MobileApiModels.ResponseModels.RegionsReply)r).RegionCode == "UT");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Zip).Type("84601");
            Save(app, form, Labels.Save);
            Assert.Equal(Labels.Alert_AddressSaved, app.AnswerAlert(true).Message);
            // After saving, the list reloads with a new item for the second slot showing the new
            // city.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageAddressesView" && model.AddressesList.Count == 2 && model.AddressesList[1] != shipping && model.AddressesList[1].City == "Provo"));

            var saved = App.MobileApi.CustomerService.GetCustomers(1001);
            Assert.True(app.WaitFor(() => saved.IsCompleted));
            // The server stores the saved address as the member's other address.
            Assert.Equal("9 Elm Road, Provo, UT, 84601, US", saved.Result.Customers.Single().FullOtherAddress);
        }

        [Fact]
        public async Task EditedPhonesAreSavedAndTheProfileAndMenuShowTheServersRecord()
        {
            await using var app = await RunningApp.StartAsync();
            var profile = OpenProfileTab(app, "jcarter");
            // The company corrects the member's name on the server meanwhile.
            var renamed = App.MobileApi.CustomerService.UpdateCustomer(new UpdateCustomerMobileRequest { FirstName = "Jon", LastName = "Carter", Company = "Carter Wellness",
                Email = "john.carter@mail.example", Phone = "+1 801 555 0142", Phone2 = "+1 801 555 0143", MobilePhone = "+1 801 555 0199" });
            Assert.True(app.WaitFor(() => renamed.IsCompleted));

            Phone.Launcher.RunOnMainThread(() => profile.OpenMangerProfileCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageProfileView"));
            var form = app.Shown;
            app.ViewModel<ManageProfileViewModel>();
            // Tapping the email field shows that it cannot be edited from this form.
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Email).Tap();
            Assert.Equal(Labels.FieldCannotEditMobile, app.AnswerAlert(true).Message);
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Mobile).Type("+1 801 555 0111");
            Save(app, form, Labels.Done);

            // The profile reloads from the server, so it shows both the new mobile number and the
            // name changed behind the form's back.
            Assert.True(app.WaitFor(() => app.Shown is ProfileView && !profile.IsBusy && profile.CustomerData.MobilePhone == "+1 801 555 0111"));
            Assert.Contains("Jon Carter", Texts(app.Shown));
            // The side menu shows the server's record too.
            Assert.Contains("Jon Carter", Texts(app.Menu));
        }

        [Fact]
        public async Task ContactInformationIsNotSavedWithAnEmailAnotherMemberHas()
        {
            await using var app = await RunningApp.StartAsync();
            Phone.Launcher.RunOnMainThread(() => OpenProfileTab(app, "jcarter").OpenMangerProfileCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "ManageProfileView"));
            var model = app.ViewModel<ManageProfileViewModel>();
            // The email is set on the model directly, since the field cannot be edited by tapping.
            model.UserData.Email = "maria.lopez@mail.example";
            model.UserData.MobilePhone = "+1 801 555 0111";
            Save(app, app.Shown, Labels.Done);
            // An email that another member already has is refused.
            Assert.Equal(Labels.EmailAlreadyExists, app.AnswerAlert(true).Message);

            var stored = App.MobileApi.CustomerService.GetCustomers(1001);
            Assert.True(app.WaitFor(() => stored.IsCompleted && !model.IsBusy));
            // The server still has the old mobile number, so nothing was saved, and the form stays
            // open.
            Assert.Equal("+1 801 555 0199", stored.Result.Customers.Single().MobilePhone);
            Assert.Equal("ManageProfileView", app.Shown.GetType().Name);
        }
    }
}

/*
 * Exercises the leads pages through the running app. OpenLeads signs in a chosen user and opens
 * the list from the side menu, and Pick selects a picker item only once its asynchronously loaded
 * source holds a match. The tests cover the list grouped by letter, dial and mail intents from a
 * lead's detail, the empty message, editing and deleting, a new lead with its validation, country
 * and state, and filling a lead from a phone contact.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.ViewModels.Leads;
using Xamarin.Forms;
using CyvaLio.Styles;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The leads list, a lead's detail, the lead form, and a lead from the phone's
    /// contacts.
    /// </summary>
    public class LeadsTests
    {
        /// <summary>
        /// The default user's data has leads; a test passes another user to get an empty list.
        /// </summary>
        static LeadsViewModel OpenLeads(RunningApp app, string user = "jcarter")
        {
            SignInTests.SignInToMainPage(app, user);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Leads2).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadsView"));
            return app.ViewModel<LeadsViewModel>();
        }

        /// <summary>
        /// Picker sources load asynchronously, so Pick waits for a match first; selecting earlier
        /// would make First throw on a missing item.
        /// </summary>
        static void Pick(RunningApp app, FloatCustomLabelPicker picker, System.Func<object, bool> item)
        {
            Assert.True(app.WaitFor(() => picker.ItemsSource?.Cast<object>().Any(item) == true));
            Phone.Launcher.RunOnMainThread(() => picker.SelectedItem = picker.ItemsSource.Cast<object>().First(item));
        }

        [Fact]
        public async Task LeadsListGroupsByLetterAndOpensALeadsDetail()
        {
            await using var app = await RunningApp.StartAsync();
            var leads = OpenLeads(app);
            // Leads are grouped under the first letter of the name, giving three groups.
            Assert.Equal(new[] { "A", "B", "C" }, leads.Leads.Select(g => g.Title));
            Assert.False(leads.MissingLeads);

            // Leads[0][0] is the first lead in group A.
            app.Shown.Find<ListView>().TapItem(leads.Leads[0][0]);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadDetailPage"));
            var detail = app.ViewModel<LeadDetailViewModel>();
            Assert.Equal("Anna Bell", detail.LeadData[0].Subtitle);

            // Selecting the phone row and then the email row starts tel: and mailto: intents, and
            // both are read back from StartedActivities.
            Phone.Launcher.RunOnMainThread(() => detail.ItemSelectedCommand.Execute(detail.LeadData[1]));
            Phone.Launcher.RunOnMainThread(() => detail.ItemSelectedCommand.Execute(detail.LeadData.Single(d => d.Subtitle == Labels.Email)));
            var opened = Android.App.Activity.StartedActivities.Select(a => a.intent.DataString).ToList();
            Assert.Contains("tel:+18015550171", opened);
            Assert.Contains("mailto:anna.bell@mail.example", opened);
        }

        [Fact]
        public async Task MemberWithoutLeadsSeesTheEmptyMessage()
        {
            await using var app = await RunningApp.StartAsync();
            // This user's data has no leads, so MissingLeads is set.
            Assert.True(OpenLeads(app, "mlopez").MissingLeads);
        }

        [Fact]
        public async Task EditedLeadReloadsAndDeletedLeadGoes()
        {
            await using var app = await RunningApp.StartAsync();
            var leads = OpenLeads(app);
            // Leads[1][0] is the only lead in group B.
            app.Shown.Find<ListView>().TapItem(leads.Leads[1][0]);
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadDetailPage"));
            var detail = app.ViewModel<LeadDetailViewModel>();

            Phone.Launcher.RunOnMainThread(() => detail.EditLeadCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "AddLeadView"));
            var form = app.Shown;
            // The first-name entry is found by its current text, and Type replaces that text.
            form.Find<FloatLabelCustomEntry>(e => e.Text == "Brian").Type("Bryan");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Mobile).Type("+1 801 555 0199");
            Phone.Launcher.RunOnMainThread(() => ((AddLeadViewModel)form.BindingContext).CompleteCommand.Execute(null));
            // The detail page reloads after saving, so the test waits until the loaded rows show
            // the edited name.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadDetailPage" && detail.LeadData.Count > 0 && detail.LeadData[0].Subtitle == "Bryan Ortiz"));

            Phone.Launcher.RunOnMainThread(() => detail.DeleteLeadCommand.Execute(null));
            // Two alerts come in order: the confirmation, answered yes, then the notice that the
            // lead was deleted.
            Assert.Equal(Labels.DeleteLeadConfirmation, app.AnswerAlert(true).Message);
            Assert.Equal(Labels.LeadDeleted, app.AnswerAlert(true).Message);
            // Group B held only the deleted lead, so two groups remain.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadsView" && !leads.IsBusy && leads.Leads.Count == 2));
        }

        [Fact]
        public async Task NewLeadIsCheckedAndSavedWithItsCountryAndState()
        {
            await using var app = await RunningApp.StartAsync();
            var leads = OpenLeads(app);
            // The add button opens the contacts picker first, on top of the lead form.
            NavigationPage.GetTitleView(app.Shown).Find<SvgIconButton>(b => b.ClickCommand == leads.AddLeadCommand).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "AddLeadFromContactsView"));
            // Popping the picker leaves the form shown, bound to an AddLeadViewModel.
            Phone.Launcher.RunOnMainThread(() => app.Shown.Navigation.PopAsync());
            var form = app.Shown;
            var model = (AddLeadViewModel)form.BindingContext;

            // Saving an empty form only points at the fields it needs.
            Phone.Launcher.RunOnMainThread(() => model.CompleteCommand.Execute(null));
            Assert.Equal(Labels.ErrorEmptyFields, app.AnswerAlert(true).Message);
            // A required field that was left empty shows its placeholder in the Danger colour.
            Assert.Equal(Colors.Danger, form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.FirstName).PlaceholderColor);

            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.FirstName).Type("Diego");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.LastName).Type("Ramos");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Mobile).Type("+1 801 555 0101");
            form.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.Email).Type("diego.ramos@mail.example");
            Pick(app, form.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.Country), c => c.ToString() == "US");
            // State items are RegionsReply objects that load after the country is chosen, which is
            // why Pick waits for them.
            Pick(app, form.Find<FloatCustomLabelPicker>(p => p.Placeholder == Labels.State), r => ((Solnenia_MobileApiModels.ResponseModels.RegionsReply)r).RegionCode == "UT");
            Phone.Launcher.RunOnMainThread(() => model.CompleteCommand.Execute(null));

            // The new lead's name starts with D, so a D group appears once the list reloads.
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "LeadsView" && leads.Leads.Any(g => g.Title == "D")));
            // The lead is read back through the API to check that the country and state codes were
            // saved.
            var saved = App.MobileApi.LeadsService.GetLead(leads.Leads.Single(g => g.Title == "D")[0].LeadID);
            Assert.True(app.WaitFor(() => saved.IsCompleted));
            Assert.Equal(("US", "UT"), (saved.Result.Country, saved.Result.State));
        }

        [Fact]
        public async Task LeadFromThePhonesContacts()
        {
            await using var app = await RunningApp.StartAsync();
            var leads = OpenLeads(app);
            Phone.Launcher.RunOnMainThread(() => leads.AddLeadCommand.Execute(null));
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "AddLeadFromContactsView"));
            var model = (AddLeadViewModel)app.Shown.BindingContext;
            // The phone's contact list offers four contacts.
            Assert.Equal(4, model.DisplayContacts.Count);

            // Typing "pri" into the search bar narrows the list to one contact.
            app.Shown.Find<CustomSearchBar>().Type("pri");
            var priya = Assert.Single(model.DisplayContacts);
            app.Shown.Find<ListView>().TapItem(priya);

            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == "AddLeadView"));
            // Tapping a contact fills CurrentLead and opens the form with those values.
            Assert.Equal(("Priya", "Shah", "+1 415 555 0185", "priya.shah@mail.example"),
                (model.CurrentLead.FirstName, model.CurrentLead.LastName, model.CurrentLead.MobilePhone, model.CurrentLead.Email));
            Assert.Equal("Priya", app.Shown.Find<FloatLabelCustomEntry>(e => e.Placeholder == Labels.FirstName).Text);
        }
    }
}

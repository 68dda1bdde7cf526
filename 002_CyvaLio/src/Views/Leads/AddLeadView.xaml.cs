/*
 * Builds the page for adding a lead, hands its logic to a view model, and restyles itself whenever
 * ManageDisplayViewModel sends ForceRefresh.
 */
using Solnenia_MobileApiModels.Shared;
using CyvaLio.ViewModels.Leads;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddLeadView : ContentPage
    {
        public AddLeadView(Lead lead = null, bool LoadLeadsFromContacts = true)
        {
            InitializeComponent();
            // The view model receives this page, the optional lead (possibly null) and the
            // contacts flag.
            BindingContext = new AddLeadViewModel(this, lead, LoadLeadsFromContacts);

            // The handler restyles using the lead captured at construction.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType(), lead, false);
            });
        }
    }
}

/*
 * Shows one lead's details: the constructor loads the XAML layout, binds a view model for the
 * given lead, and reapplies page styling whenever ManageDisplayViewModel sends "ForceRefresh".
 */
using System;
using CyvaLio.ViewModels.Leads;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadDetailPage : ContentPage
    {
        public LeadDetailPage(Guid leadGuid)
        {
            InitializeComponent();
            
            // The view model receives this page and the lead's Guid.
            this.BindingContext = new LeadDetailViewModel(this, leadGuid);
            
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                // The lambda captures leadGuid, so restyling uses the same lead this page was
                // opened for.
                App.UpdatePageStyle(this, GetType(), leadGuid);
            });
        }
    }
}

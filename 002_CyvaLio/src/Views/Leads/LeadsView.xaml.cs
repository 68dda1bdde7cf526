/*
 * Builds the leads page, gives it a view model that holds this page, and reapplies theme colours
 * whenever a display-settings refresh message arrives; when the page appears, it also fills in an
 * empty title.
 */
using System;
using CyvaLio.ViewModels.Leads;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Leads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadsView 
    {
        public LeadsView()
        {
            InitializeComponent();
            BindingContext = new LeadsViewModel(this);
            // A null source accepts "ForceRefresh" from any ManageDisplayViewModel instance.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType());
                LabelTitleName.TextColor = Styles.Colors.TextBarTitle;
                LabelTitleName2.TextColor = Styles.Colors.TextBarTitle;
                addButton.OverrideColor = Styles.Colors.IconColor;
            }, null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LeadsViewModel vm = BindingContext as LeadsViewModel;
            if (vm != null)
            {
                // The title is only set while empty, so later appearances keep it.
                if (String.IsNullOrEmpty(vm.Title))
                {
                    string title = string.Empty;
                    try
                    {
                        // Count - 2 is the page below this one; with a three-page stack that is
                        // index 1. On a one-page stack the index is -1, which throws and falls
                        // back to the Back label.
                        title = vm.Navigation.NavigationStack[Navigation.NavigationStack.Count - 2].Title;
                    }
                    catch
                    {
                        title = CyvaLio.Localization.Resources.Labels.Back;
                    }
                    // iOS shows the previous page's title, and other platforms show the leads
                    // label.
                    vm.Title = (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS) ? title : CyvaLio.Localization.Resources.Labels.Leads2;
                }
            }
        }
    }
}

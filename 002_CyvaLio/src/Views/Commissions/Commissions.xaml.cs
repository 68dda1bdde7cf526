using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.ViewModels.Commissions;
using CyvaLio.ViewModels.Settings;


namespace CyvaLio.Views.Commissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommissionsView : ContentPage
    {
        public CommissionsView()
        {
            // Must run before BindingContext is set so the XAML bindings exist to pick up the view
            // model.
            InitializeComponent();

            // Set the datacontext of this page to the view model we've set up
            BindingContext = new CommissionsViewModel(this);

            // registering subscription for force refresh view eventing from welcome page
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                // Reapplies page styling when ManageDisplayViewModel sends "ForceRefresh".
                App.UpdatePageStyle(this, GetType());
            });
        }

        /// <summary>
        /// Overridden method which is called when the back button of the phone is pressed
        /// </summary>
        /// <returns>return true for disabling the back button, return false for enabling back button</returns>
        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as CommissionsViewModel;

            // With no CommissionsViewModel bound there is nothing to collapse, but back is still
            // swallowed.
            if (viewModel == null)
                return true;

            // Minimize the bottom Small info-toast
            viewModel.IsDetailCommissionPresented = false;

            // Returning true on every path means the hardware back button never pops this page; it
            // only collapses the detail banner, even when the banner is already closed.
            return true; // Prevent the default back button functionality since we've "overridden it"
        }
    }
}

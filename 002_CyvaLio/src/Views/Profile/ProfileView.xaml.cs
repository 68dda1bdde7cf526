using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfileView : ContentPage
	{
        /// <summary>
        /// Kept so the Appearing handler can reload the same profile; 0 is the default when no ID
        /// is given.
        /// </summary>
        private int cid;
        private CyvaLio.ViewModels.ProfileViewModel _viewModel;

		public ProfileView(int customerID = 0)
		{
			InitializeComponent();
            cid = customerID;
            // Created here so the XAML bindings have a context before the page first appears.
            this._viewModel = new CyvaLio.ViewModels.ProfileViewModel(this, customerID);
            BindingContext = _viewModel;

            // When display settings send "ForceRefresh", re-apply this page's style with the same
            // customer ID.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType(), customerID);
            });
		}
        /// <summary>
        /// Runs on every appearance, so profile data is fetched again each time the page is shown.
        /// </summary>
        void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            if (BindingContext != null)
            {
                (this.BindingContext as CyvaLio.ViewModels.ProfileViewModel).GetUserData(cid);
            }
        }
    }
}

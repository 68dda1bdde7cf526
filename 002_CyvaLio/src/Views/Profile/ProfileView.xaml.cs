/*
 * Shows one customer's profile: the constructor binds a ProfileViewModel for the given customer
 * ID, each appearance reloads that customer's data, and a "ForceRefresh" message from
 * ManageDisplayViewModel restyles the page until it leaves its parent.
 */
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ProfileViewModel = CyvaLio.ViewModels.ProfileViewModel;

namespace CyvaLio.Views.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfileView : ContentPage
	{
        /// <summary>
        /// Kept so the restyle handler and the Appearing reload use the same customer ID the view
        /// model was built with.
        /// </summary>
        private int cid;
		public ProfileView(int customerID = 0)
		{
			InitializeComponent();
            cid = customerID;
			BindingContext = new ProfileViewModel(this, customerID);

            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType(), cid);
            });
		}

        /// <summary>
        /// Taken off its navigation stack, the page is done and stops answering "ForceRefresh".
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (this.Parent == null)
                MessagingCenter.Unsubscribe<ManageDisplayViewModel>(this, "ForceRefresh");
        }
        void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            // Reloading here refreshes the data each time the page comes back into view.
            if (BindingContext != null)
            {
                (this.BindingContext as ProfileViewModel).GetUserData(cid);
            }
        }
    }
}

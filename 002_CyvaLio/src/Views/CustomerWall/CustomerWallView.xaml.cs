/*
 * Builds the customer wall page, binds it to a view model for the given customer, and restyles the
 * page whenever display settings send "ForceRefresh".
 */
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.Xaml;

using Styles = CyvaLio.Styles;

namespace CyvaLio.Views.CustomerWall
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomerWallView : ContentPage
	{
		public CustomerWallView( int customerId = 0 )
		{
			// Initialize 
			InitializeComponent();
            // The view model gets this page as well as the id, which is 0 when the caller passes
            // none.
            BindingContext = new ViewModels.CustomerWallViewModel( this, customerId );

			// Subscribe to Messages
            MessagingCenter.Subscribe<ViewModels.Settings.ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType(), null);
            });

        }
	}
}

/*
 * Shows a Xamarin.Forms page bound to an UpcomingPromotionsViewModel that receives the page
 * itself, and restyles the page whenever a ManageDisplayViewModel sends "ForceRefresh".
 */
using CyvaLio.ViewModels.Settings;
using CyvaLio.ViewModels.UpcomingPromotions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.UpcommingPromotions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpcomingPromotionsView : ContentPage
	{
		public UpcomingPromotionsView ()
		{
			InitializeComponent ();
            BindingContext = new UpcomingPromotionsViewModel(this);

           
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                // The runtime type is passed, so a subclass of this page is restyled by its own
                // type.
                App.UpdatePageStyle(this, this.GetType());
            });
        }
	}
}

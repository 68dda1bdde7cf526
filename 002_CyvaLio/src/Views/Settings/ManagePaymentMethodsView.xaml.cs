/*
 * Code-behind for the payment-methods settings page: it builds the compiled XAML layout, then
 * binds it to a view model that receives this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Localization.Resources;

namespace CyvaLio.Views.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManagePaymentMethodsView : ContentPage
	{
		public ManagePaymentMethodsView()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so the XAML elements already exist when the binding
			// context reaches them.
			this.BindingContext = new ManagePaymentMethodsViewModel(this);
		}
	}
}

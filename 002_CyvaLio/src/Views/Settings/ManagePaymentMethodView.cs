/*
 * Shows a compiled-XAML page for one credit card account, with a view model that receives both
 * this page and that account as its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvaLio.Controls;
using CyvaLio.Extensions;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Settings;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Converters;

namespace CyvaLio.Views.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManagePaymentMethodView : ContentPage
	{
		public ManagePaymentMethodView(CreditCardAccountReply credit)
		{
			InitializeComponent();

			BindingContext = new ManagePaymentMethodViewModel(this, credit);
        }
    }
}

/*
 * Builds the push-notification settings page from its compiled XAML and makes a new view model,
 * given this page, its binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup;

using CyvaLio.Controls;
using CyvaLio.Extensions;

using resources = CyvaLio.Localization.Resources;
using styles = CyvaLio.Styles;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Services;

namespace CyvaLio.Views.Settings.PushNotifications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PushNotificationsView : ContentPage
	{
		public PushNotificationsView()
		{
			InitializeComponent();

			// Every XAML binding on this page resolves against this view model once it is
			// assigned.
			BindingContext = new PushNotificationsViewModel(this);
		}
	}
}

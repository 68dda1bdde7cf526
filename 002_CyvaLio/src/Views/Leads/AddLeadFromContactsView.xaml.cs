/*
 * Builds the page from its XAML, then restyles itself through App.UpdatePageStyle each time
 * ManageDisplayViewModel sends a "ForceRefresh" message.
 */
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.ViewModels.Settings;

namespace CyvaLio.Views.Leads
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddLeadFromContactsView : ContentPage
	{
		public AddLeadFromContactsView()
		{
			InitializeComponent();
			// Subscribing after InitializeComponent means any refresh message finds the page's
			// XAML content already built.
			MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
			{
				App.UpdatePageStyle(this, this.GetType());
			});
		}
	}
}

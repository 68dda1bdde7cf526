using CyvaLio.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.ViewModels;

namespace CyvaLio.Views.Profile
{
    /// <summary>
    /// Profile view.
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfileView : ContentPage
	{
        private ProfileViewModel _viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CyvaLio.Views.Profile.ProfileView"/> class.
        /// </summary>
		public ProfileView ()
		{
			InitializeComponent ();

            // Created here so the XAML bindings have a context before the page first appears.
            this._viewModel = new ProfileViewModel(null);
            BindingContext = _viewModel;
		}

        private new async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Runs on every Appearing, so data reloads each time the page is shown; async void
            // lets the handler return at once while IsBusy swaps the scroll view for the loading
            // view.
            await this._viewModel.InitDataAsync();
        }
    }
}

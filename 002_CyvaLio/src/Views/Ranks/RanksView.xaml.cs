using CyvaLio.Extensions;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels.Ranks;
using CyvaLio.Views.Ranks.Cell;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Ranks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RanksView : ContentPage
    {
        /// <summary>
        /// Both arguments are optional; the title falls back to the signed-in identity's name when
        /// userName is null or empty, and customerID is passed on as given.
        /// </summary>
        public RanksView(int customerID = 0, string userName = "")
        {
            if (string.IsNullOrEmpty(userName))
            {
                userName = $"{App.Identity.FirstName} {App.Identity.LastName}";
            }

            this.Title = string.Format(Labels.RanksFor, userName);

            this.InitializeComponent();

            this.BindingContext = new RanksViewModel(this, customerID);

            // On "ForceRefresh" the page is rebuilt with the same customerID and userName.
            MessagingCenter.Subscribe<ViewModels.Settings.ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, this.GetType(), customerID, userName);
            });
        }

        /// <summary>
        /// Taken off its navigation stack, the page is done and stops answering "ForceRefresh".
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (this.Parent == null)
                MessagingCenter.Unsubscribe<ViewModels.Settings.ManageDisplayViewModel>(this, "ForceRefresh");
        }

        /// <summary>
        /// With the qualifications detail open, the hardware back press only closes it; with it
        /// closed, back leaves the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!(this.BindingContext is RanksViewModel viewModel))
                return true;
            if (!viewModel.IsQualificationsEnabled)
                return base.OnBackButtonPressed();

            viewModel.IsQualificationsEnabled = false;

            return true;
        }
    }
}

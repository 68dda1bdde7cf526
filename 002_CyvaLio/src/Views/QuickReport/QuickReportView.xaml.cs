/*
 * Shows the quick report page with a QuickReportViewModel built from the page and an optional
 * report id, and restyles the page on a "ForceRefresh" message from ManageDisplayViewModel; back
 * presses only turn report detail off.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.ViewModels;
using CyvaLio.Localization.Resources;
using CyvaLio.Controls;
using FFImageLoading.Forms;

namespace CyvaLio.Views.QuickReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickReportView : ContentPage
    {
        public QuickReportView(string reportId = null)
        {
            InitializeComponent();
            BindingContext = new ViewModels.QuickReportViewModel(this, reportId);
            MessagingCenter.Subscribe<ViewModels.Settings.ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType());
            });
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as ViewModels.QuickReportViewModel;

            if (viewModel == null)
                return true;

            viewModel.IsReportDetailEnabled = false;
            // Returning true on both paths marks the press as handled, so the default back
            // navigation never runs.
            return true;
        }
    }
}

/*
 * Page whose view model receives the page itself, and which reapplies its style whenever a
 * ManageDisplayViewModel sends "ForceRefresh".
 */
using CyvaLio.Extensions;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels.SocialShare;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Share
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShareView : ContentPage
    {
        public ShareView()
        {
            InitializeComponent();
            this.BindingContext = new ShareViewModel(this);

            // The handler is registered with this page as subscriber, so it runs only for messages
            // sent by a ManageDisplayViewModel.
            MessagingCenter.Subscribe<ViewModels.Settings.ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType(), null);
            });
        }
    }
}

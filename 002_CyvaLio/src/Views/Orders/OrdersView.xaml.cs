/*
 * Code-behind for the orders page that binds a view model built with the page itself and reapplies
 * page styling whenever a display refresh message arrives.
 */
using System;
using CyvaLio.ViewModels.Orders;
using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersView : ContentPage
    {
        public OrdersView()
        {
            InitializeComponent();
            this.BindingContext = new  OrdersViewModel(this);
            // Only messages sent by a ManageDisplayViewModel under the exact "ForceRefresh" key
            // reach this handler.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(
            this, "ForceRefresh",
            (sender) => {
                App.UpdatePageStyle(this, this.GetType());
            });
        }
    }
}

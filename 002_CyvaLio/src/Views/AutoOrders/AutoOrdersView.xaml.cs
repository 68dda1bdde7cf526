/*
 * Builds the page from its compiled XAML, binds an AutoOrdersViewModel that is handed the page
 * itself, and reapplies the page style whenever ManageDisplayViewModel sends a ForceRefresh
 * message.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvaLio.ViewModels.AutoOrders;
using CyvaLio.Extensions;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views.AutoOrders.Cells;

namespace CyvaLio.Views.AutoOrders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoOrdersView : ContentPage
    {
        public AutoOrdersView()
        {
            InitializeComponent();
            this.BindingContext = new AutoOrdersViewModel(this);

            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>

           {

               // The style is applied for the page's runtime type, so a subclass of this page is
               // styled as itself.
               App.UpdatePageStyle(this, this.GetType(), null);
           });

        }
    }
}

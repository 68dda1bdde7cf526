/*
 * Opens Orders and Auto Orders from the side menu and checks the view models, the list rows and
 * the detail header against the backend's data. Open taps a menu entry and waits until the shown
 * page's type name matches, so the view model read next belongs to the new page. Rows are checked
 * by inflating the list's ItemTemplate and binding an item by hand, not by finding cells the list
 * realized. Commands and cell events run through Phone.Launcher.RunOnMainThread because they
 * change state bound to the UI. A second member supplies an order with a line that has no item
 * code and no card number.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels.AutoOrders;
using CyvaLio.ViewModels.Orders;
using CyvaLio.Views.AutoOrders.Cells;
using CyvaLio.Views.Orders.Cells;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// Orders and auto orders, from the side menu.
    /// </summary>
    public class OrdersTests
    {
        static void Open(RunningApp app, string entry, string page)
        {
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == entry).Tap();
            Assert.True(app.WaitFor(() => app.Shown.GetType().Name == page));
        }

        [Fact]
        public async Task OrdersListLoadsMoreSearchesAndShowsAnOrder()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Open(app, Labels.Orders, "OrdersView");
            var orders = app.ViewModel<OrdersViewModel>();
            // The first page holds ten orders; an eleventh arrives only through the paging step
            // below.
            Assert.Equal(10, orders.Orders.Count);
            Assert.Equal(50012, orders.Orders[0].OrderID);

            // The list's row: number, status and the first two items.
            var list = app.Shown.Find<LazyListView>();
            // Creating the template's content and setting its BindingContext renders one row, with
            // no need for the list to lay out its cells.
            var row = (OrderCell)list.ItemTemplate.CreateContent();
            row.BindingContext = orders.Orders[0];
            Assert.Equal(new[] { "2x Vital Tea, 30 sachets", "1x Slim Bar, box of 12" }, row.StackDetails.Children.OfType<Label>().Select(l => l.Text));
            Assert.Equal("SHIPPED", row.Status.Text);

            // Reaching the last row loads the next page.
            Phone.Launcher.RunOnMainThread(() => list.SendCellAppearing(new TextCell { BindingContext = orders.Orders.Last() }));
            // The wait needs both the new count and IsBusy cleared, so the load has finished and
            // not merely started.
            Assert.True(app.WaitFor(() => orders.Orders.Count == 11 && !orders.IsBusy));

            // Searching filters the loaded list in place down to the single matching order.
            Phone.Launcher.RunOnMainThread(() => orders.SearchCommand.Execute("49877"));
            var found = Assert.Single(orders.Orders);
            // Clearing the search text restores all eleven loaded orders, not only the first page.
            Phone.Launcher.RunOnMainThread(() => orders.SearchTextChangedCommand.Execute(""));
            Assert.Equal(11, orders.Orders.Count);

            // Tapping the found order opens it in the header; its second detail line is a child of
            // item 20 and the last line of that group.
            list.TapItem(found);
            Assert.True(orders.IsHeaderEnabled);
            Assert.Equal(new[] { "Starter Pack", "Vital Tea, 30 sachets" }, orders.OrderSelected.DetailsList.Select(d => d.ItemDescription));
            Assert.True(orders.OrderSelected.DetailsList[1].IsLast && orders.OrderSelected.DetailsList[1].ParentItemID == 20);
            Assert.Equal(string.Format(Labels.CardLastDigits, "1111"), orders.OrderSelected.PaymentData);
            Assert.Equal("Salt Lake City, UT 84101", orders.OrderSelected.ShippingAddressPart2);
            Assert.Equal(103.10m, orders.OrderSelected.Total);
            // The icon button in the title banner closes the header again.
            app.Shown.Find<TitleBannerComponent>().Find<SvgIconButton>().Tap();
            Assert.False(orders.IsHeaderEnabled);
        }

        [Fact]
        public async Task OrdersSortByTotal()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Open(app, Labels.Orders, "OrdersView");
            var orders = app.ViewModel<OrdersViewModel>();

            Phone.Launcher.RunOnMainThread(() => orders.FilterCommand.Execute(null));
            // ChooseInSheet taps the button that the function returns; the "↑" suffix selects the
            // ascending sort by total.
            app.ChooseInSheet(sheet => sheet.Buttons.First(b => b == $"{Labels.OrderTotal} \u2191"));
            // Comparing the IDs with an ascending OrderBy of the same list checks the sort without
            // hard-coding the order; 41.55 is the smallest total.
            Assert.Equal(orders.Orders.OrderBy(o => o.Total).Select(o => o.OrderID), orders.Orders.Select(o => o.OrderID));
            Assert.Equal(41.55m, orders.Orders[0].Total);
        }

        [Fact]
        public async Task AutoOrdersShowTheirScheduleAndPaymentMethod()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            Open(app, Labels.AutoOrders, "AutoOrdersView");
            var autoOrders = app.ViewModel<AutoOrdersViewModel>();
            Assert.Equal(new[] { 7001, 7002 }, autoOrders.AutoOrders.Select(a => a.AutoOrderID));

            var list = app.Shown.Find<LazyListView>();
            // The same inflate-and-bind approach, here for the second auto order, which is
            // inactive and has two detail lines.
            var row = (AutoOrderCell)list.ItemTemplate.CreateContent();
            row.BindingContext = autoOrders.AutoOrders[1];
            Assert.Equal(2, row.StackDetails.Children.Count);
            Assert.Equal("INACTIVE", row.Status.Text);

            list.TapItem(autoOrders.AutoOrders[0]);
            // Selecting an auto order loads its details asynchronously, so the test waits for the
            // header before reading them.
            Assert.True(app.WaitFor(() => autoOrders.IsHeaderEnabled));
            Assert.Equal(3, autoOrders.AutoOrderSelected.FrequencyTypeID);
            // The card number is shown masked, with only its last four digits left.
            Assert.Equal("************1111", autoOrders.AutoOrderSelected.PaymentData);
            // The estimated total fills the localized format with the formatted amount and 2.
            Assert.Equal(string.Format(Labels.EstimatedTotalFormat, "$59.00", 2), autoOrders.AutoOrderSelected.EstTotal);

            Phone.Launcher.RunOnMainThread(() => autoOrders.SearchCommand.Execute("7002"));
            Assert.Equal(7002, Assert.Single(autoOrders.AutoOrders).AutoOrderID);

            // Its gift line has no item code.
            list.TapItem(autoOrders.AutoOrders[0]);
            // Waits for the selected ID to change, because the earlier selection stays in place
            // until the new load ends.
            Assert.True(app.WaitFor(() => autoOrders.AutoOrderSelected.AutoOrderID == 7002));
            Assert.Null(autoOrders.AutoOrderSelected.DetailsList[2].ItemCode);
        }

        [Fact]
        public async Task OrderWithALineWithoutItemCodeAndNoCardNumberShows()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app, "tnkosi");
            Open(app, Labels.Orders, "OrdersView");
            // Single throws if this member's loaded orders do not contain 49990 exactly once.
            var order = app.ViewModel<OrdersViewModel>().Orders.Single(o => o.OrderID == 49990);
            Assert.Equal(new[] { "VT-1001", null }, order.DetailsList.Select(d => d.ItemCode));
            // With no card number, the payment line falls back to the NoPaymentsFound text.
            Assert.Equal(Labels.NoPaymentsFound, order.PaymentData);
        }
    }
}

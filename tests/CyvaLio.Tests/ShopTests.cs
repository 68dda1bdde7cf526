using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.ViewModels.Shop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The store, signed in, in the Shop tab's web view.
    /// </summary>
    public class ShopTests
    {
        [Fact]
        public async Task ShopOpensSignedInWithItsCartAndMenuLink()
        {
            await using var app = await RunningApp.StartAsync();
            SignInTests.SignInToMainPage(app);
            app.Menu.Find<IconLabelNav>(n => n.Item.Name == Labels.Shop).Tap();
            Assert.True(app.WaitFor(() => app.Shown is ExternalWebView));
            var model = (ShopWebViewModel)app.Shown.BindingContext;
            var web = app.Shown.Find<CustomWebView>();
            // Returns the Android web view behind the Forms control, or null until a renderer
            // exists.
            Android.Webkit.WebView Native() => ((WebViewRenderer)FormsAppCompatActivity.GetRenderer(web))?.Control;
            // The store opens under the member's own store path with an sso query parameter
            // already attached.
            Assert.True(app.WaitFor(() => Native()?.Url?.StartsWith("https://shop.example/jcarter/store?sso=") == true));

            ((StackLayout)model.NavigationContent).Children.OfType<SvgIconButton>().Single().Tap();
            Assert.True(app.WaitFor(() => Native().Url == "https://shop.example/jcarter/store/cart"));

            // The menu link opens the side menu and does not navigate, so the cart stays loaded.
            Phone.Launcher.RunOnMainThread(() => Native().ClickLink("app://menu_sandwich"));
            Assert.True(App.MasterDetailPage.IsPresented);
            Assert.Equal("https://shop.example/jcarter/store/cart", Native().Url);
            // An ordinary store link is not intercepted and loads in the web view.
            Phone.Launcher.RunOnMainThread(() => Native().ClickLink("https://shop.example/jcarter/store/product/VIT-100"));
            Assert.Equal("https://shop.example/jcarter/store/product/VIT-100", Native().Url);
        }
    }
}

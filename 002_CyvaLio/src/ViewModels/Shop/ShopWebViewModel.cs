/*
 * Shows the online store in a web view with navigation controls and a cart button. The constructor
 * requests a silent-login store URL from the API and sets it as the web content. Requests to open
 * a category by ID or name, or an item by code, rewrite the web view's source relative to the
 * store base URL. While the web view is still null, the request is kept in a field and replayed in
 * OnAppearing. A Navigating handler, attached on appearing and removed on disappearing, turns an
 * in-page menu link into opening the app's side menu.
 */
using System;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.SolneniaNetworking;
using CyvaLio.Settings;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Shop
{
    public class ShopWebViewModel : WebViewModelBase
    {
        public ShopWebViewModel(Page context) : 
            base(context, 
                Labels.Shop, 
                hasNavigationControls: true)
        {
            // The task is not awaited, so construction continues and WebContent is set when the
            // request completes. Failures go to SetDataError.
            GetShoppingCartURL();

            var shoppingCartItem = new SvgIconButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.Shop,
                ClickCommand = new Command(() => NavigateToShoppingCart()),
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor
            };
            (NavigationContent as StackLayout).Children.Add(shoppingCartItem);
        }

        void NavigateToShoppingCart()
        {
            // The cart path goes after the store base, so a current URL ending in /store/products
            // becomes one ending in /store/cart.
            wb.Source = $"{GetShopBaseUrl(wb)}/cart";
            OnPropertyChanged(nameof(WebContent));
        }

        async Task GetShoppingCartURL()
        {
            try
            {
                WebContent = await App.MobileApi.LoginService.GetSilentLoginUrl(Solnenia_MobileApiModels.Shared.SilentLoginAction.Store);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        protected override void OnAppearing(WebView reference)
        {
            base.OnAppearing(reference);
            // Only one stored request is replayed per appearance, checked in the order category
            // ID, category name, item code. Each replayed value is reset, and any others stay
            // stored.
            if (_categoryID > 0)
            {
                OpenCategory(_categoryID);
                _categoryID = 0;
            }
            else if (!String.IsNullOrEmpty(_category))
            {
                OpenCategory(_category);
                _category = null;
            }
            else if (!String.IsNullOrEmpty(_itemCode))
            {
                OpenItem(_itemCode);
                _itemCode = null;
            }

            // The handler is added on every appearance and removed in OnDisappearing, which keeps
            // it from being attached more than once at a time.
            reference.Navigating += WebView_Navigating;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            wb.Navigating -= WebView_Navigating;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // This exact URL is a signal from the page. It opens the master-detail menu and
            // cancels the navigation, so the web view stays on its current page.
            if (e.Url == "app://menu_sandwich")
            {
                App.MasterDetailPage.IsPresented = true;

                e.Cancel = true;
            }
        }

        private int _categoryID;
        public void OpenCategory(int categoryID)
        {
            // Zero and negative IDs are ignored.
            if (categoryID > 0)
            {
                if (wb != null)
                {
                    var storeUrl = GetShopBaseUrl(wb);

                    // Category ID 12, for example, loads the store base followed by
                    // /products?categoryid=12.
                    wb.Source = $"{storeUrl}/products?categoryid={categoryID}";
                }
                else
                {
                    _categoryID = categoryID;
                }
            }
        }

        private string _category;
        public void OpenCategory(string category)
        {
            if (!String.IsNullOrEmpty(category))
            {
                if (wb != null)
                {
                    var storeUrl = GetShopBaseUrl(wb);

                    // The category text is added as a path segment exactly as given, with no
                    // escaping.
                    wb.Source = $"{storeUrl}/{category}";
                }
                else
                {
                    _category = category;
                }
            }
        }

        private string _itemCode;
        public void OpenItem(string itemCode)
        {
            if (!String.IsNullOrEmpty(itemCode))
            {
                if (wb != null)
                {
                    var storeUrl = GetShopBaseUrl(wb);

                    wb.Source = $"{storeUrl}/product/{itemCode}";
                }
                else
                {
                    _itemCode = itemCode;
                }
            }
        }

        /// <summary>
        /// Cuts the current URL just after the first occurrence of store. A URL ending in
        /// /store/product/A1 gives one ending in /store, and a URL without store is returned whole,
        /// query included. The method assumes the source is a UrlWebViewSource; otherwise the cast
        /// gives null and reading Url throws.
        /// </summary>
        private string GetShopBaseUrl(WebView webView)
        {
            var currentUrl = (webView.Source as UrlWebViewSource).Url;

            var storeIndex = currentUrl.IndexOf("store");

            string result;

            if (storeIndex >= 0)
            {
                result = String.Format("{0}{1}", currentUrl.Substring(0, storeIndex), "store");
            }
            else
            {
                result = currentUrl;
            }

            return result;
        }
    }
}

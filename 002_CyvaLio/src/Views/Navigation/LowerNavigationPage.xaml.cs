/*
 * Hosts the app's bottom tabs, each a NavigationPage stack, and routes navigation requests to
 * them. A page whose type matches a tab's root switches to that tab and pops it back to its root
 * instead of stacking a copy; any other page is pushed onto the current tab's stack. A
 * "ForceRefresh" message from ManageDisplayViewModel recolors the tab bar and every stack's bar
 * with an animation. The Android toolbar settings are applied both before the XAML loads and after
 * each recolor.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Effects.Animations;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Settings;
using CyvaLio.ViewModels.Shop;
using CyvaLio.Views.Dashboard;
using CyvaLio.Views.Enroll;
using CyvaLio.Views.Profile;
using CyvaLio.Views.Share;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static CyvaLio.Constants.Constants;

namespace CyvaLio.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LowerNavigationPage : BaseTabbedPage
    {
        /// <summary>
        /// Duration in milliseconds for both color animations in the refresh handler: 500 on iOS,
        /// 100 on every other platform.
        /// </summary>
        uint animationTime = Device.RuntimePlatform == "iOS" ? 500u : 100u;
        public LowerNavigationPage()
        {
            ChangeAndroidBottomToolbar(); //Must be before to InitializeComponent

            BarBackgroundColor = Colors.NavigationBarAndTabbedPageColor;

            InitializeComponent();

            BindingContext = new LowerNavigationViewModel(this);

            // Each animation starts from the sender's BG color and ends at the current theme
            // color.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                SelectedTabColor = Colors.NavigationBottomSelectedIconsColor;
                UnselectedTabColor = Colors.NavigationBottomIconsColor;

                this.ColorTo(sender.BG, Colors.NavigationBarAndTabbedPageColor, c => BarBackgroundColor = c, animationTime);
                
                // The foreach casts every child to NavigationPage, so a tab of any other type
                // would throw InvalidCastException here.
                foreach (NavigationPage stack in Pages)
                {
                    stack.ColorTo(sender.BG, Colors.NavigationBarAndTabbedPageColor, c => stack.BarBackgroundColor = c, animationTime);
                    stack.BarTextColor = Colors.ForegroundAccent;
                }
                ChangeAndroidBottomToolbar();
            });
        }

        public async Task NavigationPushAsync(Page newPage)
        {
            // If any tab entry is null, the whole request is dropped without navigating.
            foreach (NavigationPage nav in Pages)
            {
                if (nav == null)
                    return;
            }

            // Types are compared exactly, so a subclass of one of these views falls through to a
            // plain push.
            if (newPage.GetType() == typeof(DashboardView))
            {
                // Finds the tab by the type of its bottom stack page; FirstOrDefault gives null
                // when no tab has that root, and the await would then fail.
                var dash = Pages.Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(DashboardView)).FirstOrDefault();
                await dash.PopToRootAsync();
                CurrentPage = dash;
                return;
            }
            else if (newPage.GetType() == typeof(ExternalWebView))
            {
                var externalWeb = Pages
                    .Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(ExternalWebView));

                // Several tabs can share the ExternalWebView root, so the title picks one. If none
                // matches, control falls through and the page is pushed onto the current stack.
                foreach (var web in externalWeb)
                {
                    if (web.Title == newPage.Title)
                    {
                        await web.PopToRootAsync();
                        CurrentPage = web;
                        return;
                    }
                }
            }
            else if (newPage.GetType() == typeof(EnrollView))
            {
                var enroll = Pages.Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(EnrollView)).FirstOrDefault();
                await enroll.PopToRootAsync();
                CurrentPage = enroll;
                return;
            }
            else if (newPage.GetType() == typeof(ShareView))
            {
                var share = Pages.Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(ShareView)).FirstOrDefault();
                await share.PopToRootAsync();
                CurrentPage = share;
                return;
            }
            else if (newPage.GetType() == typeof(ProfileView))
            {
                var profile = Pages.Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(ProfileView)).FirstOrDefault();
                await profile.PopToRootAsync();
                CurrentPage = profile;
                return;
            }

            // Reached only by types with no matching tab, or by a web view whose title matched no
            // tab.
            await (CurrentPage as NavigationPage).PushAsync(newPage);
        }

        /// <summary>
        /// Defaults mean "not given". The three filters run in order and can all apply. For
        /// example, (0, "", "X") only calls OpenItem("X"). If no web tab is titled Labels.Shop,
        /// nothing happens.
        /// </summary>
        public async Task NavigateToShopAsync(int categoryID = 0, string category = "", string itemCode = "")
        {
            var externalWeb = Pages
                .Where(stack => stack.RootPage.Navigation.NavigationStack.First().GetType() == typeof(ExternalWebView));

            foreach (var web in externalWeb)
            {
                if (web.Title == Labels.Shop)
                {
                    await web.PopToRootAsync();

                    if (categoryID > 0)
                        (web.RootPage.BindingContext as ShopWebViewModel).OpenCategory(categoryID);

                    if (!string.IsNullOrEmpty(category))
                        (web.RootPage.BindingContext as ShopWebViewModel).OpenCategory(category);

                    if (!string.IsNullOrEmpty(itemCode))
                        (web.RootPage.BindingContext as ShopWebViewModel).OpenItem(itemCode);

                    CurrentPage = web;
                    return;
                }
            }
        }

        /// <summary>
        /// Takes effect only on Android: tabs at the bottom, up to five off-screen pages kept
        /// loaded, legacy tab coloring, and elevation 200.
        /// </summary>
        protected void ChangeAndroidBottomToolbar() {
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom)
                .SetOffscreenPageLimit(5)
                .SetIsLegacyColorModeEnabled(true)
                .SetElevation(200);
        }
    }
}

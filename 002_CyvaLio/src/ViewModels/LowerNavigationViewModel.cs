/*
 * Builds the tab pages for the lower navigation, each a NavigationPage with an icon, title and bar
 * color. The shop and enrolment tabs are added only for some countries, so there are five tabs or
 * three, and every page then gets the same bar text color.
 */
using System.Collections.ObjectModel;


using Xamarin.Forms;

using CyvaLio.Localization.Resources;

namespace CyvaLio.ViewModels
{
	class LowerNavigationViewModel : ViewModelBase
	{
		ObservableCollection<NavigationPage> _pages;

		public ObservableCollection<NavigationPage> Pages
		{
			get { return _pages; }
			set
			{
				_pages = value;
				OnPropertyChanged(nameof(Pages));
			}
		}


		public LowerNavigationViewModel(Page context) : base(context)
		{
			// The shop view is created first because its view model needs the NavigationPage that
			// wraps it, so BindingContext can only be set once that page exists.
			Controls.ExternalWebView webShopView = new Controls.ExternalWebView(false);

			var shopPage = new NavigationPage(webShopView)
			{
				IconImageSource = "shop_png.png",
				Title = Labels.Shop,
				BarBackgroundColor = Styles.Colors.NavigationBarAndTabbedPageColor
			};

			webShopView.BindingContext = new Shop.ShopWebViewModel(shopPage);

			Pages = new ObservableCollection<NavigationPage>();

			// Tab order is Dashboard, then Shop and Enroll when allowed, then Share and Profile.
			Pages.Add(new NavigationPage(new Views.Dashboard.DashboardView())
			{
				IconImageSource = "dash_png.png",
				Title = Labels.Dashboard,
				BarBackgroundColor = Styles.Colors.NavigationBarAndTabbedPageColor
			});

			// Users whose country is LS, SZ or MZ get neither the shop nor the enrolment tab.
			if (App.Identity.Country != "LS" && App.Identity.Country != "SZ" && App.Identity.Country != "MZ")
			{
				Pages.Add(shopPage);
				Pages.Add(new NavigationPage(new Views.Enroll.EnrollView(null))
				{
					IconImageSource = "enroll_png.png",
					Title = Styles.RegionLabels.Enroll,
					BarBackgroundColor = Styles.Colors.NavigationBarAndTabbedPageColor
				});
			}

			Pages.Add(new NavigationPage(new Views.Share.ShareView())
			{
				IconImageSource = "share_png.png",
				Title = Labels.Share,
				BarBackgroundColor = Styles.Colors.NavigationBarAndTabbedPageColor
			});

			Pages.Add(new NavigationPage(new Views.Profile.ProfileView())
			{
				IconImageSource = "me_png.png",
				Title = Labels.Profile,
				BarBackgroundColor = Styles.Colors.NavigationBarAndTabbedPageColor
			});

			// Applied after the list is complete so that every tab added above, conditional ones
			// included, gets the text color.
			foreach (NavigationPage navigationPage in Pages)
			{
				if (navigationPage != null)
				{
					navigationPage.BarTextColor = CyvaLio.Styles.Colors.ForegroundAccent;
				}
			}
		}
	}
}

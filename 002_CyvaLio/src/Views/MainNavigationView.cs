/*
 * Builds the side menu page: a header with the user's avatar, name, rank and ID sits above a list
 * of navigation entries grouped under section dividers. The constructor creates the avatar and
 * name views once. It also subscribes to settings and profile messages that update those two views
 * in place. OnAppearing fetches the customer record and then rebuilds the whole layout on every
 * appearance, reusing the two views. Which entries appear depends on the identity's customer type
 * and country, and each entry holds a factory delegate that returns a new page instance when
 * invoked.
 */
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.Settings.Lookups;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using CyvaLio.ViewModels;
using CyvaLio.ViewModels.Shop;
using CyvaLio.Views.AutoOrders;
using CyvaLio.Views.Dashboard;
using CyvaLio.Views.Enroll;
using CyvaLio.Views.Orders;
using CyvaLio.Views.Profile;
using CyvaLio.Views.QuickReport;
using CyvaLio.Views.Ranks;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;

namespace CyvaLio.Views
{
    class MainNavigationView : ContentPage
    {
        /// <summary>
        /// Kept as a field so the InfoUpdated handler can change the name shown in whichever layout
        /// OnAppearing last built.
        /// </summary>
        readonly LabelLightPrimary nameLabel;
        /// <summary>
        /// Kept as a field for the same reason: both the AvatarUpdated handler and each OnAppearing
        /// pass set its Source.
        /// </summary>
        readonly CachedImage avatar;

        public MainNavigationView()
        {
            // Holds the name from App.Identity at construction time; later changes reach it only
            // through the InfoUpdated message.
            nameLabel = new LabelLightPrimary
            {
                Text = App.Identity.FirstName + " " + App.Identity.LastName,
                FontSize = Fonts.LargeSize,
                TextColor = Colors.TextDarkPrimary,
            };

            // Square, 20% of the display width but at most 70. For example, a 300-wide display
            // gives 60, while a 400-wide one gives 80, which is capped to 70. The transformation
            // crops the image to a circle with a border.
            avatar = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Math.Min(Layouts.DisplayXSizePX * 0.2, 70),
                HeightRequest = Math.Min(Layouts.DisplayXSizePX * 0.2, 70),
                Aspect = Aspect.AspectFill,
                Transformations = new List<FFImageLoading.Work.ITransformation>()
                { new CircleTransformation(Layouts.AvatarBorderStroke, Colors.BorderHexColorImages) }
            };

            // Set ContentPage properties...
            Title = "Menu";
            IconImageSource = "menu_icon.png";
            AutomationId = "Icon";
            BackgroundColor = Colors.SecondaryNavigationColor;

            // Both subscriptions are keyed to this page and registered once, in the constructor,
            // so they outlive every layout rebuild.
            MessagingCenter.Subscribe<SettingsViewModel>(this, "AvatarUpdated", (SettingsViewModel sender) =>
            {
                // Reloads the large avatar, past the image cache, when settings report a new photo.
                avatar.Source = GlobalUtilities.GetCustomerAvatarUrl(App.Identity.CustomerID, GlobalUtilities.AvatarType.Large, true);
            });

            MessagingCenter.Subscribe<ViewModels.Settings.ManageProfileViewModel>(this, "InfoUpdated", (ViewModels.Settings.ManageProfileViewModel sender) =>
            {
                // The label takes the name the identity now has; toggling RefreshText from false to
                // true forces it to re-read its text. It is reset to false afterwards, even when the
                // toggle throws, so the next update can toggle again.
                try
                {
                    nameLabel.Text = App.Identity.FirstName + " " + App.Identity.LastName;
                    nameLabel.RefreshText = false;
                    nameLabel.RefreshText = true;
                }
                catch (Exception) { }
                nameLabel.RefreshText = false;
            });

            // Keeps the menu content within the iOS safe area insets.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Runs on each appearance and replaces Content wholesale, so the entries reflect the
        /// identity's current type and country. Content is assigned only at the end, after the
        /// customer request returns, so until then the page keeps whatever Content it had before.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Build layout...
            var avatarStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = Layouts.Margin,
                Spacing = Layouts.Margin,
                Margin = 0,
                BackgroundColor = Colors.HeaderMenuColor
            };

            // Called without the third argument that the AvatarUpdated handler passes.
            avatar.Source = GlobalUtilities.GetCustomerAvatarUrl(App.Identity.CustomerID, GlobalUtilities.AvatarType.Large);
            // The same avatar instance is placed into each newly built header.
            avatarStack.Children.Add(avatar);

            // Looks up the signed-in customer to fill in the rank and ID lines.
            var getCustomerResponse = await App.MobileApi.CustomerService.GetCustomers(App.Identity.CustomerID);
            // Null when the response, its list or the list's first item is missing; the labels
            // below then fall back.
            var customer = getCustomerResponse?.Customers?.FirstOrDefault();

            // Rank text comes from Ranks.GetDescription, with 0 passed for a missing rank or
            // customer type. The ID line shows "ID #" followed by Field1, or by Labels.Unknown
            // when there is no customer or Field1 is null.
            avatarStack.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = 0,
                Margin = 0,
                Children =
                {
                    nameLabel,
                    new LabelDarkSecondary(CyvaLio.Settings.Lookups.Ranks.GetDescription(customer?.RankId ?? 0, customer?.CustomerType ?? 0)),
                    new LabelDarkSecondary($"ID #{customer?.Field1 ?? Labels.Unknown}")
                }
            });

            // Tapping anywhere in the header opens the profile page, built with argument 0.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // Handle the tap
                App.NavigatePage(new NavigationListItem("Profile", Icons.CustomerWall, () =>
                {
                    return new ProfileView(0);
                }));
            };
            avatarStack.GestureRecognizers.Add(tapGestureRecognizer);

            // True for any country other than the three listed codes; it gates the Enrollment
            // section and the Shop entry.
            bool wscStore = App.Identity.Country != "LS" && App.Identity.Country != "SZ" && App.Identity.Country != "MZ";
            bool americaCountry = App.Identity.IsAmericaCustomer();
            // Only distributors get the Rank entry.
            bool isAssociate = App.Identity.CustomerTypeID == Models.Customers.CustomerType.Distributor;

            // Fixed entries come first: Dashboard, marked as selected initially, then Recent
            // Activity and the Reports2 divider. The conditional entries are appended after these
            // in display order.
            var stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Margin = 0,
                Children =
                {
                    new IconLabelNav(new NavigationListItem(Labels.Dashboard, Icons.Dashboard, () =>
                    {
                        return new DashboardView(null);
                    }))
                    {
                        IsSelected = true
                    },

                    new IconLabelNav(new NavigationListItem(Labels.RecentActivity, Icons.CustomerWall, () =>
                    {
                        // This fixed string is passed to QuickReportView, whereas the Reports
                        // entry below passes null.
                        return new QuickReportView("A6F47C0C-FC94-4FBC-A693-27F32BF51647");
                    })),

                    new SectionDivider
                    {
                        Title = Labels.Reports2,
                        IsUpercased = true,
                        BackgroundColor = Colors.SectionDividerColor
                    },
                }
            };

            if (isAssociate)
            {
                stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Rank, Icons.Rank, () =>
                {
                    return new RanksView(0);
                })));
            }

            stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Reports, Icons.QuickReports, () =>
            {
                return new QuickReportView(null);
            })));

            stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Leads2, Icons.Leads, () =>
            {
                return new Leads.LeadsView();
            })));

            // The divider and the Enroll entry are added together, so the Enrollment section is
            // absent entirely for the three listed countries.
            if (wscStore)
            {
                stack.Children.Add(new SectionDivider
                {
                    Title = RegionLabels.Enrollment,
                    IsUpercased = true,
                    BackgroundColor = Colors.SectionDividerColor
                });

                stack.Children.Add(new IconLabelNav(new NavigationListItem(RegionLabels.Enroll, Icons.Enroll, () =>
                {
                    return new EnrollView();
                })));
            }

            // The Shop divider is added for every country. When wscStore is false, only Orders
            // and, for America customers, Auto Orders sit under it.
            stack.Children.Add(new SectionDivider
            {
                Title = Labels.Shop,
                IsUpercased = true,
                BackgroundColor = Colors.SectionDividerColor
            });

            if (wscStore)
            {
                stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Shop, Icons.Shop, () =>
                {
                    // Opens the shop in an ExternalWebView whose view model receives this menu
                    // page.
                    return new ExternalWebView(true)
                    {
                        Title = Labels.Shop,
                        BindingContext = new ShopWebViewModel(this)
                    };
                })));
            }

            stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Orders, Icons.Orders, () =>
            {
                return new OrdersView();
            })));

            if (americaCountry)
            {
                stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.AutoOrders, Icons.AutoOrders, () =>
                {
                    return new AutoOrdersView();
                })));
            }

            stack.Children.Add(new SectionDivider
            {
                Title = Labels.System,
                IsUpercased = true,
                BackgroundColor = Colors.SectionDividerColor
            });

            stack.Children.Add(new IconLabelNav(new NavigationListItem(Labels.Settings, Icons.Settings, () =>
            {
                return new SettingsView();
            })));

            // Sign out uses a plain IconLabel rather than a navigation entry; its delegate calls
            // App.Logout and returns null instead of a page.
            stack.Children.Add(new IconLabel(Icons.Logout, Labels.SignOut, () => { App.Logout(); return null; }));

            // The header and the entry list scroll together as one stack.
            Content = new Xamarin.Forms.ScrollView
            {
                BackgroundColor = Colors.DefaultBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        avatarStack,
                        stack
                    }
                }
            };
        }
    }
}

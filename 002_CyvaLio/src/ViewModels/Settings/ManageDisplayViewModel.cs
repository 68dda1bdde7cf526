/*
 * Handles the display settings page: font size, manual dark mode, and automatic dark mode based on
 * the time of day. The page's commands call handlers that save the choice in App.Settings, switch
 * the Styles.Colors palette and pass the new mode to the platform IDarkMode service. RefreshApp
 * then copies the active palette into the public color fields for the page preview, broadcasts
 * ForceRefresh and rebuilds the master menu. The constructor reads the stored theme and automatic
 * flag so the toggles start in their saved state.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Models.Customers;
using WebService = CyvaLio.WebService;
using CyvaLio.Extensions;
using static CyvaLio.Extensions.DateTimeExtensions;
using CyvaLio.Services;
using static CyvaLio.Models.Enums.TemplatedModels;
using CyvaLio.Utilities;
using CyvaLio.Services.DarkMode;
using CyvaLio.Localization.Resources;
using CyvaLio.Localization;
using CyvaLio.Settings;
using CyvaLio.Services.Security;
using CyvaLio.Views;
using CyvaLio.Styles;
using CyvaLio.Views.Settings.Display;
using CyvaLio.ViewModels;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    public class ManageDisplayViewModel : ViewModelBase
    {
        public bool IsDarkmodeEnabled
        {
            get => _isDarkmodeEnabled;
            set
            {
                _isDarkmodeEnabled = value;
                OnPropertyChanged("IsDarkmodeEnabled");
            }

        }
        public bool IsAutomaticDarkModeEnabled
        {
            get => _isAutomaticDarkModeEnabled;
            set
            {
                _isAutomaticDarkModeEnabled = value;
                OnPropertyChanged("IsAutomaticDarkModeEnabled");
            }
        }
        public bool CanEnableDarkMode
        {
            get => _canEnableDarkMode;
            set
            {
                _canEnableDarkMode = value;
                OnPropertyChanged("CanEnableDarkMode");
            }
        }

        /// <summary>
        /// RefreshApp fills these from the current palette, so they hold the colors of the last
        /// refresh, not live values.
        /// </summary>
        public Xamarin.Forms.Color BG;
        public Xamarin.Forms.Color MainFont;
        public Xamarin.Forms.Color SecondaryFont;
        public Xamarin.Forms.Color Cell;
        public Xamarin.Forms.Color NavBG;
        public Xamarin.Forms.Color HeaderText;

        bool _isDarkmodeEnabled;
        bool _isAutomaticDarkModeEnabled;
        bool _canEnableDarkMode;


        public Command FontSizeChangedCommand { get; set; }
        public Command ForceRefreshAppFromSteeperCommand { get; set; }
        public Command DarkModeChangedCommand { get; set; }

        public Command AutoDarkModeChangedCommand { get; set; }

        /// <summary>
        /// Read from settings on each get. FontSizeChanged raises no change for it, so bindings
        /// keep the old value until something reads it again.
        /// </summary>
        public double FontSizeLevel
        {
            get { return App.Settings.GetFontSizeLevel(); }
        }

        public ManageDisplayViewModel(Xamarin.Forms.Page context) : base(context)
        {
            // The casts expect the control to pass a double or a bool; any other parameter throws
            // InvalidCastException when the command runs.
            FontSizeChangedCommand = new Command(param => FontSizeChanged((double)param));
            DarkModeChangedCommand = new Command((param) => OnDarkModeChanged((bool)param));
            AutoDarkModeChangedCommand = new Command(param => OnAutoDarkModeChanged((bool)param));

            // Reapplies the current palette without changing the saved theme.
            ForceRefreshAppFromSteeperCommand = new Command(param => RefreshApp(this.IsDarkmodeEnabled));
            // Only "DarkT" turns the toggle on. "LightT" and any other stored value start in
            // light.
            switch (App.Settings.GetCurrentTheme())
            {
                case "LightT": this.IsDarkmodeEnabled = false; break;
                case "DarkT": this.IsDarkmodeEnabled = true; break;
                default: this.IsDarkmodeEnabled = false; break;
            }


            IsAutomaticDarkModeEnabled = App.Settings.IsAutomaticDarkModeEnabled();
            // The manual toggle is locked while automatic mode is on.
            CanEnableDarkMode = !IsAutomaticDarkModeEnabled;
        }

        void FontSizeChanged(double step)
        {
            App.Settings.SetFontSizeLevel(step);
            // Expects the page given to the constructor to be a ManageDisplayView. PreviewFontsize
            // is called on the cast result with no null check.
            var manageDisplayView = context as ManageDisplayView;
            manageDisplayView.PreviewFontsize();
        }


        async void OnDarkModeChanged(bool enable)
        {
            try
            {
                // Example: a stored "LightT" with enable true switches to the dark palette, and a
                // stored "DarkT" with enable false switches back. A matching pair returns without
                // a refresh.
                if (App.Settings.GetCurrentTheme() == "LightT" && enable)
                {
                    Colors.DarkT();
                    App.Settings.SetCurrentTheme("DarkT", false);
                    DependencyService.Get<IDarkMode>().SetDarkMode(true, Colors.NavigationBarAndTabbedPageColor);
                }
                else if (App.Settings.GetCurrentTheme() == "DarkT" && !enable)
                {
                    Colors.LightT();
                    App.Settings.SetCurrentTheme("LightT", false);
                    DependencyService.Get<IDarkMode>().SetDarkMode(false, Colors.NavigationBarAndTabbedPageColor);
                }
                else if (App.Settings.GetCurrentTheme() == "LightT" || App.Settings.GetCurrentTheme() == "DarkT")
                {
                    return;
                }
                else
                {
                    // Any theme name other than the two known ones is reset to light, whatever
                    // enable says, and the app still refreshes.
                    Colors.LightT();
                    App.Settings.SetCurrentTheme("LightT", false);
                    DependencyService.Get<IDarkMode>().SetDarkMode(false, Colors.NavigationBarAndTabbedPageColor);
                }
                RefreshApp(enable);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        void OnAutoDarkModeChanged(bool enable)
        {
            App.Settings.SetAutomaticDarkMode(enable);
            CanEnableDarkMode = !enable;

            // Turning automatic mode off keeps whichever theme is currently applied.
            if (!enable)
                return;

            DateTime now = DateTime.Now;
            // Only the IsDarkmodeEnabled property is set here; OnDarkModeChanged is not called
            // from this method.
            if (now.IsBetween(App.Settings.DarkModeTimeStart, App.Settings.DarkModeTimeEnd) && !IsDarkmodeEnabled)
            {
                IsDarkmodeEnabled = true;
                return;
            }

            if (!now.IsBetween(App.Settings.DarkModeTimeStart, App.Settings.DarkModeTimeEnd) && IsDarkmodeEnabled)
            {
                IsDarkmodeEnabled = false;
            }
        }

        PopupPage GetAwaitStylePage()
        {
            return new PopupPage
            {
                Content = new LoadingView
                {
                    IsRunning = true
                },

                BackgroundColor = Styles.Colors.PopupBackground,
            };
        }


        async void RefreshApp(bool isDarkMode)
        {
            // These are read after OnDarkModeChanged has switched the palette, so they are the new
            // theme's colors.
            BG = Styles.Colors.DefaultBackground;
            MainFont = Styles.Colors.TextDarkPrimary;
            SecondaryFont = Styles.Colors.TextDarkSecondary;
            Cell = Styles.Colors.CommonCellBackground;
            NavBG = Styles.Colors.NavigationBarAndTabbedPageColor;
            HeaderText = Styles.Colors.TextBarTitle;
            
            (this.context as ManageDisplayView)?.PreviewStyle(BG, MainFont, SecondaryFont, Cell, NavBG, HeaderText);

            // On Android, a loading popup covers the screen while the menu is rebuilt and is
            // popped again afterwards.
            if (Device.RuntimePlatform == Device.Android)
            {
                await this.context.Navigation.PushPopupAsync(GetAwaitStylePage());
            }

            MessagingCenter.Send<ManageDisplayViewModel>(this, "ForceRefresh");
            // Replacing Master builds a fresh menu page, which reads its colors from the new
            // palette.
            App.MasterDetailPage.Master = new MainNavigationView();
            if (Device.RuntimePlatform == Device.Android)
            {
                await Navigation.PopAllPopupAsync();
            }
        }
    }
}

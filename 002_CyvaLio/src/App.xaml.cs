/*
 * Starts the Xamarin.Forms app and keeps the session state that other code reads through static
 * properties: the SQLite-backed blob store, the cache and settings services, the token-bearing API
 * clients and the signed-in identity. The constructor builds the services, purges the store,
 * registers implicit font styles and applies the theme, then shows a loading page. It then runs
 * Start on a background task, which reads the saved auth reply from the "AuthRes" blob and either
 * refreshes it through LoginByToken or switches to the login page. Both login paths end in
 * LoginWithJwt, which saves the reply and creates the API clients, and Logout clears the stored
 * session. Automatic dark mode is driven by a chain of one-shot timers, each applying a theme and
 * arming the next.
 */
using CyvaLio.Helpers;
using CyvaLio.Helpers.Sqlite;
using CyvaLio.Helpers.SQLite;
using CyvaLio.Models;
using CyvaLio.Resources;
using CyvaLio.Utilities;
using CyvaLio.Views.Login;
using CyvaLio.ViewModels.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SyraRio;
using FFImageLoading;
using Solnenia_MobileApiModels.RequestModels;
using CyvaLio.Resources.Layout.CustomerListItems;
using CyvaLio.Views.Navigation;
using CyvaLio.Localization.Resources;
using CyvaLio.Settings;
using CyvaLio.Controls;
using CyvaLio.Extensions;
using System.Net.Http;
using System.Net.Http.Headers;
using SyraRio.Extensions;
using CyvaLio.ViewModels;
using CyvaLio.Views;
using CyvaLio.Services.Data;
using Newtonsoft.Json;
using Solnenia_MobileApiModels.AuthModels;

namespace CyvaLio
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Created by OpenMainPage; NavigatePage closes its master pane after each accepted
        /// navigation.
        /// </summary>
        public static MasterDetailPage MasterDetailPage { get; set; }
        /// <summary>
        /// Detail page created by OpenMainPage; NavigatePage pushes onto it, so OpenMainPage must
        /// have run before any navigation.
        /// </summary>
        public static LowerNavigationPage LowerNavigationPage { get; set; }

        public static Guid CurrentNavigationListItemID { get; private set; }

        /// <summary>
        /// Minimum gap, in seconds, between two accepted NavigatePage calls; calls that come sooner
        /// are dropped.
        /// </summary>
        public static double DeltaTimeBetweenNavigations { get; set; } = 1.5d;
        /// <summary>
        /// Holds only a time of day, so NavigatePage adds 24 hours to a negative difference when
        /// the gap spans midnight.
        /// </summary>
        public static TimeSpan LastNavigated { get; set; } = DateTime.Now.TimeOfDay;

        #region LoggedIn Data
        /// <summary>
        /// Set by LoginWithJwt and UpdateMAPI; OnResume treats a null value as a lost session.
        /// </summary>
        public static MobileApiWrapper MobileApi { get; set; }
        /// <summary>
        /// Set by LoginByToken and LoginWithJwt; UpdateIdentityInfo refreshes its name, company and
        /// email in place.
        /// </summary>
        public static Solnenia_MobileApiModels.AuthModels.Identity Identity { get; set; }
        #endregion
        

        static Helpers.Sqlite.BlobDb _dbContext;

        /// <summary>
        /// Created on first read and reused afterwards; the constructor reads it first, so Cache
        /// and PushNotifications share this one instance.
        /// </summary>
        public static Helpers.Sqlite.BlobDb DbContext => _dbContext ?? (_dbContext = new BlobDb());

        public static DataCacheService Cache { get; set; }
        public static PushNotificationService PushNotifications { get; set; }
        public static SettingsHelper Settings { get; set; }
        
        public static IDataService DataService { get; set; }

        /// <summary>
        /// Second client built from the same token in LoginWithJwt; push registration goes through
        /// it, so it must exist before SubscribeForPushNotifications runs.
        /// </summary>
        public static SyraRio.SolneniaMobileApi SolneniaMobileApi { get; set; }

        public static object Build { get; internal set; }
        
        public App()
        {
            InitializeComponent();
            // Runs before SetSettings, which then applies LightT or DarkT.
            CyvaLio.Styles.Colors.Init();

            Cache = new DataCacheService(DbContext);
            PushNotifications = new PushNotificationService(DbContext);
            // Must exist before SetSettings, which reads the font size and theme choices from it.
            Settings = new SettingsHelper();
            DbContext.Purge(false);
            SetStyles();
            SetSettings();
            // Placeholder shown until Start replaces MainPage with either LoginView or the
            // master-detail shell.
            MainPage = new ContentPage
            {
                Content = new LoadingView
                {
                    IsRunning = true
                }
            };
            // Start runs off the UI thread, so every page change inside it goes through
            // Device.BeginInvokeOnMainThread; the task is kept so OnResume can tell whether
            // start-up sign-in is still running.
            _start = Task.Run(() => Start());
            DataService = new SolneniaDataService();
            
        }

        Task _start;

        /// <summary>
        /// Restores a saved session at launch. A missing blob, a refresh that fails, or a
        /// non-production session in a production build all end on LoginView; only a successful
        /// token refresh opens the main page.
        /// </summary>
        async Task Start()
        {
            var data = await DbContext.GetAuthBlobByKey("AuthRes");
            if (data != null)
            {
                var authRes = JsonConvert.DeserializeObject<LoginReply>(data.Data);

                // an auth saved without an environment falls back to the current target environment
                if (authRes.Environment == Solnenia_MobileApiModels.Shared.EnvironmentType.Undefined)
                {
                    authRes.Environment = ApiSettings.TargetEnvironment;
                }

                // A production build does not reuse a session saved against any other environment,
                // so the user has to sign in again.
                if (authRes.Environment != Solnenia_MobileApiModels.Shared.EnvironmentType.Production && ApiSettings.IsProduction)
                {
                    Device.BeginInvokeOnMainThread(() => MainPage = new LoginView());
                    return;
                }

                // LoginByToken turns every failure, network errors included, into false, so this
                // branch covers rejected tokens and unreachable servers alike.
                if (await LoginByToken(authRes))
                    Device.BeginInvokeOnMainThread(() => OpenMainPage());
                else
                    Device.BeginInvokeOnMainThread(() => MainPage = new LoginView());
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => MainPage = new LoginView());
            }

        }
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            base.OnSleep();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            base.OnResume();
            // Static session state can be gone after a resume, so a missing identity or API client
            // sends the user back to login; while Start is still signing in, Start picks the page.
            if ((Identity == null || MobileApi == null) && _start.IsCompleted)
            {
                Logout();
            }
        }

        /// <summary>
        /// The new client is assigned inside the main-thread callback, so MobileApi may still hold
        /// the old client when this method returns.
        /// </summary>
        public async void UpdateMAPI(string token)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MobileApi = null;
                MobileApi = new MobileApiWrapper(token, ApiSettings.ApiUrlBase);
            });
        }

        #region Settings Methods

        /// <summary>
        /// Registers implicit styles so every matching control gets the app font without setting it
        /// itself. Font names differ per platform: iOS takes the font name, other platforms take
        /// "file#family".
        /// </summary>
        void SetStyles()
        {
            var regular = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : "OpenSans-Regular.ttf#Open Sans";
            var bold = Device.RuntimePlatform == Device.iOS ? "OpenSans-Bold" : "OpenSans-Bold.ttf#Open Sans";

            // Applies to LabelBase and its subclasses; the trigger swaps the family to the bold
            // file whenever FontAttributes is Bold.
            var styleBase = new Xamarin.Forms.Style(typeof(LabelBase))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = regular },
                },
                Triggers =
                {
                    new Trigger(typeof(LabelBase))
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold,
                        Setters =
                        {
                            new Setter { Property = Label.FontFamilyProperty, Value = bold },
                        }
                    },
                }
            };

            var searchbarBase = new Xamarin.Forms.Style(typeof(SearchBar))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = SearchBar.FontFamilyProperty, Value = regular },
                },
            };

            // Buttons use the regular face on iOS and the bold face elsewhere; without
            // ApplyToDerivedTypes, subclasses of Button do not pick this style up.
            var buttonBase = new Xamarin.Forms.Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontFamilyProperty, Value = Device.RuntimePlatform == Device.iOS ? regular : bold },
                },
            };

            var floatEntry = new Xamarin.Forms.Style(typeof(FloatLabelCustomEntry))
            {
                Setters =
                {
                    new Setter { Property = FloatLabelCustomEntry.FontFamilyProperty, Value = regular },
                },
            };

            // Sets UseGif to false for every LoadingView, the start-up placeholder included.
            var loadingStyle = new Xamarin.Forms.Style(typeof(LoadingView))
            {
                Setters =
                {
                    new Setter {Property = LoadingView.UseGifProperty, Value = false },
                }
            };
        

            // Styles added without a key act as implicit styles for their target type.
            this.Resources.Add(styleBase);
            this.Resources.Add(searchbarBase);
            this.Resources.Add(buttonBase);
            this.Resources.Add(floatEntry);
            this.Resources.Add(loadingStyle);
        }


        /// <summary>
        /// Re-applies the stored font size level, then chooses the theme. In automatic mode the
        /// current time picks dark or light, and a timer is armed for the next switch; otherwise
        /// the stored theme name is used.
        /// </summary>
        void SetSettings()
        {
            // make sure current font size is properly set
            Settings.SetFontSizeLevel(Settings.GetFontSizeLevel(), false);

            if (Settings.IsAutomaticDarkModeEnabled())
            {
                DateTime timeNow = DateTime.Now;
                TimeSpan dtInterval;
                if (timeNow.IsBetween(Settings.DarkModeTimeStart, Settings.DarkModeTimeEnd))
                {
                    Styles.Colors.DarkT();
                    // Time left until the dark window ends. Example: end 07:00, now 22:00 gives
                    // -15h, and adding 24h gives 9h, so the timer fires at 07:00 and switches to
                    // light.
                    dtInterval = Settings.DarkModeTimeEnd - timeNow.TimeOfDay;
                    if (dtInterval < TimeSpan.Zero)
                    {
                        dtInterval = dtInterval.Add(TimeSpan.FromHours(24));
                    }
                    SetTimerForUIChange(dtInterval, false);
                }
                else
                {
                    Styles.Colors.LightT();
                    // Time left until the dark window starts. Example: start 20:00, now 10:00
                    // gives 10h, so the timer fires at 20:00 and switches to dark.
                    dtInterval = Settings.DarkModeTimeStart - timeNow.TimeOfDay;
                    if (dtInterval < TimeSpan.Zero)
                    {
                        dtInterval = dtInterval.Add(TimeSpan.FromHours(24));
                    }
                    SetTimerForUIChange(dtInterval, true);
                }
            }
            else
            {
                // Any stored value other than "LightT" or "DarkT", including none, falls back to
                // the light theme.
                string mode = Settings.GetCurrentTheme();
                switch (mode)
                {
                    case "LightT":
                        Styles.Colors.LightT();
                        break;
                    case "DarkT":
                        Styles.Colors.DarkT();
                        break;
                    default:
                        Styles.Colors.LightT();
                        break;
                }
            }
        }

        /// <summary>
        /// Arms a one-shot timer that applies dark mode when darkMode is true and light mode
        /// otherwise. The callback returns false so Device.StartTimer does not repeat it; instead
        /// it arms a new timer for the opposite switch. The chain stops at the first firing after
        /// Settings is null or automatic mode is turned off.
        /// </summary>
        void SetTimerForUIChange(TimeSpan interval, bool darkMode)
        {
            Device.StartTimer(interval, () =>
            {
                if (Settings == null || !Settings.IsAutomaticDarkModeEnabled())
                {
                    return false;
                }

                // Applies the theme through ManageDisplayViewModel's DarkModeChangedCommand, with
                // the current MainPage as its context.
                var manageDisplayViewModel = new ManageDisplayViewModel(Current.MainPage);
                manageDisplayViewModel.DarkModeChangedCommand.Execute(darkMode);

                DateTime timeNow = DateTime.Now;
                TimeSpan dtInterval;
                // After switching to dark, the next wake-up is the end of the dark window; after
                // switching to light, it is the start.
                if (darkMode)
                {
                    dtInterval = Settings.DarkModeTimeEnd - timeNow.TimeOfDay;
                    if (dtInterval < TimeSpan.Zero)
                    {
                        dtInterval = dtInterval.Add(TimeSpan.FromHours(24));
                    }
                }
                else
                {
                    dtInterval = Settings.DarkModeTimeStart - timeNow.TimeOfDay;
                    if (dtInterval < TimeSpan.Zero)
                    {
                        dtInterval = dtInterval.Add(TimeSpan.FromHours(24));
                    }
                }

                SetTimerForUIChange(dtInterval, !darkMode);
                return false;
            });
        }

        #endregion



        #region Static Helpers

        /// <summary>
        /// Ignores calls that come within DeltaTimeBetweenNavigations seconds of the last accepted
        /// one. Example: LastNavigated 23:59:59.5 and now 00:00:00.5 give a negative gap; adding
        /// 24h makes it 1s, which is below 1.5s, so the call is ignored. LastNavigated is updated
        /// before the null and "Coming Soon" checks, so those calls also start the cooldown.
        /// </summary>
        public static async void NavigatePage(NavigationListItem item)
        {
            // do not navigate again is item is being navigated at the moment
            TimeSpan sinceLastNavigation = DateTime.Now.TimeOfDay - LastNavigated;
            if (sinceLastNavigation < TimeSpan.Zero)
            {
                sinceLastNavigation = sinceLastNavigation.Add(TimeSpan.FromHours(24));
            }
            if (sinceLastNavigation < TimeSpan.FromSeconds(DeltaTimeBetweenNavigations))
            {
                return;
            }

            LastNavigated = DateTime.Now.TimeOfDay;

            if (item == null)
            {
                return;
            }
            // An item whose Page factory returns null gets an alert instead of a navigation.
            Page nextPage = item.Page();
            if (nextPage == null)
            {
                Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(item.Name, "Coming Soon!", "OK"));
                return;
            }
            

            // The item id is sent on "NavItemUpdate" before the push, with the Application as
            // sender.
            MessagingCenter.Send(Current, "NavItemUpdate", item.Id);
            await LowerNavigationPage.NavigationPushAsync(nextPage);
            MasterDetailPage.IsPresented = false;
        }

        /// <summary>
        /// Trades the stored refresh token for a new session. On success the saved environment
        /// becomes the target environment, and the identity and new tokens are packed into a fresh
        /// LoginReply, which LoginWithJwt saves and uses to build the clients. Returns true only
        /// when the reply has a token, Identity has a nonzero CustomerID and MobileApi exists; any
        /// exception, including those thrown here, becomes false.
        /// </summary>
        public static async Task<bool> LoginByToken(LoginReply auth)
        {
            try
            {
                var requestModel = new RefreshTokenRequest { Token = auth.RefreshToken, AppBuildVersion = BuildInfo.VersionNumber, Environment = auth.Environment };

                // Client built without a token, because no session exists yet at this point.
                var api = new SolneniaMobileApi(ApiSettings.ApiUrlBase);
                var login = await api.LoginService.Refresh(requestModel);

                if(login.Status == Solnenia_MobileApiModels.Shared.StatusReply.Success)
                {
                    // make sure the target environment is properly updated.
                    ApiSettings.TargetEnvironment = auth.Environment;

                    Identity = login.Identity;
                    // The rebuilt reply keeps the original environment, so the next launch checks
                    // the same environment again.
                    var authRes = new LoginReply
                    {
                        Identity = Identity,
                        RefreshToken = login.RefreshToken,
                        SlidingExpiration = login.SlidingExpiration,
                        Token = login.Token,
                        Environment = auth.Environment,
                    };

                    if (authRes == null || String.IsNullOrEmpty(authRes.Token))
                    {
                        throw new Exception("Invalid auth token");
                    }

                    await LoginWithJwt(authRes);
                    if (Identity == null || Identity.CustomerID == 0 || MobileApi == null)
                    {
                        throw new Exception("Invalid customer or auth status");
                    }

                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Turns the login status into a (Success, Error) pair that carries a localized message. A
        /// customerID above zero limits the login to that customer, and another customer's
        /// credentials are refused before any session state changes. Every exception is reported as
        /// the connection message, including the generic failure thrown for an unhandled status and
        /// errors from LoginWithJwt or push subscription.
        /// </summary>
        public static async Task<(bool Success, string Error)> LoginByCredentials(LoginRequest request, bool subscribePushNotifications = true, int customerID = 0)
        {
            try
            {
                var api = new SolneniaMobileApi(ApiSettings.ApiUrlBase);
                var login = await api.LoginService.Login(request);


                if (login.Status == Solnenia_MobileApiModels.Shared.StatusReply.Success)
                {
                    // if the user is coming from the lower navigation and is trying to log in as other costumer ID
                    // cancel this attempit and show a message
                    if (customerID > 0 && customerID != login.Identity.CustomerID)
                    {
                        return (false, Labels.ErrorNotSameCustomerLogin);
                    }
                    else
                    {
                        await LoginWithJwt(login);

                        // Must follow LoginWithJwt, which creates the SolneniaMobileApi client
                        // that push registration uses.
                        if (subscribePushNotifications)
                            await SubscribeForPushNotifications();

                        return (true, string.Empty);
                    }
                }
                else if (login.Status == Solnenia_MobileApiModels.Shared.StatusReply.Deprecated)
                {
                    return (false, Labels.DeprecatedApp);
                }
                else if(login.Status == Solnenia_MobileApiModels.Shared.StatusReply.Unauthorized)
                {
                    return (false, Labels.UnauthorizedCustomerMessage);
                }
                else if(login.Status == Solnenia_MobileApiModels.Shared.StatusReply.Failed)
                {
                    return (false, Labels.WrongCredentials);
                }
                throw new Exception(Labels.Error_GenericLoginFailure);
            }
            catch (Exception)
            {
                return (false, Labels.UnableConnectServerMessage);
            }
        }

        /// <summary>
        /// Builds a new shell on each call: the navigation menu as master and a fresh
        /// LowerNavigationPage as detail. It sets Current.MainPage, so callers run it on the main
        /// thread, as Start does.
        /// </summary>
        public static void OpenMainPage()
        {
            LowerNavigationPage = new LowerNavigationPage();
            MasterDetailPage = new MasterDetailPage
            {
                Master = new MainNavigationView(),
                Detail = LowerNavigationPage
            };

            Current.MainPage = MasterDetailPage;
        }

        /// <summary>
        /// Saves the reply under "AuthRes", the same key Start reads at the next launch, then
        /// builds both API clients from its token.
        /// </summary>
        public static async Task LoginWithJwt(LoginReply authRes)
        {
            Identity = authRes.Identity;

            await DbContext.AddAuthBlob("AuthRes", authRes);
            MobileApi = new MobileApiWrapper(authRes.Token, ApiSettings.ApiUrlBase);
            SolneniaMobileApi = new SolneniaMobileApi(authRes.Token, ApiSettings.ApiUrlBase);
        }


        /// <summary>
        /// Removes the stored auth, purges the store, deletes saved notifications, unsubscribes
        /// from push and shows LoginView, in that order.
        /// </summary>
        public static async Task Logout()
        {
            await DbContext.RemoveAuth();
            DbContext.Purge(true);
            await DbContext.DeleteNotifications();
            UnsubscribeForPushNotifications();
            Application.Current.MainPage = new LoginView();
        }

        /// <summary>
        /// Copies the name, company and email from the first customer returned for
        /// Identity.CustomerID; it needs both Identity and MobileApi to be set.
        /// </summary>
        public static async Task UpdateIdentityInfo()
        {
            var customer = (await MobileApi.CustomerService.GetCustomers(Identity.CustomerID)).Customers.FirstOrDefault();
            Identity.FirstName = customer.FirstName;
            Identity.LastName = customer.LastName;
            Identity.Company = customer.Company;
            Identity.Email = customer.Email;
        }

        /// <summary>
        /// Registers with the server only when notifications are enabled on the device, then
        /// subscribes using the company and customer ids the server returns.
        /// </summary>
        public static async Task SubscribeForPushNotifications()
        {
            PushNotificationsHelper pushHelper = new PushNotificationsHelper();
            if (pushHelper.IsNotificationsEnabled)
            {
                var notificationData = await SolneniaMobileApi.PushNotificationService.Register();
                pushHelper.SubscribeForPushNotifications(notificationData.CompanyID.ToString(), notificationData.CustomerID);
            }
        }

        public static void UnsubscribeForPushNotifications()
        {
            PushNotificationsHelper pushHelper = new PushNotificationsHelper();
            // The enabled flag is read before unsubscribing and then passed to
            // TogglePushNotifications.
            var enabled = pushHelper.IsNotificationsEnabled;
            pushHelper.UnsubscribeForPushNotifications();
            pushHelper.TogglePushNotifications(enabled);
        }

        /// <summary>
        /// Re-renders a page for the current theme. It creates a new page of the given type from p,
        /// moves that page's Content into reference and keeps reference's BindingContext, so the
        /// existing view model drives the new controls. The discarded page's "ForceRefresh"
        /// subscription is then removed. If type is not a ContentPage or has no matching
        /// constructor, only the background colour changes.
        /// </summary>
        public static void UpdatePageStyle(ContentPage reference, Type type, params object[] p)
        {
            try
            {
                reference.BackgroundColor = Styles.Colors.DefaultBackground;

                var cp = (ContentPage)Activator.CreateInstance(type, p);
                cp.BindingContext = reference.BindingContext;
                reference.Content = cp.Content;
                UnsubscribeForStyleUpdates(cp);
            }
            catch (Exception e)
            {
                // Intentional empty
            }
        }

        /// <summary>
        /// Null is skipped; otherwise the subscriber's "ForceRefresh" subscription to
        /// ManageDisplayViewModel is removed.
        /// </summary>
        static void UnsubscribeForStyleUpdates(object subscriber)
        {
            if (subscriber == null) return;

            MessagingCenter.Unsubscribe<ManageDisplayViewModel>(
                   subscriber,
                   "ForceRefresh");
        }


        #endregion
    }
}

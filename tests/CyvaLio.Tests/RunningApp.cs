using System;
using System.Reflection;
using System.Threading.Tasks;
using CyvaLio.Droid;
using CyvaLio.Settings;
using Phone;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The app started through MainActivity, as stubs/Device starts it, on a phone with empty
    /// storage, against the server stand-in. The test's thread is the phone's main thread.
    /// </summary>
    public sealed class RunningApp : IAsyncDisposable
    {
        public TestBackend Backend { get; private set; }
        public MainActivity Activity { get; private set; }

        public static async Task<RunningApp> StartAsync()
        {
            var app = new RunningApp { Backend = await TestBackend.StartAsync() };
            ApiSettings.ApiUrlBase = app.Backend.Url;
            ApiSettings.TargetEnvironment = EnvironmentType.Production;
            AppFolder.UseNew();
            NewProcess();
            app.Activity = Launcher.Launch();
            return app;
        }

        /// <summary>
        /// Starts the app again in the same phone, as after it was closed.
        /// </summary>
        public void Restart()
        {
            NewProcess();
            Activity = Launcher.Launch();
        }

        /// <summary>
        /// Forgets what the app kept in memory, as a new process would.
        /// </summary>
        static void NewProcess()
        {
            Android.OS.Looper.MainLooper.Quit();
            var field = typeof(App).GetField("_dbContext", BindingFlags.Static | BindingFlags.NonPublic);
            (field.GetValue(null) as IDisposable)?.Dispose();
            field.SetValue(null, null);
            App.Identity = null;
            App.MobileApi = null;
            App.SolneniaMobileApi = null;
            App.DeltaTimeBetweenNavigations = 0;
        }

        public Page MainPage => Application.Current.MainPage;

        /// <summary>
        /// The page on top of the tab shown.
        /// </summary>
        public Page Shown => ((NavigationPage)App.LowerNavigationPage.CurrentPage).CurrentPage;

        /// <summary>
        /// The side menu, once it has built its rows.
        /// </summary>
        public Page Menu
        {
            get
            {
                var menu = ((MasterDetailPage)MainPage).Master;
                Xunit.Assert.True(WaitFor(() => menu.Find<CyvaLio.Controls.IconLabel>() != null));
                return menu;
            }
        }

        public T ViewModel<T>() where T : class
        {
            T model = null;
            Xunit.Assert.True(WaitFor(() => (model = Shown.BindingContext as T) != null && !((ViewModels.ViewModelBase)(object)model).IsBusy));
            return model;
        }

        public bool WaitFor(Func<bool> condition, int seconds = 10) => Launcher.RunUntil(condition, TimeSpan.FromSeconds(seconds));

        public async ValueTask DisposeAsync() => await Backend.DisposeAsync();
    }
}

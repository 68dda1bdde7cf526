// Stand-in for the phone that runs the app: it does Android's part of starting an app (creates
// MainActivity and calls its OnCreate) and runs the main thread. `dotnet run --project stubs/Device`
// prints each page that comes into view, the alerts shown and the apps the app opens; tests start
// the app in-process through the same calls.
using System;
using System.Linq;
using Android.App;
using Android.OS;
using CyvaLio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    public static class Launcher
    {
        /// <summary>
        /// Starts the app: MainActivity is created and its OnCreate runs, on the main thread.
        /// </summary>
        public static MainActivity Launch()
        {
            MainActivity activity = null;
            RunOnMainThread(() =>
            {
                activity = new MainActivity();
                activity.PerformCreate(null);
            });
            return activity;
        }

        /// <summary>
        /// Runs the action on the main thread, then what it posted, as a tap would.
        /// </summary>
        public static void RunOnMainThread(Action action)
        {
            Exception failure = null;
            Looper.MainLooper.Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            Looper.MainLooper.RunPending();
            if (failure != null)
            {
                throw new InvalidOperationException("The main thread failed.", failure);
            }
        }

        /// <summary>
        /// Runs the main thread until the condition holds; false when it didn't within timeout.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                Looper.MainLooper.RunPending();
                if (condition())
                {
                    return true;
                }
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Looper.MainLooper.WaitForMessage(TimeSpan.FromMilliseconds(20));
            }
        }

        /// <summary>
        /// The alert, action sheet or prompt showing longest, if any.
        /// </summary>
        public static object Dialog
        {
            get
            {
                lock (FormsAppCompatActivity.Dialogs)
                {
                    return FormsAppCompatActivity.Dialogs.FirstOrDefault();
                }
            }
        }
    }

    static class Program
    {
        static void Main()
        {
            var activity = Launcher.Launch();
            Xamarin.Forms.Application.Current.PageAppearing += (s, page) => Console.WriteLine($"page: {page.GetType().Name} \"{page.Title}\"");
            object shownDialog = null;
            var started = 0;
            Looper.MainLooper.Idle += () =>
            {
                var dialog = Launcher.Dialog;
                if (dialog != null && dialog != shownDialog)
                {
                    shownDialog = dialog;
                    Console.WriteLine(dialog is AlertArguments a ? $"alert: {a.Title}: {a.Message} [{a.Accept}/{a.Cancel}]"
                        : dialog is ActionSheetArguments sheet ? $"action sheet: {sheet.Title}: {string.Join(", ", sheet.Buttons)}" : $"dialog: {dialog}");
                }
                while (started < Activity.StartedActivities.Count)
                {
                    var intent = Activity.StartedActivities[started++].intent;
                    Console.WriteLine($"opened: {intent.Action} {intent.DataString}");
                }
            };
            Looper.Loop();
        }
    }
}

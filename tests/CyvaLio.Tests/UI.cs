using System;
using System.Collections.Generic;
using System.Linq;
using Phone;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CyvaLio.Tests
{
    /// <summary>
    /// What a user does on the screen: find a view, type, tap, answer an alert.
    /// </summary>
    public static class UI
    {
        public static IEnumerable<Element> Descendants(this Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(c.Descendants()));

        public static T Find<T>(this Element root, Func<T, bool> match = null) where T : Element =>
            root.Descendants().OfType<T>().FirstOrDefault(e => match == null || match(e));

        /// <summary>
        /// A tap on the view: its tap gestures, its click command or its click.
        /// </summary>
        public static void Tap(this View view) => Launcher.RunOnMainThread(() =>
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
            (view as Button)?.SendClicked();
        });

        public static void Type(this InputView entry, string text) => Launcher.RunOnMainThread(() => entry.Text = text);

        /// <summary>
        /// A tap on the row of item in the list.
        /// </summary>
        public static void TapItem(this ListView list, object item) => Launcher.RunOnMainThread(() =>
        {
            var items = list.ItemsSource.Cast<object>().ToList();
            if (!list.IsGroupingEnabled)
            {
                list.NotifyRowTapped(items.IndexOf(item), null);
                return;
            }
            var group = items.FindIndex(g => ((System.Collections.IEnumerable)g).Cast<object>().Contains(item));
            list.NotifyRowTapped(group, ((System.Collections.IEnumerable)items[group]).Cast<object>().ToList().IndexOf(item), null);
        });

        /// <summary>
        /// Waits for an alert and answers it; its title and message come back.
        /// </summary>
        public static AlertArguments AnswerAlert(this RunningApp app, bool accept)
        {
            AlertArguments alert = null;
            Xunit.Assert.True(app.WaitFor(() => (alert = Launcher.Dialog as AlertArguments) != null), "No alert showed.");
            Launcher.RunOnMainThread(() => alert.SetResult(accept));
            return alert;
        }

        public static ActionSheetArguments ChooseInSheet(this RunningApp app, Func<ActionSheetArguments, string> choice)
        {
            ActionSheetArguments sheet = null;
            Xunit.Assert.True(app.WaitFor(() => (sheet = Launcher.Dialog as ActionSheetArguments) != null), "No action sheet showed.");
            Launcher.RunOnMainThread(() => sheet.SetResult(choice(sheet)));
            return sheet;
        }
    }
}

/*
 * Shows one notification per list row, binding the base cell's title to Title and its subtitle to
 * Message.
 */
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using Xamarin.Forms;

namespace CyvaLio.Views.Settings.PushNotifications.Cell
{
    public class PushNotificationCell : BaseListCell
    {
        public PushNotificationCell () : base()
        {
            Title.SetBinding(Label.TextProperty, "Title");
			SubTitle1.SetBinding(Label.TextProperty, "Message");
        }
    }
}

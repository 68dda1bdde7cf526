/*
 * Builds a fixed-width news card whose title, date and tap command all bind by name to the item it
 * is given.
 */
using CyvaLio.Controls;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Dashboard.Cells
{
    /// <summary>
    /// A news card of the dashboard, bound to a DashboardNewsModel: its title and date; tapping it
    /// runs the model's command.
    /// </summary>
    public class DashboarNewsCell : Frame
    {
        public DashboarNewsCell()
        {
            var title = new LabelDarkPrimary { FontAttributes = FontAttributes.Bold, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            var content = new LabelDarkSecondary();
            // Bound by path strings, so they resolve against any context that has Title, Content
            // and Command properties.
            title.SetBinding(Label.TextProperty, "Title");
            content.SetBinding(Label.TextProperty, "Content");

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "Command");
            GestureRecognizers.Add(tap);

            // Each card is 60% of Layouts.DisplayXSizePX wide, and a half margin on each side puts
            // a full margin between neighbouring cards.
            WidthRequest = Layouts.DisplayXSizePX * 0.6;
            Margin = new Thickness(Layouts.Margin / 2, 1);
            Padding = Layouts.Padding;
            BackgroundColor = Colors.CommonCellBackground;
            CornerRadius = Layouts.FrameCornerRadius;
            HasShadow = false;
            Content = new StackLayout { Children = { title, content } };
        }
    }
}

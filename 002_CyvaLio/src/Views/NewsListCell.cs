/*
 * List cell for news items that binds the title to Description and the first subtitle to
 * CreatedDate, shown as human-readable text through DatetimeToHumanTextConverter, with a right
 * arrow whose #000000 is set to be overridden by the icon color.
 */
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace CyvaLio.Views
{
    class NewsListCell : BaseListCell
    {
        public NewsListCell()
        {
            Title.SetBinding(Label.TextProperty, "Description");
            SubTitle1.SetBinding(Label.TextProperty, "CreatedDate", converter: new DatetimeToHumanTextConverter());

            IconRight.ColorToOverride = "#000000";
            IconRight.OverrideColor = Colors.IconColor;
            IconRight.Source = Icons.Arrow;
        }
    }
}

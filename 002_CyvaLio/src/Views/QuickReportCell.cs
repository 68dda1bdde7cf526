/*
 * List cell for quick reports that binds Title and Description and shows a right arrow whose
 * replacement map pairs the text fill:#000000; with a fill of the icon color, converted to a
 * string by ColorToString.
 */
using CyvaLio.Controls;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace CyvaLio.Views
{
    class QuickReportCell : BaseListCell
    {
        public QuickReportCell()
        {
            Title.SetBinding(Label.TextProperty, "Title");
            SubTitle1.SetBinding(Label.TextProperty, "Description");

            var colorString = GlobalUtilities.ColorToString(Colors.IconColor);
            IconRight.ReplaceStringMap = new Dictionary<string, string>() 
            {
                { "fill:#000000;", "fill:" + colorString + ";" }
            };
            IconRight.Source = Icons.Arrow;
        }
    }
}

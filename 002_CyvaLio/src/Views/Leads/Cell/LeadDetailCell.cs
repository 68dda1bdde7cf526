/*
 * Configures a detail row on the base list cell with a tinted icon on the left and a title and
 * subtitle, all bound to properties of the binding context.
 */
using CyvaLio.Controls;
using CyvaLio.Enums;
using CyvaLio.Services;
using CyvaLio.Styles;
using CyvaLio.Views.Leads;
using Xamarin.Forms;
namespace CyvaLio.Views.Leads.Cell
{
    public class LeadDetailCell : BaseListCell
    {
        /// <summary>
        /// One value sets both width and height, which keeps the left icon square at 25 units.
        /// </summary>
        int iconSize = 25;
        public LeadDetailCell()
        {
            IconLeft.WidthRequest = iconSize;
            IconLeft.HeightRequest = iconSize;
            IconLeft.OverrideColor = Colors.IconColor;
            IconLeft.ColorToOverride = "#000000";
            IconLeft.Margin = new Thickness(0, 0, Layouts.Margin, 0);

            IconLeft.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "LIcon");
            Title.SetBinding(Label.TextProperty, "Title");
            SubTitle1.SetBinding(Label.TextProperty, "Subtitle");
        }
    }
}

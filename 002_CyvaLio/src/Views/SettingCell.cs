/*
 * Fills the base list cell with a bound Name title, a bound Parameters subtitle and a right arrow
 * icon tinted with the common icon colour.
 */
using CyvaLio.Controls;
using CyvaLio.Styles;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace CyvaLio.Views
{
    class SettingCell : BaseListCell
    {
        public SettingCell():base()
        {
            this.Title.SetBinding(Label.TextProperty, "Name");
            this.SubTitle1.SetBinding(Label.TextProperty, "Parameters");
            this.IconRight.Source = Icons.Arrow;
            this.IconRight.ColorToOverride = "#000000";
            this.IconRight.OverrideColor = Colors.IconColor;
        }
    }
}

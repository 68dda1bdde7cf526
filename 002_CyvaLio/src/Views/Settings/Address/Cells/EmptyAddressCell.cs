using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Settings.Address.Cells
{
    /// <summary>
    /// An address slot with nothing in it: its type, and the invitation to fill it in.
    /// </summary>
    public class EmptyAddressCell : BaseListCell
    {
        public EmptyAddressCell()
        {
            Title.Text = Labels.TapToComplete;
            SubTitle1.SetBinding(Label.TextProperty, "Type");
            IconRight.Source = Icons.Add;
            IconRight.ColorToOverride = "#000000";
            IconRight.OverrideColor = Colors.IconColor;
        }
    }
}

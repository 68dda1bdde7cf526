/*
 * Renders one contact row in a list as a vertical stack holding the display name, then the main
 * phone number, then the mobile phone number. Each label's text is bound by property name to the
 * cell's binding context, so the item the list supplies decides what appears. Both phone labels
 * also bind their visibility to the same value they display.
 */
using CyvaLio.Converters;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Leads.Cell
{
    public class ContactCell : ViewCell
    {
        public ContactCell()
        {
            var lblFullName = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var lblPhone = new LabelDarkSecondary()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            var lblMobile = new LabelDarkSecondary()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            StackLayout stackLayout = new StackLayout()
            {
                Margin = Layouts.Margin,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    lblFullName,
                    lblPhone,
                    lblMobile
                }
            };

            // Binding paths are plain strings that are looked up on the binding context at run
            // time, so renaming a model property breaks the label without a compile error.
            lblFullName.SetBinding(Label.TextProperty, "DisplayName", stringFormat: Labels.NameFormat);
            lblPhone.SetBinding(Label.TextProperty, "MainPhone", stringFormat: Labels.PhoneFormat);
            lblMobile.SetBinding(Label.TextProperty, "MobilePhone", stringFormat: Labels.PhoneFormat);

            lblPhone.SetBinding(VisualElement.IsVisibleProperty, "MainPhone", converter: new StringEmptyBooleanConverter());
            lblMobile.SetBinding(VisualElement.IsVisibleProperty, "MobilePhone", converter: new StringEmptyBooleanConverter());

            // Without assigning View, the cell has no content to display.
            View = stackLayout;
        }
    }
}

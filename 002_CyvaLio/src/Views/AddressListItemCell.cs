/*
 * Builds a list cell that shows an address as a three-line block of street, locality and country,
 * with the address type shown apart from it. The street and locality lines are made of bound
 * spans. The type label is not bound but filled in whenever the binding context changes. Both
 * parts are handed to the base cell through OverrideTitle and OverrideSubtitle1.
 */
using System;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace CyvaLio.Views
{
    public class AddressListItemCell : BaseListCell
    {
        public AddressListItemCell()
        {
            var mainStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };

            //DetailLayout
            var labelAddress1 = new LabelDarkPrimary();
            var spanaddress1 = new Span();
            spanaddress1.SetBinding(Span.TextProperty, "Address1");
            var spanaddress2 = new Span();
            // The format pads Address2 with a space on each side so it does not run into Address1
            // in the same label.
            spanaddress2.SetBinding(Span.TextProperty, "Address2", stringFormat: " {0} ");
            labelAddress1.FormattedText = new FormattedString { Spans = { spanaddress1, spanaddress2 } };
            var labelAddress2 = new LabelDarkPrimary();
            var spanCity = new Span();
            spanCity.SetBinding(Span.TextProperty, "City");
            var spanState = new Span();
            // Padding State keeps the line readable: City "Springfield", State "IL" and Zip
            // "62701" read as "Springfield IL 62701".
            spanState.SetBinding(Span.TextProperty, "State", stringFormat: " {0} ");
            var spanCp = new Span();
            spanCp.SetBinding(Span.TextProperty, "Zip");
            labelAddress2.FormattedText = new FormattedString { Spans = { spanCity, spanState, spanCp } };
            var labelCountry = new LabelDarkPrimary();
            labelCountry.SetBinding(Label.TextProperty, "Country");
            var typeAddress = new LabelDarkSecondary();

            mainStackLayout.Children.Add(labelAddress1);
            mainStackLayout.Children.Add(labelAddress2);
            mainStackLayout.Children.Add(labelCountry);

            // Type is set by hand here; a context that is not an Address leaves the text as it
            // was.
            this.BindingContextChanged += (s, e) => {
                if (!(s is AddressListItemCell si))
                    return;

                var item = si.BindingContext as Solnenia_MobileApiModels.Shared.Address;
                if (item == null)
                    return;

                typeAddress.Text = item.Type.ToString();

            };

            OverrideTitle(mainStackLayout);
            OverrideSubtitle1(typeAddress);
        }
    }
}

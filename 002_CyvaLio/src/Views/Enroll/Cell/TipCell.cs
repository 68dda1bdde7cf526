/*
 * Builds a list cell whose label has two spans: an underlined span, then a plain span whose text
 * is bound to "Content" on the cell's binding context.
 */
using System;
using CyvaLio.Controls;
using Xamarin.Forms;

namespace CyvaLio.Views.Enroll.Cell
{
    public class TipCell : BaseListCell
    {
        public TipCell() : base()
        {
            var labelTip = new LabelDarkSecondary
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,

                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };

			var spanTip = new Span
            {
                TextDecorations = TextDecorations.Underline
            };

            var spanContent = new Span();

            labelTip.FormattedText = new FormattedString
            {
                Spans = { spanTip, spanContent }
            };

            // The path is resolved against the BindingContext the span inherits; if the context
            // has no Content property, the span stays empty.
            spanContent.SetBinding(Span.TextProperty, "Content");

            OverrideTitle(labelTip);
        }
    }
}

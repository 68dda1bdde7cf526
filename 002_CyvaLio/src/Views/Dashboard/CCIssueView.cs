/*
 * Builds a centered card with rounded corners and a slightly translucent background, showing a
 * title, a divider and a message. The message's middle span can be tapped to start a phone call.
 * The constructor builds everything, and nothing is data-bound, so all text comes from the
 * localized Labels resources.
 */
using System;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Dashboard
{
    public class CCIssueView : Frame
    {
        public CCIssueView()
        {
            var title = new LabelDarkPrimary
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,

                Text = Labels.AutoShipCCIssueTitle,
                FontSize = Fonts.LargeSize,

                Margin = new Thickness(Layouts.Margin, Layouts.Margin * 2)
            };

            var separator = new Divider
            {
                Margin = 0
            };

            var message = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,

                Margin = new Thickness(Layouts.Margin, Layouts.Margin * 2)
            };

            // The message uses a FormattedString so each span can have its own color and tap
            // handler; the order of the Add calls below sets the reading order.
            var formattedString = new FormattedString
            {
                Spans = { new Span 
                {
                    Text = Labels.AutoShipCCIssueMessage,
                    FontSize = Fonts.MediumSize
                
                } }
            };

            // The spaces before and after keep this text apart from its neighbors, because spans
            // are joined with no gap between them.
            var phoneSpan = new Span { Text = $" {Labels.AutoShipCCIssueMessage2} ", FontSize = Fonts.MediumSize, TextColor = Color.FromHex("#00ACC1") };
            // Only this span reacts to taps; the "tel:" scheme asks the platform to open its
            // dialer with the number.
            phoneSpan.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("tel:5550123456"));
                })
            });
            formattedString.Spans.Add(phoneSpan);
            formattedString.Spans.Add(new Span
            {
                Text = Labels.AutoShipCCIssueMessage3,
                FontSize = Fonts.MediumSize
            });


            message.FormattedText = formattedString;

            // The width is 80% of Layouts.DisplayXSizePX; for example, 1000 gives 800.
            var view = new StackLayout
            {
                WidthRequest = Layouts.DisplayXSizePX * 0.8,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { title, separator, message }
            };

            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            CornerRadius = 15;
            // MultiplyAlpha(.9) scales the color's alpha by 0.9, so an opaque color becomes 90%
            // opaque.
            BackgroundColor = Colors.CommonCellBackground.MultiplyAlpha(.9);
            // With zero padding here and a zero divider margin, the divider reaches both edges of
            // the card.
            Padding = 0;
            Content = view;
        }
    }
}

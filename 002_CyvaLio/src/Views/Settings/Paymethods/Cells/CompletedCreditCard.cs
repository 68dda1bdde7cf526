/*
 * Two payment-card list cells built on BaseListCell. CompletedCreditCard shows a saved card: its
 * name, display number and type description are bound from the row's data into a stack, and a
 * trash icon runs the row's DeleteCommand. EmptyCreditCardCell shows a fixed prompt instead of
 * card details. Both fill the subtitle by passing the bound CreditCardType through FormatPayment.
 */
using System;
using CyvaLio.Controls;
using CyvaLio.Converters;
using CyvaLio.Localization.Resources;
using CyvaLio.Views.Settings.Cells;
using Xamarin.Forms;

namespace CyvaLio.Views.Settings.Paymethods.Cells
{
    public class CompletedCreditCard : BaseListCell
    {
        /// <summary>
        /// Used only by the subtitle converter below.
        /// </summary>
        FormatPayment formatPayment = new FormatPayment();
		public CompletedCreditCard() : base()
        {
            IconLeft.Source = Styles.Icons.CreditCard;
            IconLeft.VerticalOptions = LayoutOptions.Start;
            IconLeft.WidthRequest = 30;
            IconLeft.HeightRequest = 30;
            IconLeft.MinimumHeightRequest = 30;
            IconLeft.MinimumWidthRequest = 30;
            //Cosmetics
            IconLeft.OverrideColor = Styles.Colors.IconColor;
            IconLeft.ColorToOverride = "#000000";

            IconRight.Source = Styles.Icons.Trash;
            IconRight.VerticalOptions = LayoutOptions.End;
            IconRight.WidthRequest = 30;
            IconRight.HeightRequest = 30;
            IconRight.MinimumHeightRequest = 30;
            IconRight.MinimumWidthRequest = 30;
            IconRight.OverrideColor = Styles.Colors.IconColor;
            IconRight.ColorToOverride = "#000000";
            // The trash icon must take taps for its click command to fire.
            IconRight.InputTransparent = false;
            
            var billingName = new LabelDarkPrimary();
            var cardNumber = new LabelDarkPrimary();
            var cardType = new LabelDarkPrimary();
			var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    billingName,
					cardNumber,
                    cardType
                }
            };
            // The stack of three labels stands in for the base cell's title.
            OverrideTitle(stack);
            billingName.SetBinding(Label.TextProperty, "BillingName");
            cardNumber.SetBinding(Label.TextProperty, "CreditCardNumberDisplay");
            cardType.SetBinding(Label.TextProperty, "CreditCardTypeDescription");

            SubTitle1.SetBinding(Label.TextProperty, new Binding {
                Path = "CreditCardType",
                Converter = new ValueConverter<string>(value => {
                    // The unboxing cast requires a PaymentMethodType, so a null or differently
                    // typed CreditCardType throws instead of showing text.
                    return formatPayment.FormatPaymentType((Solnenia_MobileApiModels.Shared.PaymentMethodType)value);
                })
            });
            IconRight.SetBinding(SvgIconButton.ClickCommandProperty, "DeleteCommand");
			// The "." path passes the whole row item as the command parameter, so DeleteCommand
			// knows which card to remove.
			IconRight.SetBinding(SvgIconButton.ClickCommandParameterProperty, ".");
        }
    }


    public class EmptyCreditCardCell : BaseListCell
    {
        FormatPayment formatPayment = new FormatPayment();
        public EmptyCreditCardCell() : base()
    	{
            IconLeft.Source = Styles.Icons.CreditCard;
            IconLeft.WidthRequest = 30;
            IconLeft.HeightRequest = 30;
            IconLeft.MinimumHeightRequest = 30;
            IconLeft.MinimumWidthRequest = 30;
            //Cosmetics
            IconLeft.OverrideColor = Styles.Colors.IconColor;
            IconLeft.ColorToOverride = "#000000";

            // The title here is fixed localized text rather than a binding, so only the subtitle
            // changes from row to row.
            Title.Text = Labels.TapToComplete;
            SubTitle1.SetBinding(Label.TextProperty, new Binding
            {
                Path = "CreditCardType",
                Converter = new ValueConverter<string>(value => {
                    return formatPayment.FormatPaymentType((Solnenia_MobileApiModels.Shared.PaymentMethodType)value);
                })
            });
        }
    }
}

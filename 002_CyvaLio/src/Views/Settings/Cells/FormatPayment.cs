/*
 * Maps a payment method type to the display name of its slot.
 */
using CyvaLio.Localization.Resources;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Views.Settings.Cells
{
    /// <summary>
    /// The name of a payment method's slot.
    /// </summary>
    public class FormatPayment
    {
        public string FormatPaymentType(PaymentMethodType type)
        {
            switch (type)
            {
                // Each of the first three labels is shared by two enum values; Primary and
                // PrimaryCreditCard both give the fixed text Primary Card.
                case PaymentMethodType.Primary:
                case PaymentMethodType.PrimaryCreditCard:
                    return "Primary Card";
                case PaymentMethodType.Secondary:
                case PaymentMethodType.AlternateCreditCard:
                    return "Secondary Card";
                case PaymentMethodType.NewCreditCardInfo:
                    return Labels.NewCreditCard;
                case PaymentMethodType.PrimaryBankAccount:
                case PaymentMethodType.ECheckInfo:
                    return Labels.BankAccount;
                // Any other value of the enum, or an undefined integer cast to it, gets
                // Labels.CreditCard.
                default:
                    return Labels.CreditCard;
            }
        }
    }
}

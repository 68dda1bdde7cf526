/*
 * Builds a list row for one commission bonus. The inherited title shows the bonus description, and
 * a right-aligned accent label takes the right icon's place to show the amount with its currency.
 */
using Xamarin.Forms;
using CyvaLio.Styles;
using CyvaLio.Controls;
using CyvaLio.Converters;

namespace CyvaLio.Views.Commissions.Cells
{
    public class CommissionBonusesCell : BaseListCell
    {
        public CommissionBonusesCell()
        {
            Title.SetBinding(Label.TextProperty, "BonusDescription");

            var rightBonusAmount = new LabelDarkSecondary
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Colors.ForegroundAccent,
            };

            // Path "." hands the whole row object to the converter, which is told which properties
            // hold the amount and the currency code.
            rightBonusAmount.SetBinding(Label.TextProperty, ".", converter: new CurrencyAmountConverter
            {
                AmountProperty = "Amount",
                CurrencyProperty = "CurrencyCode",
            });

            OverrideRightIcon(rightBonusAmount);
        }
    }
}

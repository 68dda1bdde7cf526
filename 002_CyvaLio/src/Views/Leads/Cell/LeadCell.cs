/*
 * Shows a lead's full name in one title label built from two spans, first name and then last name,
 * each bound to the cell's binding context.
 */
using System;
using CyvaLio.Controls;
using Xamarin.Forms;
namespace CyvaLio.Views.Leads.Cell
{
    public class LeadCell : BaseListCell
    {
        public LeadCell()
        {
            var lblFullName = new LabelDarkPrimary();
            var spanFirstName = new Span();
            var spanLastName = new Span();
            lblFullName.FormattedText = new FormattedString()
            {
                Spans =
                {
                    spanFirstName,
                    spanLastName
                }
            };
            OverrideTitle(lblFullName);
           
            // The format appends a space so the two spans read as separate words.
            spanFirstName.SetBinding(Span.TextProperty, "FirstName", stringFormat: "{0} ");
            spanLastName.SetBinding(Span.TextProperty, "LastName");
        }
    }
}

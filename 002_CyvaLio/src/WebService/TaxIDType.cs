/*
 * Members take implicit values, so SSN is 0, EIN is 1, and each OtherTypeN is N minus 1, up to
 * OtherType20 at 19.
 */
namespace CyvaLio.WebService
{
    public enum TaxIDType { SSN, EIN, OtherType3, OtherType4, OtherType5, OtherType6, OtherType7, OtherType8, OtherType9, OtherType10, OtherType11, OtherType12, OtherType13, OtherType14, OtherType15, OtherType16, OtherType17, OtherType18, OtherType19, OtherType20 }
}

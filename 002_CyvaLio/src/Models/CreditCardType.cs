/*
 * Lists card slots: a new card, the primary card or the secondary card.
 */
namespace CyvaLio.Models
{
    public enum CreditCardType
    {
        New,
        Primary,
        Secondary
    }
}

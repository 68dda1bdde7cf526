/*
 * Lists two bank account kinds: new or primary.
 */
namespace CyvaLio.Models.PaymentMethods
{
    public enum BankAccountType
    {
        New,
        Primary
    }
}

/*
 * Lists address kinds: new, main, mail and other.
 */
namespace CyvaLio.Models.Addresses
{
    public enum AddressType
    {
        New,
        Main,
        Mail,
        Other
    }
}

/*
 * Lists three ways to act on a phone number: dial, SMS or WhatsApp.
 */
namespace CyvaLio.Helpers
{
    public enum PhoneOption
    {
        Dial,
        Sms,
        Whatsapp
    }
}

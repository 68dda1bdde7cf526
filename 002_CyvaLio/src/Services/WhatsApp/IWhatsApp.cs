/*
 * Opens a WhatsApp chat for a phone number, passing along a message.
 */
namespace CyvaLio.Services.WhatsApp
{
    public interface IWhatsApp
    {
        void OpenChat(string phone, string message);
    }
}

/*
 * Sets and reads clipboard text; both calls are synchronous, returning void and string.
 */
namespace CyvaLio.Services.Clipboard
{
    public interface IClipboard
    {
        void SetTextAsync(string text);
        string GetTextAsync();
    }
}

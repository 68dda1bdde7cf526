/*
 * Reports whether dark mode is on, and switches it on or off using a Xamarin color.
 */
using Xamarin.Forms;

namespace CyvaLio.Services.DarkMode
{
    public interface IDarkMode
    {
        bool IsDarkModeEnabled();

        void SetDarkMode(bool enable, Color color);
    }
}

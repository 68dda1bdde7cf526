/*
 * Reports dark mode as always off, and SetDarkMode ignores both its arguments and changes nothing.
 */
using CyvaLio.Services.DarkMode;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.DarkMode.DarkMode))]
namespace CyvaLio.Droid.Services.DarkMode
{
    public class DarkMode : IDarkMode
    {
        public bool IsDarkModeEnabled()
        {
            return false;
        }

        public void SetDarkMode(bool enable, Color color)
        {
        }
    }
}

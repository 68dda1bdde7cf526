using CyvaLio.Services.DarkMode;
using Xamarin.Forms;

namespace CyvaLio.Droid.Services.DarkMode
{
    /// <summary>
    /// On Android, dark mode is always reported as off, and setting it does nothing.
    /// </summary>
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

// The ids of the app's resources in Resources/, as the Android build generates them.
namespace CyvaLio.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon = 0x7f020000;
        }

        public partial class Id
        {
            public const int fingerprint_cancel_button = 0x7f080000;
            public const int fingerprint_instruction = 0x7f080001;
            public const int fingerprint_reason = 0x7f080002;
        }

        public partial class Layout
        {
            public const int AppTabs = 0x7f030000;
            public const int AppToolbar = 0x7f030001;
            public const int sw_fingerprint_dialog = 0x7f030002;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f0a0000;
        }
    }
}

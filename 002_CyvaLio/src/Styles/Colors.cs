/*
 * Holds the app's palette as mutable static properties and fills them from one of two theme
 * routines. Init applies LightT. LightT and DarkT each assign every colour property plus the Icons
 * logo and loader names, so calling either switches the whole palette at once. Consumers read the
 * properties directly, so anything that copied a Color before a switch keeps the old value, while
 * BorderHexColorImages is recomputed on each read. Until a theme routine has run, every property
 * holds its type's default value.
 */
using CyvaLio.Utilities;
using System;
using Xamarin.Forms;

namespace CyvaLio.Styles
{
    /// <summary>
    /// Static and shared by the whole app. The setters are public, so any code can override a
    /// single entry after a theme is applied, and the next DarkT or LightT call overwrites that
    /// override.
    /// </summary>
    public static class Colors
    {
        #region Application colors
        /// <summary>
        /// Both DarkT and LightT assign each property in this region. A property added here must be
        /// set in both, or switching themes leaves the previous theme's value behind.
        /// </summary>
        public static Color DefaultDarkTextColor { get; set; }
        public static Color TextDarkPrimary { get; set; }
        public static Color TextDarkSecondary { get; set; }
        public static Color TextDarkHint { get; set; }
        public static Color DefaultLightTextColor { get; set; }
        public static Color TextLightPrimary { get; set; }
        public static Color TextLightSecondary { get; set; }
        public static Color TextLightHint { get; set; }
        public static Color Primary { get; set; }
        public static Color Secondary { get; set; }
        public static Color Danger { get; set; }
        public static Color Success { get; set; }
        public static Color Warning { get; set; }
        public static Color Critical { get; set; }
        public static Color Info { get; set; }
        public static Color Inverted { get; set; }
        public static Color Muted { get; set; }
        public static Color Disabled { get; set; }
        public static Color NavigationBarAndTabbedPageColor { get; set; }
        public static Color DefaultBackground { get; set; }

        public static Color ForegroundAccent { get; set; }
        public static Color BorderColorImages { get; set; }
        public static Color SecondaryNavigationColor { get; set; }
        public static Color PopupBackground { get; set; }
        public static Color ForegroundAccentBack { get; set; }
        public static Color CommonCellBackground { get; set; }
        public static Color HeaderMenuColor { get; set; }
        public static Color SectionDividerColor { get; set; }
        public static Color NavIconsColor { get; set; }
        public static Color TextBarTitle { get; set; }

        public static Color EntryBorderColor { get; set; }
        public static Color Divider { get; set; }
        public static Color EntryBackgroundColor { get; set; }
        public static Color QRColor { get; set; }
        /// <summary>
        /// This is an opacity in the 0 to 1 range rather than a colour, and it is 0.54 in both
        /// themes.
        /// </summary>
        public static double NavIconOpacity { get; set; }
        public static Color IconColor { get; set; }
        public static Color IconTappedBackColor { get; set; }
        public static Color NavigationBottomIconsColor { get; set; }
        public static Color NavigationBottomSelectedIconsColor { get; set; }

        public static Color RankProgress { get; set; }
        public static Color RankProgressBackground { get; set; }
        public static Color RankProgressCompleted { get; set; }
        public static Color RankProgressUncompleted { get; set; }
        public static Color RankProgressZero { get; set; }
        public static Color RankIconCompletedColor { get; set; }
        public static Color RankIconUncompletedColor { get; set; }

        public static Color AutoOrderStatusActive { get; set; }
        public static Color AutoOrderStatusInactive { get; set; }
        public static Color AutoOrderStatusDeleted { get; set; }
        public static Color OrderStatusPrinted { get; set; }

        public static Color OrderStatusPending { get; set; }
        public static Color OrderStatusCancelled { get; set; }
        public static Color OrderStatusShipped { get; set; }

        #endregion

        /// <summary>
        /// Derived on every read from the current BorderColorImages rather than cached, so it
        /// follows theme switches. Both themes set that colour to #000000.
        /// </summary>
        public static String BorderHexColorImages { get { return GlobalUtilities.ColorToString(BorderColorImages); } }

        /// <summary>
        /// Startup entry point, which selects the light theme. Calling DarkT afterwards replaces
        /// every value LightT set.
        /// </summary>
        public static void Init()
        {
            LightT();
        }
        /// <summary>
        /// Dark palette with light text tones over black backgrounds. Alias assignments such as
        /// DefaultDarkTextColor and NavigationBottomSelectedIconsColor copy a value set earlier in
        /// this method, so those source lines must stay above them.
        /// </summary>
        public static void DarkT()
        {
            Icons.Logo = "logo.png";
            Icons.GifLoaderIcon = "loader.gif";
            //Application Colors
            Colors.TextDarkPrimary = Color.FromHex("#f6f4f2");
            // Color is a struct, so this copies the value. Reassigning only TextDarkPrimary later
            // does not change DefaultDarkTextColor.
            Colors.DefaultDarkTextColor = Colors.TextDarkPrimary;
            Colors.TextDarkSecondary = Color.FromHex("#d6d4d3");
            Colors.TextDarkHint = Color.FromHex("#a5a4a3");
            // The fourth argument is a double, so the 0 to 1 overload is chosen. Here 1,1,1 means
            // full white, not 1/255 as with the integer overload.
            Colors.TextLightPrimary = Color.FromRgba(1, 1, 1, 1.0);
            Colors.DefaultLightTextColor = Colors.TextLightPrimary;
            Colors.TextLightSecondary = Color.FromRgba(1, 1, 1, 0.7);
            Colors.TextLightHint = Color.FromRgba(1, 1, 1, 0.5);
            Colors.Primary = Color.FromHex("#465666");
            Colors.Secondary = Color.FromHex("#a5a4a3");
            Colors.Danger = Color.FromHex("#F44336");
            Colors.Success = Color.FromHex("#82BE41");
            Colors.Warning = Color.FromHex("#D98603");
            Colors.Critical = Color.FromHex("#B33A3A");
            Colors.Info = Color.FromHex("#00BCD4");
            Colors.Inverted = Color.FromHex("#FDFDFD");
            Colors.Muted = Color.FromHex("#727272");
            Colors.Disabled = Color.FromHex("#101010");
            Colors.NavigationBarAndTabbedPageColor = Color.FromHex("#000000");
            // Three-digit hex is shorthand: #000 expands to #000000, the same black as the
            // navigation bar.
            Colors.DefaultBackground = Color.FromHex("#000");

            Colors.ForegroundAccent = Color.FromHex("#82BE41");
            Colors.BorderColorImages = Color.FromHex("#000000");
            Colors.SecondaryNavigationColor = Color.FromHex("#000");
            Colors.PopupBackground = Color.FromHex("#000");
            Colors.ForegroundAccentBack = Color.FromHex("#d6d4d3");
            Colors.CommonCellBackground = Color.FromHex("#1b1b1b"); ;
            Colors.HeaderMenuColor = Color.FromHex("#1b1b1b"); ;
            Colors.SectionDividerColor = Color.FromHex("#1b1b1b");
            Colors.NavIconsColor = Color.FromHex("#FFFFFF");
            Colors.TextBarTitle = Color.FromHex("#FFFFFF");
            Colors.EntryBorderColor = Color.FromRgba(0, 0, 0, 0.12);
            // Eight hex digits are read alpha first (#AARRGGBB). 0x65 is 101, so alpha is 101/255,
            // about 0.40, over a grey of 0xAC per channel.
            Colors.Divider = Color.FromHex("#65ACACAC");
            Colors.EntryBackgroundColor = Color.FromHex("#1b1b1b");
            // The QR code is white here and black in LightT, so it contrasts with each theme's
            // background.
            Colors.QRColor = Color.White;
            Colors.NavIconOpacity = 0.54;
            Colors.IconColor = Color.FromHex("#82BE41");
            Colors.IconTappedBackColor = Color.Transparent;
            Colors.NavigationBottomIconsColor = Color.White;
            // Copies ForegroundAccent, which is set above in this method. If this line moved above
            // that assignment, it would pick up the accent left by the previous call, or the
            // default before any call.
            Colors.NavigationBottomSelectedIconsColor = Colors.ForegroundAccent;

            // The rank and order-status colours from here down match LightT. Of these, only
            // RankIconUncompletedColor differs between the themes.
            Colors.RankProgress = Color.FromHex("#FF9300");
            Colors.RankProgressBackground = Color.FromHex("#C2C3C5");
            Colors.RankProgressCompleted = Color.FromHex("#4C9A5C");
            Colors.RankProgressUncompleted = Color.FromHex("#A6BD2E");
            Colors.RankProgressZero = Color.FromHex("#AA3F35");
            Colors.RankIconCompletedColor = Color.FromHex("#00FF00");
            // White here and Black in LightT, so uncompleted rank icons stay visible against each
            // background.
            Colors.RankIconUncompletedColor = Color.White;

            Colors.AutoOrderStatusActive = Color.FromHex("#4CAF50");
            Colors.AutoOrderStatusInactive = Color.FromHex("#FF9800");
            Colors.AutoOrderStatusDeleted = Color.FromHex("#E53B37");

            // Printed, pending and cancelled reuse the values of the active, inactive and deleted
            // auto-order statuses.
            Colors.OrderStatusPrinted = Color.FromHex("#4CAF50");
            Colors.OrderStatusPending = Color.FromHex("#FF9800");
            Colors.OrderStatusCancelled = Color.FromHex("#E53B37");
            Colors.OrderStatusShipped = Color.FromHex("#2196F3");
        }
        /// <summary>
        /// Light palette, which is also the startup default through Init: black text at reduced
        /// opacity over white surfaces. It makes the same set of assignments as DarkT, with the
        /// same ordering rule for the aliased entries.
        /// </summary>
        public static void LightT()
        {
            Icons.Logo = "logo.png";
            Icons.GifLoaderIcon = "loader.gif";
            //Application Colors
            // Black at 87% opacity. The secondary and hint tones below use the same black at 54%
            // and 38%.
            Colors.TextDarkPrimary = Color.FromRgba(0, 0, 0, 0.87);
            Colors.DefaultDarkTextColor = Colors.TextDarkPrimary;
            Colors.TextDarkSecondary = Color.FromRgba(0, 0, 0, 0.54);
            Colors.TextDarkHint = Color.FromRgba(0, 0, 0, 0.38);
            // The light text tones match DarkT exactly. Only the dark text tones change between
            // themes.
            Colors.TextLightPrimary = Color.FromRgba(1, 1, 1, 1.0);
            Colors.DefaultLightTextColor = Colors.TextLightPrimary;
            Colors.TextLightSecondary = Color.FromRgba(1, 1, 1, 0.7);
            Colors.TextLightHint = Color.FromRgba(1, 1, 1, 0.5);
            Colors.Primary = Color.FromHex("#465666");
            Colors.Secondary = Color.FromHex("#74898A");
            Colors.Danger = Color.FromHex("#F44336");
            Colors.Success = Color.FromHex("#82BE41");
            Colors.Warning = Color.FromHex("#D98603");
            Colors.Critical = Color.FromHex("#B33A3A");
            Colors.Info = Color.FromHex("#00BCD4");
            Colors.Inverted = Color.FromHex("#FDFDFD");
            Colors.Muted = Color.FromHex("#727272");
            // #eee expands to #EEEEEE, so Disabled is near-white here and near-black in DarkT.
            Colors.Disabled = Color.FromHex("#eee");
            Colors.NavigationBarAndTabbedPageColor = Color.FromHex("#FFFFFF");
            Colors.DefaultBackground = Color.FromHex("#FFFFFF");

            Colors.ForegroundAccent = Color.FromHex("#82BE41");
            Colors.BorderColorImages = Color.FromHex("#000000");
            Colors.SecondaryNavigationColor = Color.FromHex("#EFEFEF");
            Colors.PopupBackground = Color.FromHex("#FFF");
            Colors.ForegroundAccentBack = Color.FromHex("#DDDDDD");
            Colors.CommonCellBackground = Color.FromHex("F3F6F8");
            Colors.HeaderMenuColor = Color.FromHex("#F3F6F8");
            Colors.SectionDividerColor = Color.FromHex("#F3F6F8");
            Colors.NavIconsColor = Color.FromHex("#000000");
            Colors.TextBarTitle = Color.FromHex("#000000");
            Colors.EntryBorderColor = Color.FromRgba(0, 0, 0, 0.12);
            // Divider uses the same 12% black as EntryBorderColor, whereas DarkT uses a
            // translucent grey.
            Colors.Divider = Color.FromRgba(0, 0, 0, 0.12);
            // Transparent, so entries show the page behind them, whereas DarkT paints them
            // #1b1b1b.
            Colors.EntryBackgroundColor = Color.Transparent;
            Colors.QRColor = Color.Black;
            Colors.NavIconOpacity = 0.54;
            Colors.IconColor = Color.FromHex("#82BE41");
            Colors.IconTappedBackColor = Color.Transparent;
            // Unselected bottom icons are mid-grey, and the selected ones take the accent on the
            // next line.
            Colors.NavigationBottomIconsColor = Color.FromHex("#8C8C8C");
            Colors.NavigationBottomSelectedIconsColor = Colors.ForegroundAccent;

            Colors.RankProgress = Color.FromHex("#FF9300");
            Colors.RankProgressBackground = Color.FromHex("#C2C3C5");
            Colors.RankProgressCompleted = Color.FromHex("#4C9A5C");
            Colors.RankProgressUncompleted = Color.FromHex("#A6BD2E");
            Colors.RankProgressZero = Color.FromHex("#AA3F35");
            Colors.RankIconCompletedColor = Color.FromHex("#00FF00");
            Colors.RankIconUncompletedColor = Color.Black;

            Colors.AutoOrderStatusActive = Color.FromHex("#4CAF50");
            Colors.AutoOrderStatusInactive = Color.FromHex("#FF9800");
            Colors.AutoOrderStatusDeleted = Color.FromHex("#E53B37");

            Colors.OrderStatusPrinted = Color.FromHex("#4CAF50");
            Colors.OrderStatusPending = Color.FromHex("#FF9800");
            Colors.OrderStatusCancelled = Color.FromHex("#E53B37");
            Colors.OrderStatusShipped = Color.FromHex("#2196F3");
        }

        /// <summary>
        /// Created once at type initialization and not reassigned in this class, so every reader
        /// gets the same instance unless other code sets it.
        /// </summary>
        public static object SenderObject { get; set; } = new object();
    }
}

/*
 * Central catalogue of image sources, mostly SVG with a few PNG files. Each source holds only a
 * file name, which Xamarin resolves from the platform's bundled resources. Most members are
 * expression-bodied, so every read builds a new FileImageSource. Two reads never share one
 * instance, and changing a returned source's File affects only that copy. GifLoaderIcon and Logo
 * are the exceptions: plain static auto-properties that stay null until other code assigns them.
 */
using Xamarin.Forms;

namespace CyvaLio.Styles
{
    public static class Icons
    {
        #region Svg Icons
        /// <summary>
        /// Because of the =&gt; body, Icons.Dashboard == Icons.Dashboard compares two separate
        /// objects and is false; compare the File values instead.
        /// </summary>
        public static FileImageSource Dashboard => new FileImageSource() { File = "dash.svg" };

        /// <summary>
        /// File names need not match property names: CustomerWall loads "recact.svg", and the file
        /// name is the one that must exist.
        /// </summary>
        public static FileImageSource CustomerWall => new FileImageSource() { File = "recact.svg" };

        public static FileImageSource Commissions => new FileImageSource() { File = "commissions.svg" };

        public static FileImageSource Rank => new FileImageSource() { File = "rank.svg" };

        public static FileImageSource Leads => new FileImageSource() { File = "leads.svg" };

        public static FileImageSource QuickReports => new FileImageSource() { File = "quickreports.svg" };

        public static FileImageSource Logout => new FileImageSource() { File = "logout.svg" };

        public static FileImageSource News => new FileImageSource() { File = "news.svg" };

        /// <summary>
        /// Events is one of the PNG entries among the SVG icons, so the asset needs a PNG file.
        /// </summary>
        public static FileImageSource Events => new FileImageSource() { File = "events.png" };

        public static FileImageSource Enroll => new FileImageSource() { File = "enroll.svg" };

        public static FileImageSource Shop => new FileImageSource() { File = "shop.svg" };

        public static FileImageSource Orders => new FileImageSource() { File = "orders.svg" };

        /// <summary>
        /// AutoOrders loads "autoships2.svg", not a file named after the property.
        /// </summary>
        public static FileImageSource AutoOrders => new FileImageSource() { File = "autoships2.svg" };

        public static FileImageSource Settings => new FileImageSource() { File = "settings.svg" };

        public static FileImageSource Share => new FileImageSource() { File = "share.svg" };

        public static FileImageSource Edit => new FileImageSource() { File = "edit.svg" };

        public static FileImageSource Arrow => new FileImageSource() { File = "arrow.svg" };

        public static FileImageSource Arrow2 => new FileImageSource() { File = "arrow2.svg" };

        public static FileImageSource Complete => new FileImageSource() { File = "complete.svg" };

        public static FileImageSource Uncomplete => new FileImageSource() { File = "uncomplete.svg" };

        /// <summary>
        /// Complete2 loads "completed2.png", while its pair Uncomplete2 loads "uncomplete2.png";
        /// the two file names are not built the same way.
        /// </summary>
        public static FileImageSource Complete2 => new FileImageSource() { File = "completed2.png" };

        public static FileImageSource Uncomplete2 => new FileImageSource() { File = "uncomplete2.png" };

        public static FileImageSource Add => new FileImageSource() { File = "add.svg" };

        public static FileImageSource Sort => new FileImageSource() { File = "sort.svg" };

        public static FileImageSource Search => new FileImageSource() { File = "search.svg" };

        public static FileImageSource Download => new FileImageSource() { File = "download.svg" };

        public static FileImageSource CopyLink => new FileImageSource() { File = "copylink.svg" };

        public static FileImageSource Web => new FileImageSource() { File = "web.svg" };

        public static FileImageSource TouchID => new FileImageSource() { File = "touchid.svg" };

        public static FileImageSource FaceID => new FileImageSource() { File = "faceid.svg" };

        /// <summary>
        /// Dots loads "three_dots.svg".
        /// </summary>
        public static FileImageSource Dots => new FileImageSource() { File = "three_dots.svg" };

        /// <summary>
        /// Both checkbox states are PNG files, unlike the SVG Complete and Uncomplete icons.
        /// </summary>
        public static FileImageSource CheckboxOn => new FileImageSource() { File = "checkbox_on.png" };

        public static FileImageSource CheckboxOff => new FileImageSource() { File = "checkbox_off.png" };

        public static FileImageSource Play => new FileImageSource() { File = "play.svg" };
        #endregion

        #region General Purpose
        /// <summary>
        /// Unlike the icons above, this holds one shared instance set from outside; reading it
        /// before assignment gives null.
        /// </summary>
        public static FileImageSource GifLoaderIcon { get; set; }

        /// <summary>
        /// Also externally assigned and null until set.
        /// </summary>
        public static FileImageSource Logo { get; set; }

        /// <summary>
        /// Home and the two circle arrows use an "icon_" prefix in their file names.
        /// </summary>
        public static FileImageSource Home => new FileImageSource() { File = "icon_home.svg" };

        public static FileImageSource CircleLeft => new FileImageSource() { File = "icon_circle_left.svg" };

        public static FileImageSource CircleRight => new FileImageSource() { File = "icon_circle_right.svg" };

        public static FileImageSource Trash => new FileImageSource() { File = "trash.svg" };

        public static FileImageSource CreditCard => new FileImageSource() { File = "credit_card.svg" };

        public static FileImageSource Mail => new FileImageSource() { File = "mail.svg" };

        public static FileImageSource MapMarker => new FileImageSource() { File = "map_marker.svg" };

        public static FileImageSource Phone => new FileImageSource() { File = "phone.svg" };

        public static FileImageSource SMS => new FileImageSource() { File = "sms.svg" };

        public static FileImageSource User => new FileImageSource() { File = "user.svg" };

        public static FileImageSource Filter => new FileImageSource() { File = "filter.svg" };

        public static FileImageSource Close => new FileImageSource() { File = "close.svg" };
        #endregion
    }
}

namespace CyvaLio.Styles
{
    /// <summary>
    /// Font sizes for the user's font-size level, from -2 (smallest) to 2 (largest). Each level
    /// adds 1.5 to every size; level 0 is the default. Like Colors, the sizes raise no change
    /// event, so pages restyle on "ForceRefresh".
    /// </summary>
    public static class Fonts
    {
        public static double ExtraSmallSize { get; private set; }
        public static double SmallSize { get; private set; }
        public static double MediumSize { get; private set; }
        public static double LargeSize { get; private set; }
        public static double TitleViewFontSize { get; private set; }
        public static double ListHeaderFontSize { get; private set; }

        static Fonts()
        {
            SetFontSizeLevel(0);
        }

        /// <summary>
        /// At the ends of the slider the medium size is 12 and 18.
        /// </summary>
        public static void SetFontSizeLevel(double level)
        {
            var step = 1.5 * level;
            ExtraSmallSize = 11 + step;
            SmallSize = 13 + step;
            MediumSize = 15 + step;
            LargeSize = 19 + step;
            TitleViewFontSize = 17 + step;
            ListHeaderFontSize = 16 + step;
        }
    }
}

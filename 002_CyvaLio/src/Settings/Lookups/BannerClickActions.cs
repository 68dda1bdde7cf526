/*
 * String constants naming two banner click actions; each constant's value equals its own name.
 */
namespace CyvaLio.Settings.Lookups
{
    public static class BannerClickActions
    {
        public const string ExternalAppWebview = "ExternalAppWebview";
        public const string InternalWebViewNavigation = "InternalWebViewNavigation";
    }
}

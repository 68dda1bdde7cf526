namespace CyvaLio.ViewModels.SocialShare
{
    /// <summary>
    /// Interface Message to Xamarin.Social lets us pass parameters
    /// from the shared code to the individual platform
    /// </summary>
    public interface ISocialShare
    {
        /// <summary>
        /// Link and title are passed as separate strings.
        /// </summary>
        void ShareMe(string link, string title);
    }
}

using SyraRio;

namespace CyvaLio
{
    /// <summary>
    /// The signed-in client that view models reach through App.MobileApi. App replaces it on
    /// each token change, so callers must not keep a reference to it.
    /// </summary>
    public class MobileApiWrapper : SolneniaMobileApi
    {
        public MobileApiWrapper(string token, string url) : base(token, url)
        {
        }
    }
}

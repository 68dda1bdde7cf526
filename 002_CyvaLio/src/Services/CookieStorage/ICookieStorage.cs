/*
 * Clears every cookie, clears chosen keys for one domain asynchronously, or reads a domain's
 * cookies as a string-to-string dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyvaLio.Services.CookieStorage
{
    public interface ICookieStorage
    {
        void ClearAllCookies();

        Task ClearCookies(string domain, string[] keys);

        Dictionary<string, string> GetAllCookies(string domain);

    }
}

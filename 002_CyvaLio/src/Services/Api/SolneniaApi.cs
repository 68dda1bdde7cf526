/*
 * Hands out a new SolneniaWebService instance on every WebService() call.
 */
using CyvaLio.WebService;

namespace CyvaLio.Services.Api
{
    public static class SolneniaApi
    {
        public static SolneniaWebService WebService()
        {
            return new SolneniaWebService();
        }
    }
}

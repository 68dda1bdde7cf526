using Solnenia_MobileApiModels.AuthModels;

namespace CyvaLio.Utilities
{
    /// <summary>
    /// The member's region, from the country of their identity.
    /// </summary>
    public static class IdentityExtensions
    {
        public static bool IsAmericaCustomer(this Identity identity)
        {
            return identity.Country == "US" || identity.Country == "CA";
        }

        public static bool IsOceaniaCustomer(this Identity identity)
        {
            return identity.Country == "AU" || identity.Country == "NZ";
        }
    }
}

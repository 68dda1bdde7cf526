/*
 * Lists countries, and the regions of one country by its code.
 */
using Solnenia_MobileApiModels.ResponseModels;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IRegionsService
    {
        Task<CountryReply[]> GetCountries();
        Task<RegionsReply[]> GetRegions(string countryCode);
    }
}

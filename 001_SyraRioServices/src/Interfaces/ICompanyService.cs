/*
 * Company news, one news item by its ID, and the dashboard banners.
 */
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface ICompanyService
    {
        Task<GetCompanyNewsReply> GetCompanyNews();
        Task<GetCompanyNewsItemReply> GetCompanyNewsItem(int newsId);
        Task<List<BannerReply>> GetBanners();
    }
}

/*
 * Lists the report definitions of one category, given by its ID.
 */
using Solnenia_MobileApiModels.ResponseModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IReportingService
    {
        Task<List<ReportDefinitionReply>> GetReports(int categoryID);
    }
}

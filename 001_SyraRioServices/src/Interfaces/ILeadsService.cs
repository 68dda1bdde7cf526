/*
 * Reads, saves and deletes leads; a single lead is looked up by its Guid.
 */
using Solnenia_MobileApiModels.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface ILeadsService
    {
        Task<List<Lead>> GetLeads();
        Task<Lead> GetLead(Guid leadID);
        Task<bool> DeleteLead(Lead lead);
        Task<bool> SaveLead(Lead lead);
    }
}

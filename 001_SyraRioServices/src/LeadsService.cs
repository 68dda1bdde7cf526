using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.Shared;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// The signed-in member's leads. A non-success status gives an empty list, a null lead or
    /// false.
    /// </summary>
    public class LeadsService : ILeadsService
    {
        private readonly HttpClient _client;

        public LeadsService(HttpClient client)
        {
            _client = client;
        }

        public async Task<List<Lead>> GetLeads()
        {
            return await _client.GetJsonAsync<List<Lead>>("leads/getLeads") ?? new List<Lead>();
        }

        public async Task<Lead> GetLead(Guid leadID)
        {
            return await _client.GetJsonAsync<Lead>($"leads/getLead?leadID={leadID}");
        }

        public async Task<bool> DeleteLead(Lead lead)
        {
            return await _client.PostJsonAsync<bool>("leads/deleteLead", lead);
        }

        /// <summary>
        /// Adds the lead, or updates it when it has a LeadID.
        /// </summary>
        public async Task<bool> SaveLead(Lead lead)
        {
            return await _client.PostJsonAsync<bool>("leads/saveLead", lead);
        }
    }
}

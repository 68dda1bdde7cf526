/*
 * Asynchronously returns the contacts as a list of mobile contact models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaLio.Models;

namespace CyvaLio.Services.MobileContacts
{
    public interface IContactsList
    {
        Task<List<MobileContactModel>> GetContacts();
    }
}

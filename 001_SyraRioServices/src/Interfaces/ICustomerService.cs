/*
 * Customer profile, wall, billing, site, avatar, order and address calls. CustomerService
 * implements them over HTTP: reads fall back to empty lists or arrays where it adds a fallback,
 * and writes return false on a non-success status.
 */
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Models.Customers;
using CyvaLio.WebService;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface ICustomerService
    {
        Task<GetCustomersReply> GetCustomers(int customerID);
        Task<GetCustomerWallItemsReply> GetCustomerWallItems();
        Task<GetCustomerWallItemsReply> GetCustomerWallDownlineItems(int customerID);
        Task<GetCustomerBillingReply> GetCustomerBilling();
        Task<bool> UpdateCustomer(UpdateCustomerMobileRequest request);
        Task<bool> UpdateCustomerPayable(UpdateCustomerRequest request);
        Task<CustomerSite> GetCustomerSite(int customerID);
        Task<bool> SetCustomerAvatar(byte[] image);
        Task<bool> RemoveCustomerAvatar();
        /// <summary>
        /// page and rowCount go to the server as given; CustomerService checks neither.
        /// </summary>
        Task<OrderReply[]> GetOrders(int page, int rowCount);
        Task<AutoOrderReply[]> GetAutoOrders(int page, int rowCount);
        Task<bool> SetCustomerAddress(Address address);
    }
}

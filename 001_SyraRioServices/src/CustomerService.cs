using CyvaLio.Models.Customers;
using CyvaLio.WebService;
using SyraRio.Extensions;
using SyraRio.Interfaces;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using Solnenia_MobileApiModels.Shared;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// A non-success status gives a reply with empty lists, or false for the writes.
    /// </summary>
    public class CustomerService : ICustomerService
    {
        private readonly HttpClient _client;

        public CustomerService(HttpClient client)
        {
            _client = client;
        }

        public async Task<GetCustomersReply> GetCustomers(int customerID)
        {
            return await _client.GetJsonAsync<GetCustomersReply>($"customer/getCustomers?customerID={customerID}")
                ?? new GetCustomersReply { Customers = new CustomerReply[0] };
        }

        public async Task<GetCustomerWallItemsReply> GetCustomerWallItems()
        {
            return await _client.GetJsonAsync<GetCustomerWallItemsReply>("customer/getCustomerWallItems")
                ?? new GetCustomerWallItemsReply { CustomerWallItems = new CustomerWallItemReply[0] };
        }

        public async Task<GetCustomerWallItemsReply> GetCustomerWallDownlineItems(int customerID)
        {
            return await _client.GetJsonAsync<GetCustomerWallItemsReply>($"customer/getCustomerWallDownlineItems?customerID={customerID}")
                ?? new GetCustomerWallItemsReply { CustomerWallItems = new CustomerWallItemReply[0] };
        }

        /// <summary>
        /// An empty slot comes back as a null card.
        /// </summary>
        public async Task<GetCustomerBillingReply> GetCustomerBilling()
        {
            return await _client.GetJsonAsync<GetCustomerBillingReply>("customer/getCustomerBilling")
                ?? new GetCustomerBillingReply();
        }

        public async Task<bool> UpdateCustomer(UpdateCustomerMobileRequest request)
        {
            return await _client.PostJsonAsync<bool>("customer/updateCustomer", request);
        }

        /// <summary>
        /// A null PayableToName leaves the saved name as it is.
        /// </summary>
        public async Task<bool> UpdateCustomerPayable(UpdateCustomerRequest request)
        {
            return await _client.PostJsonAsync<bool>("customer/updateCustomerPayable", request);
        }

        public async Task<CustomerSite> GetCustomerSite(int customerID)
        {
            return await _client.GetJsonAsync<CustomerSite>($"customer/getCustomerSite?customerID={customerID}");
        }

        /// <summary>
        /// The signed-in member's new photo, sent as base64 in the JSON body.
        /// </summary>
        public async Task<bool> SetCustomerAvatar(byte[] image)
        {
            return await _client.PostJsonAsync<bool>("customer/setAvatar", new { Image = image });
        }

        public async Task<bool> RemoveCustomerAvatar()
        {
            return await _client.PostJsonAsync<bool>("customer/removeAvatar", new { });
        }

        /// <summary>
        /// The signed-in member's orders, newest first; page 1 is the first.
        /// </summary>
        public async Task<OrderReply[]> GetOrders(int page, int rowCount)
        {
            return await _client.GetJsonAsync<OrderReply[]>($"customer/getOrders?page={page}&rowCount={rowCount}") ?? new OrderReply[0];
        }

        public async Task<AutoOrderReply[]> GetAutoOrders(int page, int rowCount)
        {
            return await _client.GetJsonAsync<AutoOrderReply[]>($"customer/getAutoOrders?page={page}&rowCount={rowCount}") ?? new AutoOrderReply[0];
        }

        /// <summary>
        /// Saves one of the signed-in member's addresses, the one of its Type.
        /// </summary>
        public async Task<bool> SetCustomerAddress(Address address)
        {
            return await _client.PostJsonAsync<bool>("customer/setAddress", address);
        }
    }
}

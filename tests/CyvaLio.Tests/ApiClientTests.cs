using System.Linq;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.AuthModels;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.Shared;
using SyraRio;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The client of 001 against the server stand-in.
    /// </summary>
    public class ApiClientTests
    {
        /// <summary>
        /// Signs in through a client built from the URL alone, with no token, and returns the reply
        /// whose Token the signed-in client is then built with.
        /// </summary>
        static Task<LoginReply> SignIn(TestBackend backend, string user, string password) =>
            new SolneniaMobileApi(backend.Url).LoginService.Login(new LoginRequest { UserName = user, Password = password, AppBuildVersion = 1, Environment = EnvironmentType.Production });

        [Fact]
        public async Task SignedInClientReadsAndWritesTheCustomer()
        {
            // await using disposes the server when the test ends, whether it passes or fails.
            await using var backend = await TestBackend.StartAsync();
            var login = await SignIn(backend, "jcarter", "Secret123!");
            var api = new MobileApiWrapper(login.Token, backend.Url);

            var customer = (await api.CustomerService.GetCustomers(1001)).Customers.Single();
            Assert.Equal("Carter", customer.LastName);

            await api.CustomerService.UpdateCustomer(new UpdateCustomerMobileRequest
            {
                CustomerId = 1001, FirstName = "John", LastName = "Carter", Email = customer.Email, Phone = "+1 801 555 0000"
            });
            // Reading the customer again shows the update reached the server.
            Assert.Equal("+1 801 555 0000", (await api.CustomerService.GetCustomers(1001)).Customers.Single().Phone);

            var leads = await api.LeadsService.GetLeads();
            // Deleting the first lead shortens the list by one, and asking for that lead's id
            // afterwards gives null.
            Assert.True(await api.LeadsService.DeleteLead(leads[0]));
            Assert.Equal(leads.Count - 1, (await api.LeadsService.GetLeads()).Count);
            Assert.Null(await api.LeadsService.GetLead(leads[0].LeadID));
        }

        [Fact]
        public async Task WithoutAValidTokenTheClientGivesEmptyResults()
        {
            await using var backend = await TestBackend.StartAsync();
            // A token that no sign-in returned, so the server refuses every call below.
            var api = new SolneniaMobileApi("not-a-token", backend.Url);

            Assert.Empty(await api.LeadsService.GetLeads());
            Assert.Empty((await api.CustomerService.GetCustomers(1001)).Customers);
            Assert.Empty(await api.RegionsService.GetCountries());
            Assert.Null(await api.CompanyService.GetCompanyNewsItem(301));
            Assert.False(await api.LoginService.VerifyEmailExist("anna.bell@mail.example"));
        }
    }
}

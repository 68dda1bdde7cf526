using SyraRio.Interfaces;
using SyraRio.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SyraRio
{
    /// <summary>
    /// One HttpClient for every service, with the server address as BaseAddress and, when a token
    /// is given, the bearer token. The url-only client can sign in and refresh, nothing else.
    /// </summary>
    public class SolneniaMobileApi
    {
        public SolneniaMobileApi(string url) : this(null, url)
        {
        }

        public SolneniaMobileApi(string token, string url)
        {
            // Without the trailing slash the relative paths would replace the last segment of url.
            var client = new HttpClient { BaseAddress = new Uri(url.EndsWith("/") ? url : url + "/") };
            if (!string.IsNullOrEmpty(token))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            LoginService = new LoginService(client);
            CustomerService = new CustomerService(client);
            AccountService = new AccountService(client);
            RegionsService = new RegionsService(client);
            LeadsService = new LeadsService(client);
            CompanyService = new CompanyService(client);
            RanksService = new RanksService(client);
            CommissionsService = new CommissionsService(client);
            ReportingService = new ReportingService(client);
            PaymentService = new PaymentService(client);
            PushNotificationService = new PushNotificationService(client);
            MediaService = new MediaService(client);
            ChallengeService = new ChallengeService(client);
        }

        public ILoginService LoginService { get; }
        public ICustomerService CustomerService { get; }
        public IAccountService AccountService { get; }
        public IRegionsService RegionsService { get; }
        public ILeadsService LeadsService { get; }
        public ICompanyService CompanyService { get; }
        public IRanksService RanksService { get; }
        public ICommissionsService CommissionsService { get; }
        public IReportingService ReportingService { get; }
        public IPaymentService PaymentService { get; }
        public IPushNotificationService PushNotificationService { get; }
        public IMediaService MediaService { get; }
        public IChallengeService ChallengeService { get; }
    }
}

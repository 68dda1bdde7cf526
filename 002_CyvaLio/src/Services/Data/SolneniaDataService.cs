/*
 * Implements the app's data service by passing each request to the signed-in API client and
 * reshaping the replies into app models. Every call goes through the Api property, so a request
 * uses whichever client App holds when it starts. Most methods await one service call and turn the
 * result into an array. A few do more: they merge real-time and paid commissions, flag the first
 * and last rank, turn the two card slots into payment methods, and build a customer with its three
 * addresses and, on request, its enroller and sponsor.
 */
using System.Linq;
using System.Threading.Tasks;

using Solnenia_MobileApiModels.Shared;
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;

using CyvaLio.Models;
using CyvaLio.Models.Commissions;
using CyvaLio.Models.Commissions.Interfaces;
using CyvaLio.Models.PaymentMethods;
using CyvaLio.Models.Ranks;
using CyvaLio.Models.Customers;
using CyvaLio.WebService;

namespace CyvaLio.Services.Data
{
    /// <summary>
    /// IDataService over the signed-in client. App creates it before anyone signs in, so every
    /// call reads App.MobileApi anew.
    /// </summary>
    public class SolneniaDataService : IDataService
    {
        /// <summary>
        /// Expression-bodied, so App.MobileApi is read on every access. A call already awaiting its
        /// reply keeps the client it started with, even if App replaces it meanwhile.
        /// </summary>
        static MobileApiWrapper Api => App.MobileApi;

        /// <summary>
        /// The real-time commissions first, then the first page of the paid ones.
        /// </summary>
        public async Task<ICommission[]> GetCustomerCommissionsAsync(int customerID)
        {
            // The two requests run one after the other, not in parallel. If either throws, the
            // exception reaches the caller and nothing is returned.
            var realTime = await GetCustomerRealTimeCommissionsAsync(customerID);
            var historical = await GetCustomerHistoricalCommissionsAsync(customerID);
            // Cast lifts the real-time array to ICommission so that Concat can append the
            // historical array, which was fetched with page left at its default of 0.
            return realTime.Cast<ICommission>().Concat(historical).ToArray();
        }

        public async Task<RealTimeCommission[]> GetCustomerRealTimeCommissionsAsync(int customerID)
        {
            return (await Api.CommissionsService.GetRealTimeCommissions(customerID)).ToArray();
        }

        /// <summary>
        /// Pages here default to 0, whereas GetDownlineRankScores defaults to page 1.
        /// </summary>
        public async Task<HistoricalCommission[]> GetCustomerHistoricalCommissionsAsync(int customerID, int page = 0)
        {
            return (await Api.CommissionsService.GetHistoricalCommissions(customerID, page)).ToArray();
        }

        public async Task<HistoricalCommissionBonus[]> GetCustomerHistoricalCommissionBonusesAsync(int customerID, int commissionRunID)
        {
            return (await Api.CommissionsService.GetHistoricalCommissionBonuses(customerID, commissionRunID)).ToArray();
        }

        public async Task<Rank> GetRankAsync(int rankID)
        {
            // Fetches the whole rank list on each call and returns the first rank whose RankID
            // matches, or null when none does. For example, asking for an ID absent from the list
            // gives null.
            return (await GetRanksAsync()).FirstOrDefault(r => r.RankID == rankID);
        }

        public async Task<Rank[]> GetRanksAsync()
        {
            return (await Api.RanksService.GetRanks()).ToArray();
        }

        public string GetRankDescription(int rankID, int customerType)
        {
            // Synchronous, with no server call: the description comes from the local Ranks lookup,
            // keyed by both the rank and the customer type.
            return CyvaLio.Settings.Lookups.Ranks.GetDescription(rankID, customerType);
        }

        public async Task<Rank> GetCustomerPaidRankAsync(int customerID, int periodTypeID, int? periodID = null)
        {
            // A null periodID is handed to the service unchanged.
            return await Api.RanksService.GetCustomerPaidRank(customerID, periodTypeID, periodID);
        }

        public async Task<CustomerRankQualification> GetCustomerRankQualificationsAsync(int customerID, int rankID)
        {
            return await Api.RanksService.GetCustomerRankQualifications(customerID, rankID);
        }

        public async Task<CustomerRankScore[]> GetDownlineRankScores(int customerID, int page = 1, int rowcount = 50)
        {
            return (await Api.RanksService.GetDownlineRankScores(customerID, page, rowcount)).ToArray();
        }

        /// <summary>
        /// The ranks in the server's ascending order, the first and the last one flagged.
        /// </summary>
        public async Task<CustomerRankProgress[]> GetCustomerRanksProgress(int customerID)
        {
            // The flags are set on the rank objects the service returned. With a single rank,
            // index 0 is also the last one, so that rank gets both flags.
            var ranks = (await Api.RanksService.GetCustomerRanksProgress(customerID)).ToArray();
            // Without this check, an empty reply would index ranks[0] and ranks[-1].
            if (ranks.Length > 0)
            {
                ranks[0].IsFirst = true;
                ranks[ranks.Length - 1].IsLast = true;
            }
            return ranks;
        }

        public Task<CustomerRankProgress[]> TestCustomerRanksProgress(int customerID)
        {
            // Returns exactly what GetCustomerRanksProgress returns; it only forwards the call.
            return GetCustomerRanksProgress(customerID);
        }

        /// <summary>
        /// The cards on file of the signed-in member; an empty slot gives no card.
        /// </summary>
        public async Task<IPaymentMethod[]> GetCustomerPaymentMethodsAsync(int customerID)
        {
            // customerID is not used: GetCustomerBilling takes no argument, so the cards are those
            // of the client's signed-in account.
            var billing = await Api.CustomerService.GetCustomerBilling();
            // The primary card comes before the secondary one. The Where drops a null slot, so the
            // result holds zero, one or two cards.
            return new[] { billing.PrimaryCreditCard, billing.SecondaryCreditCard }
                .Where(c => c != null)
                .Select(c => (IPaymentMethod)new CreditCard((AccountCreditCardType)c.CreditCardType)
                {
                    // The card type is cast from the reply's value to AccountCreditCardType.
                    // CardNumber takes the server's display form of the number, not the full
                    // number.
                    NameOnCard = c.BillingName,
                    CardNumber = c.CreditCardNumberDisplay,
                    ExpirationMonth = c.ExpirationMonth,
                    ExpirationYear = c.ExpirationYear,
                    BillingAddress = new CyvaLio.Models.Addresses.Address
                    {
                        Address1 = c.BillingAddress,
                        Address2 = c.BillingAddress2,
                        City = c.BillingCity,
                        State = c.BillingState,
                        Zip = c.BillingZip,
                        Country = c.BillingCountry
                    }
                })
                .ToArray();
        }

        /// <summary>
        /// Null when the server has no such customer.
        /// </summary>
        public async Task<Customer> GetCustomerAsync(int customerID, bool includeEnroller = false, bool includeSponsor = false)
        {
            // Only the first customer of the reply is used.
            var reply = (await Api.CustomerService.GetCustomers(customerID)).Customers.FirstOrDefault();
            if (reply == null)
            {
                return null;
            }

            // RankDescription comes from the local lookup, using the rank and customer type of the
            // reply. Each of the three addresses may come back null from ToAddress.
            var customer = new Customer
            {
                CustomerID = reply.CustomerId,
                FirstName = reply.FirstName,
                LastName = reply.LastName,
                NameSuffix = reply.NameSuffix,
                Company = reply.Company,
                Email = reply.Email,
                Phone = reply.Phone,
                Phone2 = reply.Phone2,
                MobilePhone = reply.MobilePhone,
                PayableType = reply.PayableType,
                PayableToName = reply.PayableToName,
                CustomerTypeID = reply.CustomerType,
                RankID = reply.RankId,
                Rank = new Rank { RankID = reply.RankId, RankDescription = CyvaLio.Settings.Lookups.Ranks.GetDescription(reply.RankId, reply.CustomerType) },
                EnrollerID = reply.EnrollerId,
                SponsorID = reply.SponsorId,
                Field1 = reply.Field1,
                MainAddress = ToAddress(AddressType.Main, reply.MainAddress1, reply.MainAddress2, reply.MainCity, reply.MainState, reply.MainZip, reply.MainCountry),
                MailAddress = ToAddress(AddressType.Mail, reply.MailAddress1, reply.MailAddress2, reply.MailCity, reply.MailState, reply.MailZip, reply.MailCountry),
                OtherAddress = ToAddress(AddressType.Other, reply.OtherAddress1, reply.OtherAddress2, reply.OtherCity, reply.OtherState, reply.OtherZip, reply.OtherCountry)
            };
            // The enroller and sponsor are loaded with the default false flags, so the recursion
            // stops after one level and their own enroller and sponsor stay unset. An ID of 0 or
            // less is treated as none, and each lookup is a further sequential request.
            if (includeEnroller && reply.EnrollerId > 0)
            {
                customer.Enroller = await GetCustomerAsync(reply.EnrollerId);
            }
            if (includeSponsor && reply.SponsorId > 0)
            {
                customer.Sponsor = await GetCustomerAsync(reply.SponsorId);
            }
            return customer;
        }

        /// <summary>
        /// An address without a first line is left out.
        /// </summary>
        static Address ToAddress(AddressType type, string address1, string address2, string city, string state, string zip, string country)
        {
            // Only the first line decides. An address with a city and a zip but an empty Address1
            // still gives null.
            if (string.IsNullOrEmpty(address1))
            {
                return null;
            }
            return new Address { Type = type, Address1 = address1, Address2 = address2, City = city, State = state, Zip = zip, Country = country };
        }

        public async Task UpdateCustomerAsync(UpdateCustomerRequest request)
        {
            // The request goes to the service's payable update only.
            await Api.CustomerService.UpdateCustomerPayable(request);
        }

        public async Task<CustomerSite> GetCustomerSiteAsync(int customerID)
        {
            return await Api.CustomerService.GetCustomerSite(customerID);
        }

        public async Task SetAccountDirectDepositAsync(SetAccountDirectDepositMobileRequest directdepositrequest)
        {
            await Api.AccountService.SetAccountDirectDeposit(directdepositrequest);
        }

        public async Task<bool> SetAccountCreditCardTokenAsync(SetAccountCreditCardTokenMobileRequest request)
        {
            // The service's boolean is passed back unchanged, unlike the direct-deposit and
            // checking setters, which return nothing.
            return await Api.AccountService.SetAccountCreditCardToken(request);
        }

        public async Task SetAccountCheckingAsync(SetAccountCheckingMobileRequest request)
        {
            await Api.AccountService.SetAccountChecking(request);
        }
    }
}

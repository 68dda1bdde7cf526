/*
 * Account operations: a QR image, direct-deposit details and three writes that report success as a
 * bool. AccountService implements them over HTTP, where a non-success status makes the bool false.
 */
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.ResponseModels;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IAccountService
    {
        Task<byte[]> GetQR(string url, string background, string foreground);
        Task<GetAccountDirectDepositReply> GetAccountDirectDeposit();
        Task<bool> SetAccountDirectDeposit(SetAccountDirectDepositMobileRequest request);
        Task<bool> SetAccountCreditCardToken(SetAccountCreditCardTokenMobileRequest request);
        Task<bool> SetAccountChecking(SetAccountCheckingMobileRequest request);
    }
}

/*
 * Sign-in, token refresh, server-built addresses and an email check; LoginService implements each
 * as one HTTP call.
 */
using Solnenia_MobileApiModels.AuthModels;
using Solnenia_MobileApiModels.Shared;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface ILoginService
    {
        Task<LoginReply> Login(LoginRequest request);
        Task<LoginReply> Refresh(RefreshTokenRequest request);
        /// <summary>
        /// Leaving out customerID sends 0.
        /// </summary>
        Task<string> GetSilentLoginUrl(SilentLoginAction action, int customerID = 0);
        Task<string> GetEnrollmentUrl(int customerID, EnrollmentType enrollmentType);
        Task<bool> VerifyEmailExist(string email);
    }
}

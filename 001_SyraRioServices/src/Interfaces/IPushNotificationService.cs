/*
 * Registers for push notifications, returning the registration reply.
 */
using Solnenia_MobileApiModels.ResponseModels;
using System.Threading.Tasks;

namespace SyraRio.Interfaces
{
    public interface IPushNotificationService
    {
        Task<PushNotificationRegistrationReply> Register();
    }
}

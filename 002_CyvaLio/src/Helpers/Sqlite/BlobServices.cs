using System.Threading.Tasks;
using CyvaLio.Services.PushNotification;

namespace CyvaLio.Helpers.Sqlite
{
    /// <summary>
    /// Data kept for later in the app's store; its expired entries go with BlobDb.Purge(false).
    /// </summary>
    public class DataCacheService
    {
        readonly BlobDb _db;

        public DataCacheService(BlobDb db)
        {
            _db = db;
        }
    }

    /// <summary>
    /// The inbox of the notifications received.
    /// </summary>
    public class PushNotificationService
    {
        readonly BlobDb _db;

        public PushNotificationService(BlobDb db)
        {
            _db = db;
        }

        public Task PutAsync(PushNotificationData notification)
        {
            return _db.AddNotification(notification);
        }
    }
}

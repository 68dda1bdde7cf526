/*
 * Tests BlobDb directly, with no app or backend running, on a new app folder for each test. One
 * test follows the saved sign-in under the "AuthRes" key across two BlobDb instances on the same
 * file, and through Purge(false), Purge(true) and RemoveAuth. The other stores notifications
 * through PushNotificationService and reads them back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyvaLio.Helpers.Sqlite;
using CyvaLio.Services.PushNotification;
using Solnenia_MobileApiModels.AuthModels;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// The app's SQLite store: the saved sign-in and the notification inbox.
    /// </summary>
    public class StorageTests
    {
        /// <summary>
        /// SlidingExpiration is five minutes in the past, so the test also shows that an expired
        /// sign-in survives Purge(false).
        /// </summary>
        static LoginReply Auth(string refreshToken) => new LoginReply
        {
            Identity = new Identity { CustomerID = 1001, FirstName = "John", LastName = "Carter" },
            Token = "t",
            RefreshToken = refreshToken,
            SlidingExpiration = DateTime.Now.AddMinutes(-5)
        };

        [Fact]
        public async Task SavedSignInIsReplacedAndOutlivesTheStartupPurge()
        {
            // A new folder gives this test an empty database, which the first null check relies
            // on.
            AppFolder.UseNew();
            using (var db = new BlobDb())
            {
                Assert.Null(await db.GetAuthBlobByKey("AuthRes"));
                await db.AddAuthBlob("AuthRes", Auth("first"));
                // A second add under the same key replaces the first, so "second" is what is read
                // back.
                await db.AddAuthBlob("AuthRes", Auth("second"));
            }

            // A new instance, as at the next cold start, on the same file.
            using (var db = new BlobDb())
            {
                db.Purge(false);
                var blob = await db.GetAuthBlobByKey("AuthRes");
                Assert.Equal("second", blob.RefreshToken);
                // Data holds the reply as JSON, and CustomerName joins first and last name with a
                // space.
                Assert.Contains("\"RefreshToken\":\"second\"", blob.Data);
                Assert.Equal("John Carter", blob.CustomerName);

                db.Purge(true);
                Assert.Null(await db.GetAuthBlobByKey("AuthRes"));

                await db.AddAuthBlob("AuthRes", Auth("third"));
                // RemoveAuth clears even a blob added just before it.
                await db.RemoveAuth();
                Assert.Null(await db.GetAuthBlobByKey("AuthRes"));
            }
        }

        [Fact]
        public async Task NotificationsAreKeptUntilDeleted()
        {
            AppFolder.UseNew();
            using (var db = new BlobDb())
            {
                var inbox = new PushNotificationService(db);
                // The MessageAction string "orderaction" is read back below as
                // MessageActionType.OrderAction.
                await inbox.PutAsync(new PushNotificationData { Title = "Order shipped", Message = "50012", MessageAction = "orderaction", CreatedDate = DateTime.Now });
                await inbox.PutAsync(new PushNotificationData { Title = "Welcome", CreatedDate = DateTime.Now.AddDays(-1) });

                // The notifications are sorted by CreatedDate, since the store's order is not
                // asserted; "Welcome" is a day older.
                var stored = (await db.GetNotifications()).OrderBy(n => n.CreatedDate).ToList();
                Assert.Equal(new[] { "Welcome", "Order shipped" }, stored.Select(n => n.Title));
                Assert.Equal(MessageActionType.OrderAction, stored[1].MessageActionType);

                await db.DeleteNotifications();
                Assert.Empty(await db.GetNotifications());
            }
        }
    }
}

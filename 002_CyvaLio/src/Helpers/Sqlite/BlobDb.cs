using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CyvaLio.Models;
using CyvaLio.Services.PushNotification;
using Newtonsoft.Json;
using Solnenia_MobileApiModels.AuthModels;
using SQLite;

namespace CyvaLio.Helpers.Sqlite
{
    /// <summary>
    /// The app's SQLite store in its local data folder: the saved sign-in and other blobs, and the
    /// notifications received. Each instance has its own connection, so disposing a short-lived
    /// one leaves App.DbContext working.
    /// </summary>
    public class BlobDb : IDisposable
    {
        const string AuthKey = "AuthRes";

        readonly SQLiteConnection _connection;

        public BlobDb()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            _connection = new SQLiteConnection(Path.Combine(folder, "CyvaLio.db3"));
            _connection.CreateTable<BlobData>();
            _connection.CreateTable<PushNotificationData>();
        }

        /// <summary>
        /// Null when nothing is stored under the key.
        /// </summary>
        public Task<BlobData> GetAuthBlobByKey(string key)
        {
            return Task.FromResult(_connection.Table<BlobData>().Where(b => b.Key == key).FirstOrDefault());
        }

        /// <summary>
        /// Replaces whatever was stored under the key with the sign-in as JSON.
        /// </summary>
        public Task AddAuthBlob(string key, LoginReply auth)
        {
            _connection.RunInTransaction(() =>
            {
                _connection.Execute("DELETE FROM BlobData WHERE Key = ?", key);
                _connection.Insert(new BlobData
                {
                    Key = key,
                    Data = JsonConvert.SerializeObject(auth),
                    CustomerName = $"{auth.Identity?.FirstName} {auth.Identity?.LastName}",
                    CreatedDate = DateTime.Now,
                    ExpireDate = auth.SlidingExpiration,
                    RefreshToken = auth.RefreshToken
                });
            });
            return Task.CompletedTask;
        }

        public Task RemoveAuth()
        {
            _connection.Execute("DELETE FROM BlobData WHERE Key = ?", AuthKey);
            return Task.CompletedTask;
        }

        /// <summary>
        /// all drops every blob. Otherwise only the expired ones go, and the saved sign-in stays
        /// whatever its expiry, because its refresh token outlives it.
        /// </summary>
        public void Purge(bool all)
        {
            if (all)
            {
                _connection.DeleteAll<BlobData>();
            }
            else
            {
                _connection.Execute("DELETE FROM BlobData WHERE Key <> ? AND ExpireDate < ?", AuthKey, DateTime.Now);
            }
        }

        public Task AddNotification(PushNotificationData notification)
        {
            _connection.Insert(notification);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<PushNotificationData>> GetNotifications()
        {
            return Task.FromResult<IEnumerable<PushNotificationData>>(_connection.Table<PushNotificationData>().ToList());
        }

        public Task DeleteNotifications()
        {
            _connection.DeleteAll<PushNotificationData>();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}

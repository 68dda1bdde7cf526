/*
 * Stores, reads and deletes string values by key in the app's preferences file named
 * secure_storage.
 */
using Android.App;
using Android.Content;
using CyvaLio.Services.SecureStorage;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.SecureStorage.SecureStorage))]
namespace CyvaLio.Droid.Services.SecureStorage
{
    /// <summary>
    /// Values in the app's private preferences, which no other app can read.
    /// </summary>
    public class SecureStorage : ISecureStorage
    {
        static ISharedPreferences Preferences => Application.Context.GetSharedPreferences("secure_storage", FileCreationMode.Private);

        /// <summary>
        /// Set and Remove write through Commit and return its success flag; Get returns null for a
        /// missing key.
        /// </summary>
        public bool Set(string key, string value) => Preferences.Edit().PutString(key, value).Commit();

        public string Get(string key) => Preferences.GetString(key, null);

        public bool Remove(string key) => Preferences.Edit().Remove(key).Commit();
    }
}

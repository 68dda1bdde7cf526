using System;
using CyvaLio.Services.Biometric;
using CyvaLio.Services.SecureStorage;
using Xamarin.Forms;

namespace CyvaLio.Helpers
{
    /// <summary>
    /// Signing in with a fingerprint or face: the credentials of the last sign-in are kept in the
    /// platform's secure storage, and handed back once the device has recognised the user.
    /// </summary>
    public class BiometricLoginHelper
    {
        const string UsernameKey = "BiometricUsername";
        const string PasswordKey = "BiometricPassword";

        readonly IBiometricAuthentication _biometric = DependencyService.Get<IBiometricAuthentication>();
        readonly ISecureStorage _storage = DependencyService.Get<ISecureStorage>();

        public bool IsBiometricLoginActivated => SettingsHelper.Read("BiometricLoginActivated", false);

        public bool IsBiometricAvailable
        {
            get
            {
                if (!_biometric.IsInitialized)
                {
                    _biometric.Init();
                }
                return _biometric.IsAvailable;
            }
        }

        public BiometricType BiometricType => IsBiometricAvailable ? _biometric.BiometricType : BiometricType.None;

        public string SavedUsername => _storage.Get(UsernameKey);

        public void ActivateBiometricLogin(string username, string password)
        {
            _storage.Set(UsernameKey, username);
            _storage.Set(PasswordKey, password);
            SettingsHelper.Write("BiometricLoginActivated", true);
        }

        public void DesactivateBiometricLogin()
        {
            _storage.Remove(UsernameKey);
            _storage.Remove(PasswordKey);
            SettingsHelper.Write("BiometricLoginActivated", false);
        }

        /// <summary>
        /// Asks the device to recognise the user; only when it does, onSuccess gets the stored
        /// user name and password.
        /// </summary>
        public void Authenticate(string reason, Action<string, string> onSuccess)
        {
            _biometric.Authenticate(reason, result =>
            {
                if (result == BiometricStatusResult.Succeeded)
                {
                    onSuccess(_storage.Get(UsernameKey), _storage.Get(PasswordKey));
                }
            });
        }
    }
}

/*
 * Runs fingerprint authentication behind a bottom-sheet dialog. BiometricAuthentication must be
 * initialized before its availability checks or Authenticate run. Authenticate builds a cipher
 * from an Android keystore key that requires user authentication, wraps it in a crypto object,
 * shows the dialog and starts a scan. AuthenticationCallbackHelper receives the system callbacks,
 * maps them to BiometricStatusResult values for the caller and forwards them to the dialog through
 * IAuthCallback. The dialog updates its instruction text and, when dismissed before a success,
 * cancels the scan through the helper.
 */
using Android.Content.PM;
using Android.Hardware.Fingerprints;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Security;
using Android.Security.Keystore;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.Hardware.Fingerprint;
using Java.IO;
using Java.Security;
using Java.Security.Cert;
using Java.Security.Spec;
using Javax.Crypto;
using CyvaLio.Services.Biometric;
using Plugin.CurrentActivity;
using System;
using System.Text;
using View = Android.Views.View;
using AndroidX.Core.OS;
using Android.App;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomSheet;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.Biometric.BiometricAuthentication))]
namespace CyvaLio.Droid.Services.Biometric
{
    /// <summary>
    /// Supplies the cipher for a fingerprint scan, creating the named keystore key on first use and
    /// recreating it once if the system has invalidated it.
    /// </summary>
    public class CryptoObjectHelper
    {
        private static readonly string KEYSTORE_NAME = "AndroidKeyStore";
        private static readonly string KEY_ALGORITHM = "AES";
        private static readonly string BLOCK_MODE = "CBC";
        private static readonly string ENCRYPTION_PADDING = "PKCS7Padding";
        /// <summary>
        /// Evaluates to AES/CBC/PKCS7Padding, which matches the block mode and padding the key is
        /// generated with in CreateKey.
        /// </summary>
        private static readonly string TRANSFORMATION = KEY_ALGORITHM + "/"
                                                                     + BLOCK_MODE + "/"
                                                                     + ENCRYPTION_PADDING;
        private readonly string _keyName;
        private readonly KeyStore _keyStore;

        public CryptoObjectHelper(string keyname)
        {
            _keyName = keyname;
            _keyStore = KeyStore.GetInstance(KEYSTORE_NAME);
            // The keystore must be loaded before any lookup; this provider takes no input stream,
            // hence null.
            _keyStore.Load(null);
        }

        public FingerprintManagerCompat.CryptoObject BuildCryptoObject()
        {
            return new FingerprintManagerCompat.CryptoObject(CreateCipher());
        }

        /// <summary>
        /// retry allows one recovery: an invalidated key is deleted and the call repeats with retry
        /// false, so GetKey generates a fresh key; a second invalidation ends in CipherException
        /// instead of looping.
        /// </summary>
        private Javax.Crypto.Cipher CreateCipher(bool retry = true)
        {
            IKey key = GetKey();

            Javax.Crypto.Cipher cipher = Javax.Crypto.Cipher.GetInstance(TRANSFORMATION);
            try
            {
                // Init is where KeyPermanentlyInvalidatedException surfaces when the system has
                // invalidated the stored key.
                cipher.Init(Javax.Crypto.CipherMode.WrapMode, key);
            }
            catch (KeyPermanentlyInvalidatedException e)
            {
                _keyStore.DeleteEntry(_keyName);
                if (retry)
                {
                    return CreateCipher(false);
                }
                else
                {
                    throw new CipherException(e);
                }
            }
            catch (Exception e)
            {
                // Every other failure is wrapped so callers see one exception type.
                throw new CipherException(e);
            }

            return cipher;
        }

        private IKey GetKey()
        {
            if (!_keyStore.IsKeyEntry(_keyName))
                CreateKey();

            // Keystore keys take no password, so null is passed.
            return _keyStore.GetKey(_keyName, null);
        }

        private void CreateKey()
        {
            // Requiring user authentication ties each use of a cipher built from this key to a
            // successful scan.
            KeyGenParameterSpec keyGenParameterSpec = new KeyGenParameterSpec.Builder(_keyName, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                                                        .SetBlockModes(BLOCK_MODE)
                                                        .SetEncryptionPaddings(ENCRYPTION_PADDING)
                                                        .SetUserAuthenticationRequired(true)
                                                        .Build();

            // Generating through the AndroidKeyStore provider stores the key under _keyName, where
            // GetKey later finds it.
            KeyGenerator keyGenerator = KeyGenerator.GetInstance(KEY_ALGORITHM, KEYSTORE_NAME);
            keyGenerator.Init(keyGenParameterSpec);
            keyGenerator.GenerateKey();
        }
    }

    public class CipherException : Exception
    {
        public CipherException() : base("Could not create the cipher for fingerprint authentication.")
        {
        }

        public CipherException(Exception e) : base("Could not create the cipher for fingerprint authentication.", e)
        {
        }
    }

    public class BiometricAuthentication : IBiometricAuthentication
    {
        private FingerprintManagerCompat _fingerprintManager;
        private KeyguardManager _keyguardManager;
        private AndroidX.Core.OS.CancellationSignal _cancellationSignal;

        /// <summary>
        /// Set only by Init; GetAvailability, and through it IsAvailable, throw until Init has run.
        /// </summary>
        public bool IsInitialized { get; set; }

        public bool IsAvailable => GetAvailability() == BiometricAvailability.Available;

        public BiometricType BiometricType { get; private set; }

        public void Init()
        {
            _fingerprintManager = FingerprintManagerCompat.From(CrossCurrentActivity.Current.Activity);
            _keyguardManager = (KeyguardManager)CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.KeyguardService);
            IsInitialized = true;
            // The type reflects only whether a sensor exists, not whether fingers are enrolled or
            // permission is held.
            BiometricType = _fingerprintManager.IsHardwareDetected ? BiometricType.Fingerprint : BiometricType.None;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned. For example, a device
        /// with a sensor, no enrolled fingers and no secure lock screen reports NoFingerprints, not
        /// NoSecuredDevice.
        /// </summary>
        public BiometricAvailability GetAvailability()
        {
            BiometricAvailability result = BiometricAvailability.Available;

            if (!IsInitialized)
                throw new BiometricInitializException();

            // Fingerprint APIs need API level 23 (M), so older systems stop here before any
            // manager call.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return BiometricAvailability.NoOSVersionSupported;
            }

            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, "android.permission.USE_FINGERPRINT") != Android.Content.PM.Permission.Granted)
            {
                return BiometricAvailability.NoPermission;
            }

            if (!_fingerprintManager.IsHardwareDetected)
            {
                return BiometricAvailability.NoHardware;
            }

            if (!_fingerprintManager.HasEnrolledFingerprints)
            {
                return BiometricAvailability.NoFingerprints;
            }
            if (!_keyguardManager.IsKeyguardSecure)
            {
                return BiometricAvailability.NoSecuredDevice;
            }

            return result;
        }

        public void Authenticate(string reason, Action<BiometricStatusResult> result)
        {
            if (!IsInitialized)
                throw new BiometricInitializException();
            // Both checks throw rather than report through result, so callers see these cases as
            // exceptions.
            if (!IsAvailable)
                throw new BiometricNotAvailableException();


            try
            {
                var cryptoWrapper = new CryptoObjectHelper(CrossCurrentActivity.Current.AppContext.PackageName + ".fingerprint_auth");
                // Built before the dialog shows, so a failure here leaves no dialog open.
                var cryptoObject = cryptoWrapper.BuildCryptoObject();
                var callbackHelper = new AuthenticationCallbackHelper(_fingerprintManager, result);
                var newFragment = FingerprintDialogFragment.GetInstance(reason);
                newFragment.AuthCallbackHelper = callbackHelper;
                // The helper is attached before Show so a dismissal can cancel the scan. If the
                // current activity is not an AppCompatActivity, the cast gives null and the
                // resulting exception is reported as Error.
                newFragment.Show((CrossCurrentActivity.Current.Activity as AppCompatActivity).SupportFragmentManager, "fingerprint_fragment");
                // Set before StartListening, so every scan callback can reach the dialog.
                callbackHelper.CustomCallback = newFragment;
                callbackHelper.StartListening(cryptoObject);
            }
            catch (Exception ex)
            {
                // Any failure after the checks, including CipherException, reaches the caller as
                // Error instead of an exception.
                result.Invoke(BiometricStatusResult.Error);
            }
        }
    }

    /// <summary>
    /// Bridges one scan: each system callback first reports a BiometricStatusResult to the caller's
    /// action, then updates the dialog when one is attached.
    /// </summary>
    public class AuthenticationCallbackHelper : FingerprintManagerCompat.AuthenticationCallback
    {
        private FingerprintManagerCompat _fingerprintManager;
        AndroidX.Core.OS.CancellationSignal _cancellationSignal;
        private Action<BiometricStatusResult> _callbackResult;
        public AuthenticationCallbackHelper.IAuthCallback CustomCallback { get; set; }
        public AuthenticationCallbackHelper(FingerprintManagerCompat fingerprintManager, Action<BiometricStatusResult> callbackResult)
        {
            _callbackResult = callbackResult;
            _fingerprintManager = fingerprintManager;
        }

        public void StartListening(FingerprintManagerCompat.CryptoObject cryptoObject)
        {
            _cancellationSignal = new AndroidX.Core.OS.CancellationSignal();
            // The signal is kept so StopListening can cancel this scan.
            _fingerprintManager.Authenticate(cryptoObject, 0, _cancellationSignal, this, null);
        }

        public void StopListening()
        {
            if (_cancellationSignal != null)
            {
                _cancellationSignal.Cancel();
                // Clearing the field makes further calls do nothing.
                _cancellationSignal = null;
            }
        }

        public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
        {
            // The caller hears of the success before the dialog closes itself in OnSuccess.
            _callbackResult.Invoke(BiometricStatusResult.Succeeded);
            if (CustomCallback != null)
                CustomCallback.OnSuccess();
        }

        public override void OnAuthenticationFailed()
        {
            // A finger was read but not recognized; the scan keeps running, so the dialog only
            // changes its text.
            _callbackResult.Invoke(BiometricStatusResult.Failed);
            if (CustomCallback != null)
                CustomCallback.OnFailed();
        }

        /// <summary>
        /// An error ends the scan. Lockout maps to TooManyAttempts, system or user cancellation to
        /// Canceled, and everything else to Error.
        /// </summary>
        public override void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
        {
            BiometricStatusResult errorResult;
            switch ((FingerprintState)errMsgId)
            {
                case FingerprintState.ErrorLockout:
                    errorResult = BiometricStatusResult.TooManyAttempts;
                    break;
                case FingerprintState.ErrorCanceled:
                case FingerprintState.ErrorUserCanceled:
                    errorResult = BiometricStatusResult.Canceled;
                    break;
                default:
                    errorResult = BiometricStatusResult.Error;
                    break;
            }

            _callbackResult.Invoke(errorResult);
            if (CustomCallback != null)
                CustomCallback.OnError(errString.ToString());
        }

        /// <summary>
        /// Hints go to the caller as TryAgain. The dialog shows its retry text, not the hint.
        /// </summary>
        public override void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString)
        {
            _callbackResult.Invoke(BiometricStatusResult.TryAgain);
            if (CustomCallback != null)
                CustomCallback.OnFailed();
        }

        /// <summary>
        /// Implemented by FingerprintDialogFragment; the helper calls it after invoking the
        /// caller's action.
        /// </summary>
        public interface IAuthCallback
        {
            void OnSuccess();
            void OnFailed();
            void OnError(string error);
        }
    }

    public class FingerprintDialogFragment : BottomSheetDialogFragment, AuthenticationCallbackHelper.IAuthCallback
    {
        TextView reasonTextView;
        TextView instructionTextView;
        /// <summary>
        /// True only after a success, so the dismissal that OnSuccess triggers leaves the finished
        /// scan alone, while any other dismissal cancels it.
        /// </summary>
        private bool _isAuth;

        public static FingerprintDialogFragment GetInstance(string reason)
        {
            var dialog = new FingerprintDialogFragment();
            var bundle = new Bundle();
            // The reason lives in the fragment's arguments so it is still there when the system
            // recreates the fragment.
            bundle.PutString("reasonkey", reason);
            dialog.Arguments = bundle;
            return dialog;
        }

        public AuthenticationCallbackHelper AuthCallbackHelper { get; set; }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(CyvaLio.Droid.Resource.Layout.sw_fingerprint_dialog, container, false);
            reasonTextView = view.FindViewById<TextView>(CyvaLio.Droid.Resource.Id.fingerprint_reason);
            instructionTextView = view.FindViewById<TextView>(CyvaLio.Droid.Resource.Id.fingerprint_instruction);
            Button btn_cancel = view.FindViewById<Button>(CyvaLio.Droid.Resource.Id.fingerprint_cancel_button);
            reasonTextView.Text = Arguments.GetString("reasonkey");
            btn_cancel.Click += (s, e) =>
            {
                // Dismissal runs OnDismiss, which cancels the scan because no success was
                // recorded.
                Dismiss();
            };
            return view;
        }

        public override void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            // A fragment recreated by the system (after a rotation) has no helper.
            if (!_isAuth)
                AuthCallbackHelper?.StopListening();
            base.OnDismiss(dialog);
        }

        public void OnSuccess()
        {
            _isAuth = true;
            Dismiss();
        }

        public void OnFailed()
        {
            _isAuth = false;
            // Fixed text; the scan stays active so the user can simply retry.
            instructionTextView.Text = "Try again";
        }
        public void OnError(string error)
        {
            _isAuth = false;
            instructionTextView.Text = error;
        }
    }
}

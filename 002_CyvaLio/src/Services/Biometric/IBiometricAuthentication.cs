using System;

namespace CyvaLio.Services.Biometric
{
    public enum BiometricAvailability 
    {
        /// <summary>
        /// This device has an API and hardware to authenticate using biometrics.
        /// </summary>
        Available,
        
        /// <summary>
        /// This device does not support biometric authentication.
        /// </summary>
        NoHardware,
        
        /// <summary>
        /// A passcode has not been set on this device.
        /// </summary>
        NoSecuredDevice,
        
        /// <summary>
        /// This device does not have any fingerprints enrolled biometric authentication.
        /// </summary>
        NoFingerprints,
        
        /// <summary>
        /// Permission has not been granted to use biometric authentication (only Android).
        /// </summary>
        NoPermission,
        
        /// <summary>
        /// This version on the device's operating system is not supported.
        /// </summary>
        NoOSVersionSupported,
        
        /// <summary>
        /// The user has been locked out of biometric authentication.  Passcode authentication should occur (iOS).
        /// </summary>
        Lockout,
        
        /// <summary>
        /// An unknown error occurred during checking availability.
        /// </summary>
        Unknown,
    }
    
    /// <summary>
    /// Error is 0, so a default result is Error, never Succeeded.
    /// </summary>
    public enum BiometricStatusResult
    {
        Error,
        Succeeded,
        Failed,
        Canceled,
        TooManyAttempts,
        TryAgain,
    }

    /// <summary>
    /// None is last, not 0. An unset BiometricType is therefore TouchID, so assign None explicitly
    /// when nothing is available.
    /// </summary>
    public enum BiometricType
    {
        TouchID,
        FaceID,
        Fingerprint,
        None
    }
    
    /// <summary>
    /// IsAvailable gives only yes or no, while GetAvailability gives the reason.
    /// </summary>
    public interface IBiometricAuthentication
    {
        bool IsInitialized { get; set; }
        bool IsAvailable { get; }
        BiometricType BiometricType { get; }
        void Init();
        BiometricAvailability GetAvailability();
        /// <summary>
        /// The outcome comes back through the callback, not a returned Task, so there is nothing to
        /// await.
        /// </summary>
        void Authenticate(string reason, Action<BiometricStatusResult> result);
    }
}

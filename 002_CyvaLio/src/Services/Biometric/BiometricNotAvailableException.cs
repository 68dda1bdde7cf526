/*
 * Signals that biometrics are not available, with a fixed message.
 */
using System;

namespace CyvaLio.Services.Biometric
{
    public class BiometricNotAvailableException : Exception
    {
        public BiometricNotAvailableException() : base("Biometric is not available") { }
    }
}

/*
 * Signals use of the biometric service before Init() was called, with a fixed message.
 */
using System;


namespace CyvaLio.Services.Biometric
{
    public class BiometricInitializException : Exception
    {
        public BiometricInitializException() : base("The biometric service has not been initialized. Call Init()")
        {
        }
    }
}

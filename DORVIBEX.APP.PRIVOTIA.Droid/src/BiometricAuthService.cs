using Android.Content;
using Android.Hardware.Fingerprints;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(BiometricAuthService))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The phone's biometric sensors: Android's fingerprint manager, with a finger enrolled; Android has no face scanner for the app.
    /// </summary>
    public class BiometricAuthService : IBiometricAuthService
    {
        public bool HasFingerScanner()
        {
            var manager = (FingerprintManager)Forms.Context.GetSystemService(Context.FingerprintService);
            return manager != null && manager.IsHardwareDetected && manager.HasEnrolledFingerprints;
        }

        public bool HasFaceScanner()
        {
            return false;
        }
    }
}

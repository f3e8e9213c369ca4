using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Phone;
using Xamarin.Forms;

[assembly: Dependency(typeof(BiometricAuthService))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The phone's biometric sensors: a fingerprint sensor with a finger enrolled; Android has no face scanner for the app.
    /// </summary>
    public class BiometricAuthService : IBiometricAuthService
    {
        public bool HasFingerScanner()
        {
            return DeviceState.FingerprintEnrolled;
        }

        public bool HasFaceScanner()
        {
            return false;
        }
    }
}

// Stand-in for Android.Hardware.Fingerprints.FingerprintManager (Mono.Android): the phone's
// fingerprint sensor, which is always there; whether a finger is enrolled is the phone's
// --fingerprint option (DeviceState.FingerprintEnrolled).
using Phone;

namespace Android.Hardware.Fingerprints
{
    public class FingerprintManager : Java.Lang.Object
    {
        public bool IsHardwareDetected => true;

        public bool HasEnrolledFingerprints => DeviceState.FingerprintEnrolled;
    }
}

/*
 * Tells whether the phone has a usable fingerprint or face scanner.
 */
namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface IBiometricAuthService
    {
        bool HasFingerScanner();
        bool HasFaceScanner();
    }
}

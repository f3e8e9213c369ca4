using Plugin.Fingerprint.Dialog;

namespace DORVIBEX.APP.PRIVOTIA.Droid.CustomDialogs
{
    /// <summary>
    /// The fingerprint dialog the plug-in shows for this app (MainActivity names it with
    /// CrossFingerprint.SetDialogFragmentType).
    /// </summary>
    public class AppFingerprintDailog : FingerprintDialogFragment
    {
    }
}

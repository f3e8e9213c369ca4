// Stand-in for Plugin.Fingerprint's Android dialog (Plugin.Fingerprint.Dialog.FingerprintDialogFragment):
// the base of the dialog class an app names with CrossFingerprint.SetDialogFragmentType. The
// stand-in plug-in (stubs/Plugins/Fingerprint.cs) shows the fingerprint dialog on the phone itself.
namespace Plugin.Fingerprint.Dialog
{
    public class FingerprintDialogFragment
    {
    }
}

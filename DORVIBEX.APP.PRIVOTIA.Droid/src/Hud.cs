/*
 * Shows one progress dialog and Android toasts. The dialog is static, so all Hud instances share
 * it, and the first Show creates it.
 */
using Android.App;
using Android.Widget;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The progress HUD is an Android progress dialog; toasts are Android toasts.
    /// </summary>
    public class Hud : IHud
    {
        static ProgressDialog _dialog;

        public void Show(string message = null, int progress = -1, MaskType maskType = MaskType.Clear)
        {
            if (_dialog == null)
                _dialog = new ProgressDialog(Forms.Context);
            // A positive progress adds a percent suffix: "Saving" with 40 gives "Saving (40%)",
            // while 0 or the default -1 adds nothing.
            _dialog.SetMessage(message + (progress > 0 ? " (" + progress + "%)" : ""));
            _dialog.Show();
        }

        public void Dismiss()
        {
            _dialog?.Dismiss();
        }

        public void ShowToast(string message, bool showToastCentered = true, double timeoutMs = 1000)
        {
            // Android toasts have only two lengths: 3000 ms gives Long, and the default 1000 gives
            // Short.
            Toast.MakeText(Forms.Context, message, timeoutMs > 2000 ? ToastLength.Long : ToastLength.Short).Show();
        }

        public void ShowToast(string message, MaskType maskType, bool showToastCentered = true, double timeoutMs = 1000)
        {
            ShowToast(message, showToastCentered, timeoutMs);
        }
    }
}

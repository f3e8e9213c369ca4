using Android.Widget;
using Phone;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The progress HUD on the phone's screen; toasts are Android toasts.
    /// </summary>
    public class Hud : IHud
    {
        static bool _visible;

        public void Show(string message = null, int progress = -1, MaskType maskType = MaskType.Clear)
        {
            _visible = true;
            DeviceState.Report("HUD: " + message + (progress > 0 ? " (" + progress + "%)" : ""));
        }

        public void Dismiss()
        {
            if (!_visible)
                return;
            _visible = false;
            DeviceState.Report("HUD dismissed");
        }

        public void ShowToast(string message, bool showToastCentered = true, double timeoutMs = 1000)
        {
            Toast.MakeText(Forms.Context, message, timeoutMs > 2000 ? ToastLength.Long : ToastLength.Short).Show();
        }

        public void ShowToast(string message, MaskType maskType, bool showToastCentered = true, double timeoutMs = 1000)
        {
            ShowToast(message, showToastCentered, timeoutMs);
        }
    }
}

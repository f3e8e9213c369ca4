// Stand-in for Android.App.ProgressDialog (Mono.Android): a modal progress message over the screen.
// The phone prints it when it is shown ("HUD: ...") and when it is dismissed.
using Android.Content;
using Phone;

namespace Android.App
{
    public class ProgressDialog
    {
        string _message;

        public ProgressDialog(Context context)
        {
        }

        public bool IsShowing { get; private set; }

        public void SetMessage(string message)
        {
            _message = message;
        }

        public void Show()
        {
            IsShowing = true;
            DeviceState.Report("HUD: " + _message);
        }

        /// <summary>Dismissing a dialog that is not showing does nothing, as on Android.</summary>
        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            DeviceState.Report("HUD dismissed");
        }
    }
}

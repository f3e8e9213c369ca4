// Stand-in for Android.Widget.Toast and ToastLength (Mono.Android): a short message the phone
// shows ("toast: ...").
using Android.Content;
using Phone;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            DeviceState.Report("toast: " + _text);
        }
    }
}

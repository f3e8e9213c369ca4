// Stand-in for Android.Webkit.WebView and WebSettings (Mono.Android): the native web view and
// the settings a renderer sets on it.
namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebSettings Settings { get; } = new WebSettings();
    }

    public class WebSettings
    {
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
    }
}

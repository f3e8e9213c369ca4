/*
 * Replaces the default renderer for every Xamarin.Forms WebView. On each property change it turns
 * on pinch zoom and the on-screen zoom buttons of the native Android WebView, once that view
 * exists, and then lets the base renderer handle the change.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebView), typeof(DORVIBEX.APP.PRIVOTIA.Droid.CustomWebViewRenderer))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Control != null)
            {
                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.DisplayZoomControls = true;
            }
            base.OnElementPropertyChanged(sender, e);
        }
    }
}

/*
 * Draws FontelloIconLabel as a native label using the fontello.ttf asset font. The typeface is
 * loaded on first use into a static field, and every later label shares it.
 */
using Android.Content;
using Android.Graphics;
using DORVIBEX.APP.PRIVOTIA.Controls;
using DORVIBEX.APP.PRIVOTIA.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FontelloIconLabel), typeof(FontelloIconRenderer))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public class FontelloIconRenderer : LabelRenderer
    {
        static Typeface _Typeface;

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // The base call creates Control, so the typeface can only be set after it.
            base.OnElementChanged(e);
            SetTypeface();
        }

        void SetTypeface()
        {
            
            if (_Typeface == null)
            {
                _Typeface = Typeface.CreateFromAsset(Forms.Context.Assets, "fontello.ttf");
            }

            Control.Typeface = _Typeface;
        }
    }
}

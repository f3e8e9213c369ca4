// Stand-in for the Android part of Xamarin.Forms.Maps (Xamarin.FormsMaps.Init and the namespace
// Xamarin.Forms.Maps.Android, which holds the map renderer). The stand-in Map and Geocoder
// (stubs/Xamarin.Forms.Maps) need no Android services, and the phone shows a map's pins as text,
// so Init has nothing to set up and no map renderer is created.
using Android.App;
using Android.OS;
using Xamarin.Forms.Maps;

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<Map, global::Android.Views.View>
    {
    }
}

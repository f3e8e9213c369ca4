// Stand-in for Android.Widget.TextView (Mono.Android): the native label and its typeface.
namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public Android.Graphics.Typeface Typeface { get; set; }
    }
}

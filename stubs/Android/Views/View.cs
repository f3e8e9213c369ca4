// Stand-in for Android.Views.View (Mono.Android): a native view. The phone shows the screen as
// text, so native views exist only as the types the renderers name.
namespace Android.Views
{
    public class View
    {
        public string ContentDescription { get; set; }
    }
}

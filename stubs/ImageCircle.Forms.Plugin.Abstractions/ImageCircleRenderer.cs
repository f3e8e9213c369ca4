// Stand-in for ImageCircle.Forms.Plugin.Droid's ImageCircleRenderer: Android's MainActivity calls
// Init so the renderer's assembly is linked; off a device there is no renderer to link.
namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}

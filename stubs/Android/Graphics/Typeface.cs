// Stand-in for Android.Graphics.Typeface (Mono.Android): a font loaded from the app's assets.
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public class Typeface
    {
        readonly byte[] _font;

        Typeface(byte[] font)
        {
            _font = font;
        }

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            using (var stream = mgr.Open(path))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return new Typeface(bytes.ToArray());
            }
        }
    }
}

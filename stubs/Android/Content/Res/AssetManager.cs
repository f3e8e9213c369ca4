// Stand-in for Android.Content.Res.AssetManager (Mono.Android): the app's Assets folder, which
// the app's build copies next to its assembly.
using System.IO;

namespace Android.Content.Res
{
    public class AssetManager
    {
        readonly string _root;

        internal AssetManager(string root)
        {
            _root = root;
        }

        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(_root, fileName));
        }
    }
}

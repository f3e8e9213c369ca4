// Stand-in for AndroidX.Core.Content.FileProvider (Xamarin.AndroidX.Core): content:// URIs through
// which other apps, given a read grant, open the app's own files. The phone's provider shares the
// app's cache folder, the one root that the app's file paths resource names.
using System;
using Android.Content;

namespace AndroidX.Core.Content
{
    public class FileProvider
    {
        const string CacheRoot = "cache";

        /// <summary>The file's URI under the manifest's provider of this authority; the file must lie in the cache folder.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!context.PackageManager.DeclaresProvider(authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var root = context.CacheDir.AbsolutePath + "/";
            if (!file.AbsolutePath.StartsWith(root, StringComparison.Ordinal))
                throw new ArgumentException("Failed to find configured root that contains " + file);
            return Android.Net.Uri.Parse("content://" + authority + "/" + CacheRoot + "/" + file.AbsolutePath.Substring(root.Length));
        }
    }
}

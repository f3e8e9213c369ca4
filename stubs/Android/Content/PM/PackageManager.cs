// Stand-in for Android.Content.PM.PackageManager and PackageInfo (Mono.Android): the packages
// installed on the phone. The only one is the app itself, described by the AndroidManifest.xml
// that the app's build puts next to its assembly.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly XElement _manifest;

        internal PackageManager(string appDirectory)
        {
            _manifest = XDocument.Load(Path.Combine(appDirectory, "AndroidManifest.xml")).Root;
        }

        internal string AppPackage => (string)_manifest.Attribute("package");

        /// <summary>Whether the app's manifest declares a content provider with this authority.</summary>
        internal bool DeclaresProvider(string authority) =>
            _manifest.Descendants("provider").Any(p => (string)p.Attribute(AndroidNs + "authorities") == authority);

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != AppPackage)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = AppPackage,
                VersionName = (string)_manifest.Attribute(AndroidNs + "versionName"),
                VersionCode = (int)_manifest.Attribute(AndroidNs + "versionCode")
            };
        }

        /// <summary>The intent that launches the package's main activity; null when it isn't installed.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != AppPackage)
                return null;
            var intent = new Intent("android.intent.action.MAIN");
            intent.SetPackage(packageName);
            return intent;
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

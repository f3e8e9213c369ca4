// Stand-in for Android.Content.Context (Mono.Android): the app's access to the phone — starting
// other activities (the system resolves the intent and the phone shows what opened), the content
// providers, the app's assets, its package, its shared preferences and the system services.
using System;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware.Fingerprints;
using Android.Provider;
using Phone;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class Context
    {
        public const string FingerprintService = "fingerprint";

        ContentResolver _contentResolver;
        PackageManager _packageManager;

        /// <summary>Where the app is installed: the folder of its assembly, with its manifest and assets.</summary>
        string AppDirectory => Path.GetDirectoryName(GetType().Assembly.Location);

        public ContentResolver ContentResolver => _contentResolver ?? (_contentResolver = new ContentResolver());

        public AssetManager Assets => new AssetManager(Path.Combine(AppDirectory, "Assets"));

        public PackageManager PackageManager => _packageManager ?? (_packageManager = new PackageManager(AppDirectory));

        public string PackageName => PackageManager.AppPackage;

        /// <summary>The app's private cache folder in the phone's storage.</summary>
        public Java.IO.File CacheDir
        {
            get { var dir = Path.Combine(DeviceState.DataDir, "cache"); Directory.CreateDirectory(dir); return new Java.IO.File(dir); }
        }

        /// <summary>The system services the app asks for; the phone has only its fingerprint sensor among them.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            return name == FingerprintService ? new FingerprintManager() : null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(name);
        }

        /// <summary>The system finds the app that handles the intent; the phone shows what it opened.</summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Package != null)
                DeviceState.Report("launched " + intent.Package);
            else if (intent.Action == Intent.ActionView && intent.Data != null)
                DeviceState.Report("opened " + intent.Data + (intent.Type != null ? " (" + intent.Type + ")" : ""));
            else if (intent.Action == Intent.ActionInsert && intent.Data?.ToString() == CalendarContract.Events.ContentUri.ToString())
                DeviceState.Report("calendar insert: " + string.Join(", ", intent.Extras.Select(e => e.Key + " " + Show(e.Key, e.Value))));
            else
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
        }

        static string Show(string key, object value)
        {
            return value is long ms && (key.StartsWith("dt") || key.EndsWith("Time"))
                ? DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime.ToString("yyyy-MM-dd HH:mm") + " UTC"
                : Convert.ToString(value);
        }
    }
}

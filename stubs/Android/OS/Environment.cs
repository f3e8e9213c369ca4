// Stand-in for Android.OS.Environment (Mono.Android): the phone's external storage, a folder in
// the phone's storage (DeviceState.ExternalStorage), always mounted.
using Phone;

namespace Android.OS
{
    public static class Environment
    {
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(DeviceState.ExternalStorage);
    }
}

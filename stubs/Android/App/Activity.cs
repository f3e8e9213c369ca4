// Stand-in for Android.App.Activity (Mono.Android): an activity and its lifecycle. The phone
// (stubs/Phone) plays the system: it calls the Perform* entry points, as Android calls an
// activity's performCreate/performStart/performStop/performRestart.
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Plugin.CurrentActivity;

namespace Android.App
{
    public class Activity : Context
    {
        int _theme;

        /// <summary>The intent that started the activity: the launcher's.</summary>
        public Intent Intent { get; set; } = new Intent("android.intent.action.MAIN");

        public Window Window { get; } = new Window();

        public void PerformCreate(Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = this;
            OnCreate(savedInstanceState);
        }

        public void PerformStart()
        {
            CrossCurrentActivity.Current.Activity = this;
            OnStart();
        }

        public void PerformStop()
        {
            OnStop();
        }

        /// <summary>A stopped activity comes back: OnRestart, then OnStart, as Android does.</summary>
        public void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public virtual void SetTheme(int resid)
        {
            _theme = resid;
        }

        public ICursor ManagedQuery(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
        }
    }
}

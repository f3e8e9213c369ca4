/*
 * Starts the Android app by setting up Xamarin.Forms, maps, fingerprint dialogs, analytics and the
 * platform services, then loading the shared App. The static Utils.Context holds the running
 * activity for helpers such as CalendarHelper. OnStart refreshes it, so it points at the activity
 * that last came to the front.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Splat;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Services;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Android.Content;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using static Plugin.Fingerprint.CrossFingerprint;
using global::Xamarin.Forms.Platform.Android;
using Plugin.Fingerprint;
using DORVIBEX.APP.PRIVOTIA.Droid.CustomDialogs;
using Plugin.CurrentActivity;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public static class Utils
    {
        /// <summary>
        /// Stays null until MainActivity's OnCreate has run.
        /// </summary>
        public static Activity Context { get; set; }
    }
    [Activity(Label = "DORVIBEX.APP.PRIVOTIA.Droid", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.Keyboard | ConfigChanges.UiMode)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // The toolbar and tab layouts must be set before base.OnCreate, which inflates them.
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            // The secure flag keeps the window out of screenshots and recent-apps previews.
            Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            SetTheme(Resource.Style.MainTheme);
            base.OnCreate(bundle);
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            CrossFingerprint.SetDialogFragmentType<AppFingerprintDailog>();
            // Forms.Init must come before the service registrations and before LoadApplication,
            // both of which need Forms set up.
            Forms.Init(this, bundle);
            DependencyService.Register<CalendarHelper>();
            DependencyService.Register<AppService>();
            DependencyService.Register<StateService>();
            DependencyService.Register<Hud>();
            DependencyService.Register <OpenAppAndroid>();
            // Copies each view's StyleId into its native content description, so that
            // accessibility and UI test tools can find the view.
            Forms.ViewInitialized += (object sender, global::Xamarin.Forms.ViewInitializedEventArgs e) => {
                if (!string.IsNullOrWhiteSpace (e.View.StyleId)) {
                    e.NativeView.ContentDescription = e.View.StyleId;
                }
            };
            global::Xamarin.FormsMaps.Init(this, bundle);
            // Because the registration is lazy, Insights is initialized only the first time
            // IAnalytics is resolved.
            Locator.CurrentMutable.RegisterLazySingleton(() => new InsightsAnalytics(
           () => Insights.Initialize(
                    "YOUR_INSIGHTS_API_KEY", this)), typeof(IAnalytics));
            LoadApplication(new App());
            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
            Utils.Context = this;
            // Sends the launching intent through the same path as intents that arrive later.
            OnNewIntent(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Utils.Context = this;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Hands the result to the Permissions plugin so its pending permission requests can
            // complete.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

    }
}

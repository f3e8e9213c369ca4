using System.Collections.Generic;
using Android.Content;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// Launches another app by its package, or opens its store page when it isn't installed.
    /// </summary>
    public class OpenAppAndroid : IOpenApp
    {
        static readonly Dictionary<string, string> Packages = new Dictionary<string, string>
        {
            ["NOWCLINIC"] = "com.nowclinic"
        };

        public void OpenExternalApp(string str)
        {
            var package = Packages[str];
            var context = Forms.Context;
            var intent = context.PackageManager.GetLaunchIntentForPackage(package)
                ?? new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + package));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}

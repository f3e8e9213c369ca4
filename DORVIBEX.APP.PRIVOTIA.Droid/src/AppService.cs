using Android.Content.PM;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    /// <summary>
    /// The installed app's version name and code, as its package (the manifest) gives them.
    /// </summary>
    public class AppService : IAppService
    {
        public string GetBuildVersion()
        {
            return GetPackageInfo().VersionName;
        }

        public string GetBuildNumber()
        {
            return GetPackageInfo().VersionCode.ToString();
        }

        static PackageInfo GetPackageInfo()
        {
            var context = Forms.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }
    }
}

/*
 * Saves a byte array as a fixed PDF file in the app cache and opens it in an external viewer
 * through a FileProvider content URI, after checking and, if needed, requesting storage
 * permission. DeleteFile removes that same cache file, so it clears whatever OpenFile last wrote.
 * The Dependency attribute registers this class with the Xamarin.Forms DependencyService as the
 * IFileHelper implementation.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Net;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Java.IO;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.Core.Content;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileHelper))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    
    public class FileHelper : Java.Lang.Object,IFileHelper
    {
        public FileHelper()
        {
           
        }

        public async Task<string> OpenFile(byte[] bytes)
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (permissionStatus != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    Toast.MakeText(global::Xamarin.Forms.Forms.Context, "Warning: Storage permission missing", ToastLength.Long).Show();
                }

                // Shows a rationale toast first when the platform asks for one, then requests
                // permission; the status is updated only if the result holds a Storage entry.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

                //Best practice to always check that the key exists
                if (results.ContainsKey(Permission.Storage))
                    permissionStatus = results[Permission.Storage];
            }

            if (permissionStatus != PermissionStatus.Granted)
            {
                
                Toast.MakeText(global::Xamarin.Forms.Forms.Context, "Error: Storage permission denied", ToastLength.Long).Show();
                // On denial, callers get an empty string instead of a path.
                return "";
            }

            string state = Android.OS.Environment.ExternalStorageState;

            string type = "application/pdf";
            // The file name is fixed, so each call overwrites the previous PDF at
            // <cache>/result.pdf.
            string path = global::Xamarin.Forms.Forms.Context.CacheDir + "/" + "result" + ".pdf";


            System.IO.File.WriteAllBytes(path, bytes);

            var file = new Java.IO.File(path);
            file.SetReadable(true);

            // The authority is the package name plus ".fileprovider"; GetUriForFile needs a
            // provider registered under that authority whose paths include the cache directory.
            Android.Net.Uri fileUri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, global::Xamarin.Forms.Forms.Context.PackageName + ".fileprovider", file);

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(fileUri,type);
            // GrantReadUriPermission lets the viewer app read the content URI without any file
            // access of its own.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset | ActivityFlags.GrantReadUriPermission);
            try
            {
                // If no app can handle the intent, the exception is logged and a toast is shown,
                // but the path is still returned.
                global::Xamarin.Forms.Forms.Context.StartActivity(intent);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                Toast.MakeText(global::Xamarin.Forms.Forms.Context, "No Application Available to View PDF", ToastLength.Long).Show();

            }
            finally 
            {
                // DeleteOnExit only removes the file when the runtime exits, so the viewer can
                // still read it meanwhile.
                file.DeleteOnExit();
            }

            return path;
        }

        /// <summary>
        /// The method has no await and runs synchronously; a missing file is skipped, and any
        /// exception is swallowed.
        /// </summary>
        public async Task DeleteFile() {
            
            
                try
                {
                    
                    Java.IO.File file = new Java.IO.File(global::Xamarin.Forms.Forms.Context.CacheDir + "/" + "result" + ".pdf");
                    if (file.Exists())
                    {
                        file.Delete();
                    }


                }
                catch (System.Exception)
                {
                }
            }

    }
   
}

// Stand-in for Plugin.Permissions' Android part (PermissionsImplementation): the activity hands it
// the system's answer to a permission request. Each granted Android permission is recorded under
// the plug-in's permission group in DeviceState.GrantedPermissions, where CrossPermissions
// (stubs/Plugins) reads it.
using Android.Content.PM;
using Phone;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (var i = 0; i < permissions.Length && i < grantResults.Length; i++)
            {
                var group = Group(permissions[i]);
                if (group != null && grantResults[i] == Permission.Granted)
                    lock (DeviceState.GrantedPermissions)
                        DeviceState.GrantedPermissions.Add(group);
            }
        }

        static string Group(string permission)
        {
            switch (permission)
            {
                case "android.permission.ACCESS_FINE_LOCATION":
                case "android.permission.ACCESS_COARSE_LOCATION":
                    return nameof(Abstractions.Permission.Location);
                case "android.permission.READ_CALENDAR":
                case "android.permission.WRITE_CALENDAR":
                    return nameof(Abstractions.Permission.Calendar);
                case "android.permission.READ_EXTERNAL_STORAGE":
                case "android.permission.WRITE_EXTERNAL_STORAGE":
                    return nameof(Abstractions.Permission.Storage);
                default:
                    return null;
            }
        }
    }
}

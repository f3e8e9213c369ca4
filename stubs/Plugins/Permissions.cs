// Stand-in for Plugin.Permissions: runtime permissions of the phone. Asking grants, like a user
// tapping Allow; granted permissions are kept in DeviceState.GrantedPermissions.
using System.Collections.Generic;
using System.Threading.Tasks;
using Phone;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Calendar,
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsStandIn();
    }

    public class PermissionsStandIn : IPermissions
    {
        /// <summary>As on Android: a permission not granted reads as denied.</summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (DeviceState.GrantedPermissions)
                return Task.FromResult(DeviceState.GrantedPermissions.Contains(permission.ToString())
                    ? PermissionStatus.Granted
                    : PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (DeviceState.GrantedPermissions)
                foreach (var permission in permissions)
                {
                    DeviceState.GrantedPermissions.Add(permission.ToString());
                    results[permission] = PermissionStatus.Granted;
                }
            return Task.FromResult(results);
        }

        /// <summary>Android asks for a rationale only after the user has refused; here no request is refused.</summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }
    }
}

// Stand-in for Plugin.Geolocator: the phone's position (DeviceState.Latitude/Longitude). Like a
// phone without a location fix or without the permission, it fails when there is none.
using System;
using System.Threading.Tasks;
using Phone;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        /// <summary>Desired accuracy in meters.</summary>
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(int timeoutMilliseconds);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorStandIn();
    }

    public class GeolocatorStandIn : IGeolocator
    {
        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// The timeout and DesiredAccuracy are ignored and the answer is immediate, while the real
        /// plugin waits up to the timeout for a location fix.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            lock (DeviceState.GrantedPermissions)
                if (!DeviceState.GrantedPermissions.Contains("Location"))
                    return Task.FromException<Position>(new UnauthorizedAccessException("Location permission is not granted."));

            var latitude = DeviceState.Latitude;
            var longitude = DeviceState.Longitude;
            if (latitude == null || longitude == null)
                return Task.FromException<Position>(new TimeoutException("The phone has no location fix."));
            return Task.FromResult(new Position { Latitude = latitude.Value, Longitude = longitude.Value });
        }
    }
}

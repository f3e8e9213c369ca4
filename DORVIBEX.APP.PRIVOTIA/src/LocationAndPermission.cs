/*
 * Holds whether location access was granted, along with a map position.
 */
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.Maps;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class LocationAndPermission
    {
        public bool AccessGranted { get; set; }
        public Position CurrentPosition { get; set; }
        public LocationAndPermission()
        {
            AccessGranted = false;
            // Defaults to the fixed LASLatitude/LASLongitude coordinates from AppConstants until
            // something assigns a position.
            CurrentPosition = new Position(Controls.AppConstants.LASLatitude, Controls.AppConstants.LASLongitude);
        }
    }
}

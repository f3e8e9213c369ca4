/*
 * Asks the user for location and calendar permission through Plugin.Permissions and keeps the
 * outcome in static properties. LocationPermissionGrantedAsync sets CurrentLocation, which
 * UpdateCurrentLocation later refreshes with a new position from CrossGeolocator, and
 * CalendarPermissionGranted sets CalendarPermission. The two request methods share the busy flag,
 * so only one permission flow runs at a time. Exceptions are reported to Xamarin.Insights rather
 * than passed to the caller.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class PermissionsHelper
    {
        /// <summary>
        /// Set for the length of a request flow; a call that finds it set returns at once without
        /// asking. It is cleared after the catch, so a thrown exception does not leave it set.
        /// </summary>
        private static bool busy = false;

        public static LocationAndPermission CurrentLocation { get; set; }
        public static bool CalendarPermission { get; set; }
        public static bool PhonePermission { get; set; }

        /// <summary>
        /// Needs LocationPermissionGrantedAsync to have run first: if CurrentLocation is null, the
        /// property access throws inside the try, is reported, and null is returned. Without access
        /// granted, the stored value comes back unchanged.
        /// </summary>
        public static async Task<LocationAndPermission> UpdateCurrentLocation()
        {
            try
            {
                if (CurrentLocation.AccessGranted)
                {
                    var thisPosition = await CrossGeolocator.Current.GetPositionAsync(10000);
                    CurrentLocation.CurrentPosition = new Xamarin.Forms.Maps.Position(thisPosition.Latitude, thisPosition.Longitude);
                }
            }
            catch (Exception e)
            {
                Xamarin.Insights.Report(e);
            }
            return CurrentLocation;
        }

        public static async Task LocationPermissionGrantedAsync(Page page)
        {
            // CurrentLocation is replaced before the busy check, so even a call that finds busy
            // set leaves a fresh LocationAndPermission in place.
            CurrentLocation = new LocationAndPermission();
            if (busy)
            {
                return;
            }
            busy = true;
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                if (status != PermissionStatus.Granted)
                {
                    var prevStatus = status;
                    var shouldShow1 = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location); //requests if needed
                    // The status changes only when the request returns a non-empty result;
                    // otherwise the status from the first check stays.
                    if (results != null)
                    {
                        if(results.Count > 0)
                        {
                            status = results[Permission.Location];
                        }
                    }
                    var shouldShow2 = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);

                    // On Android the alert shows when the request ends Denied and the rationale
                    // flag was true before or after it; on iOS it shows only when the status went
                    // from Unknown to Denied during this call.
                    if ( (Device.OS == TargetPlatform.Android && status == PermissionStatus.Denied && (shouldShow1 || shouldShow2))
                        || (Device.OS == TargetPlatform.iOS && status == PermissionStatus.Denied && prevStatus == PermissionStatus.Unknown) )
                    {
                        await page.DisplayAlert("Unable to access your location", "Location Permission is required in order to find a clinic near you. Please enable location access for CareConnect in Settings and restart the app.", "OK");
                    }

                }

                // If the position lookup throws, AccessGranted is already true while
                // CurrentPosition stays unset, and the exception is reported.
                if (status == PermissionStatus.Granted)
                {
                    CurrentLocation.AccessGranted = true;
                    var thisPosition = await CrossGeolocator.Current.GetPositionAsync(10000);
                    CurrentLocation.CurrentPosition = new Xamarin.Forms.Maps.Position(thisPosition.Latitude, thisPosition.Longitude);
                }
            }
            catch(Exception e)
            {
                Xamarin.Insights.Report(e);
            }
            busy = false;
            
        }
        /// <summary>
        /// Returns true only when calendar access ends up granted, and false at once while another
        /// flow holds busy. CalendarPermission is set to true here but never set back to false.
        /// </summary>
        public static async Task<bool> CalendarPermissionGranted(Page page)
        {
            bool result = false;
            if (busy)
            {
                return result;
            }
            busy = true;
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                if (status != PermissionStatus.Granted)
                {
                    var prevStatus = status;
                    var shouldShow1 = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar);
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Calendar); //requests if needed
                    if (results != null)
                    {
                        if (results.Count > 0)
                        {
                            status = results[Permission.Calendar];
                        }
                    }
                    var shouldShow2 = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar);

                    if ((Device.OS == TargetPlatform.Android && status == PermissionStatus.Denied && (shouldShow1 || shouldShow2))
                        || (Device.OS == TargetPlatform.iOS && status == PermissionStatus.Denied && prevStatus == PermissionStatus.Unknown))
                    {
                        await page.DisplayAlert("Unable to access your calendar", "Calendar Permission is required to add appointment reminders. Please enable calendar access for CareConnect in Settings and restart the app.", "OK");
                    }

                }
                if (status == PermissionStatus.Granted)
                {
                    result = CalendarPermission = true;
                }
            }
            catch(Exception e)
            {
                Xamarin.Insights.Report(e);
            }
            busy = false;
            return result;

        }
    }
}

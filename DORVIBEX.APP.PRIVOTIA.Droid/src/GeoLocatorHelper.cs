/*
 * Gets one position fix from the Geolocator plugin and returns it as a pair, with latitude as Key
 * and longitude as Value.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.Geolocator;
using Plugin.Permissions;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(GeoLocatorHelper))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public class GeoLocatorHelper : IGeoLocator
    {
        public async Task<KeyValuePair<double, double>> GetPositionAsync()
        {
            double Latitude = 0;
            double Longitude = 0;
            var locator = CrossGeolocator.Current;
            // Asks for accuracy within 50 metres and waits up to 10000 ms for a fix.
            locator.DesiredAccuracy = 50;

            // The continuation is queued on the caller's synchronization context, so the method
            // must be started on a thread that has one, such as the UI thread. If the fix fails,
            // reading t.Result throws and the await rethrows it.
            await locator.GetPositionAsync(10000).ContinueWith(t =>
            {
                Latitude = t.Result.Latitude;
                Longitude = t.Result.Longitude;

            }, TaskScheduler.FromCurrentSynchronizationContext());
            return new KeyValuePair<double, double>(Latitude, Longitude);
        }
    }
}

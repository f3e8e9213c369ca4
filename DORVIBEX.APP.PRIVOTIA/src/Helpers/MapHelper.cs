using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class MapHelper
    {
        /// <summary>
        /// Great-circle distance between two points given in degrees: unit 'M' statute miles,
        /// 'K' kilometres, 'N' nautical miles.
        /// </summary>
        public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            double theta = ToRadians(lon1 - lon2);
            double cos = Math.Sin(ToRadians(lat1)) * Math.Sin(ToRadians(lat2))
                + Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Cos(theta);
            // Rounding can push the cosine just past 1 for the same point, which Acos rejects.
            double miles = Math.Acos(Math.Max(-1, Math.Min(1, cos))) * 180 / Math.PI * 60 * 1.1515;
            switch (unit)
            {
                case 'K':
                    return miles * 1.609344;
                case 'N':
                    return miles * 0.8684;
                default:
                    return miles;
            }
        }

        /// <summary>
        /// Opens the phone's maps app on the address.
        /// </summary>
        public static void NavigateToLocation(string address)
        {
            Device.OpenUri(new Uri("geo:0,0?q=" + Uri.EscapeDataString(address ?? string.Empty)));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}

// Stand-in for Xamarin.Forms.Maps' Geocoder: resolves an address from a small table of places in
// the Seattle area (the portal seed data's area) instead of the platform's geocoding service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        // Zip codes first: when a query names both a zip and a city, the zip is the closer match.
        static readonly KeyValuePair<string, Position>[] Places =
        {
            new KeyValuePair<string, Position>("98101", new Position(47.6114, -122.3305)),
            new KeyValuePair<string, Position>("98004", new Position(47.6163, -122.2050)),
            new KeyValuePair<string, Position>("98052", new Position(47.6694, -122.1239)),
            new KeyValuePair<string, Position>("98402", new Position(47.2545, -122.4413)),
            new KeyValuePair<string, Position>("Seattle", new Position(47.6062, -122.3321)),
            new KeyValuePair<string, Position>("Bellevue", new Position(47.6101, -122.2015)),
            new KeyValuePair<string, Position>("Redmond", new Position(47.6740, -122.1215)),
            new KeyValuePair<string, Position>("Kirkland", new Position(47.6769, -122.2060)),
            new KeyValuePair<string, Position>("Tacoma", new Position(47.2529, -122.4443)),
            new KeyValuePair<string, Position>("Everett", new Position(47.9790, -122.2021)),
        };

        /// <summary>The places whose name or zip code the address contains; empty for an unknown address.</summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return Task.FromResult(Enumerable.Empty<Position>());
            IEnumerable<Position> found = Places
                .Where(p => address.IndexOf(p.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(p => p.Value)
                .ToList();
            return Task.FromResult(found);
        }
    }
}

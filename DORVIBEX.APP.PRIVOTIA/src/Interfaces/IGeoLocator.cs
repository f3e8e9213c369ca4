/*
 * Asynchronously returns a position packed as a KeyValuePair of two doubles.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    public interface IGeoLocator
    {
        Task<KeyValuePair<double, double>> GetPositionAsync();
    }
}

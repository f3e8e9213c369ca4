/*
 * Response outcome codes numbered from zero, with Success as 0 and failures above it.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public enum ResponseCode
    {
        Success = 0,
        NoDataFound = 1,
        InvalidRequest = 2,
    }
}

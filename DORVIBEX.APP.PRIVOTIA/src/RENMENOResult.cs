/*
 * Response body that pairs a success flag with a readable message, under the JSON keys success and
 * message.
 */
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Humanizer.Localisation;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class RENMENOResult
    {
        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}

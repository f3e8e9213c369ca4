/*
 * Carries the platform and version strings, serialized by Json.NET under the lowercase keys
 * "platform" and "version".
 */
using System;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class DashboardRequest
    {
        [JsonProperty(PropertyName = "platform")]
        public string Platform { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
    }
}

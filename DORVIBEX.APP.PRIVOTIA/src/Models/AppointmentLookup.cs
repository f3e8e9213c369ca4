using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// AppointmentLookupSelection Api Model.
    /// </summary>
    [JsonObject(Description = "AppointmentLookupSelectionApiModel")]
    public class AppointmentLookup
    {
        /// <summary>
        /// The defaults describe a patient who cannot schedule and needs no PCP. Message starts
        /// empty rather than null.
        /// </summary>
        public AppointmentLookup()
        {
            CanSchedule = false;
            Message = string.Empty;
            IsPCPRequired = false;
        }

        /// <summary>
        /// Serialized as canSchedule. It stays false unless the server returns true.
        /// </summary>
        [JsonProperty(PropertyName = "canSchedule")]
        public bool CanSchedule { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets IsPCPRequired.
        /// </summary>
        [JsonProperty(PropertyName = "isPCPRequired")]
        public bool IsPCPRequired { get; set; }
    }
}

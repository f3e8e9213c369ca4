/*
 * Holds one appointment type read from JSON, as listed in AppointmentSearch.AppointmentTypeList,
 * with an id, a reason and instruction text.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// AppointmentType Api Model.
    /// </summary>
    [JsonObject(Description = "AppointmentTypeApiModel")]
    public class AppointmentType
    {
        /// <summary>
        /// All three strings start empty, so keys missing from the JSON leave empty text instead of
        /// null.
        /// </summary>
        public AppointmentType()
        {
            Id = string.Empty;
            Reason = string.Empty;
            Instructions = string.Empty;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

        [JsonProperty(PropertyName = "instructions")]
        public string Instructions { get; set; }
    }
}

/*
 * Holds the text fields of one scheduling resource read from JSON, and AppointmentSearch carries
 * one as AppointmentResourceList. Newtonsoft binds each property to the key named in its
 * JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// AppointmentResource Api Model.
    /// </summary>
    [JsonObject(Description = "AppointmentResourceApiModel")]
    public class AppointmentResource
    {
        /// <summary>
        /// Every string starts empty, so any field missing from the JSON reads as empty text rather
        /// than null.
        /// </summary>
        public AppointmentResource()
        {
            SearchAppointment = string.Empty;
            ReasonInstructions = string.Empty;
            PCPTeam = string.Empty;
            PCPTeamDescription = string.Empty;
            Name = string.Empty;
            Role = string.Empty;
        }

        [JsonProperty(PropertyName = "searchAppointment")]
        public string SearchAppointment { get; set; }

        [JsonProperty(PropertyName = "reasonInstructions")]
        public string ReasonInstructions { get; set; }

        [JsonProperty(PropertyName = "pcpTeam")]
        public string PCPTeam { get; set; }
              
        [JsonProperty(PropertyName = "pcpTeamDescription")]
        public string PCPTeamDescription { get; set; }

        /// <summary>
        /// Name and Role bind to the keys nameLabel and roleLabel, not to name and role.
        /// </summary>
        [JsonProperty(PropertyName = "nameLabel")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "roleLabel")]
        public string Role { get; set; }
    }
}

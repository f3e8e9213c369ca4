using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// UrgentCareReasons Model.
    /// </summary>
    public class UrgentCareReasons
    {
        /// <summary>
        /// Nothing is initialised. Id serializes under the upper-case key ID, while the other keys
        /// are camel case.
        /// </summary>
        public UrgentCareReasons()
        {

        }

        /// <summary>
        /// Gets or sets ID.
        /// </summary>
        [JsonProperty(PropertyName = "ID")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets AppointmentID.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentID")]
        public string AppointmentID { get; set; }

        /// <summary>
        /// Gets or sets AppointmentReason.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentReason")]
        public string AppointmentReason { get; set; }
    }
}

using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Urgent Care Search Model.
    /// </summary>
    public class UrgentCareSearch
    {
        /// <summary>
        /// Mirrors ConvenientCareSearch field for field, with urgent-care keys for the scheduling
        /// flag and time. Nothing is initialised, so Reasons stays null when absent.
        /// </summary>
        public UrgentCareSearch()
        {

        }

        /// <summary>
        /// The JSON key is providerID, with a capital ID.
        /// </summary>
        [JsonProperty(PropertyName = "providerID")]
        public int ProviderID { get; set; }

        [JsonProperty(PropertyName = "location")]
        public string Location { get; set; }

        [JsonProperty(PropertyName = "additionalInformation")]
        public string AdditionalInformation { get; set; }

        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }
        /// <summary>
        /// Gets or sets SelectCheckinReason.
        /// </summary>
        [JsonProperty(PropertyName = "selectCheckinReason")]
        public string SelectCheckinReason { get; set; }

        /// <summary>
        /// Gets or sets CanScheduleUrgentCare.
        /// </summary>
        [JsonProperty(PropertyName = "canScheduleUrgentCare")]
        public bool CanScheduleUrgentCare { get; set; }

        /// <summary>
        /// Gets or sets AlreadyScheduledUrgentCareTime.
        /// </summary>
        [JsonProperty(PropertyName = "alreadyScheduledUrgentCareTime")]
        public string AlreadyScheduledUrgentCareTime { get; set; }
        
        /// <summary>
        /// Gets or sets Reasons.
        /// </summary>
        [JsonProperty(PropertyName = "reasons")]
        public IEnumerable<UrgentCareReasons> Reasons { get; set; }
    }
}

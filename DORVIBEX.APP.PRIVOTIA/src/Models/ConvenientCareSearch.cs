using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Convenient Care Search Model.
    /// </summary>
    public class ConvenientCareSearch
    {
        /// <summary>
        /// Same fields as UrgentCareSearch except the scheduling flag and time, which use
        /// convenient-care keys. Nothing is initialised, so Reasons stays null when the server
        /// omits it.
        /// </summary>
        public ConvenientCareSearch()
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

        /// <summary>
        /// Reason and SelectCheckinReason are separate keys and are stored separately.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }
        /// <summary>
        /// Gets or sets SelectCheckinReason.
        /// </summary>
        [JsonProperty(PropertyName = "selectCheckinReason")]
        public string SelectCheckinReason { get; set; }

        /// <summary>
        /// Gets or sets CanScheduleConvenientCare.
        /// </summary>
        [JsonProperty(PropertyName = "canScheduleConvenientCare")]
        public bool CanScheduleConvenientCare { get; set; }

        /// <summary>
        /// Gets or sets AlreadyScheduledConvenientCareTime.
        /// </summary>
        [JsonProperty(PropertyName = "alreadyScheduledConvenientCareTime")]
        public string AlreadyScheduledConvenientCareTime { get; set; }
        
        /// <summary>
        /// Gets or sets Reasons.
        /// </summary>
        [JsonProperty(PropertyName = "reasons")]
        public IEnumerable<UrgentCareReasons> Reasons { get; set; }
    }
}

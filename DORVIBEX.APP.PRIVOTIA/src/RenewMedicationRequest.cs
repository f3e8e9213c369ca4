/*
 * JSON body for renewing medications under an MRN; the list is sent as one string.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class RenewMedicationRequest
    {
        [JsonProperty(PropertyName = "mrn")]
        public string MRN { get; set; }

        [JsonProperty(PropertyName = "renewMedicationsList")]
        public string RenewMedicationsList { get; set; }
    }
}

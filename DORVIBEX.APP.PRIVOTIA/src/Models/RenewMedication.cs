/*
 * Groups a record number, a sequence of RenewableMedication items, a RenewMedicationResource of
 * four text fields and a string, each bound to its camel-case JSON key. The inner resource's
 * strings start empty, while the outer object's fields start null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class RenewMedication
    {
        public RenewMedication()
        {
            // MedicationList and MedicationResources get no value here, so all four fields start
            // null and readers must check each one.
            MRN = null;
            renewMedicationsList = null;
        }

        [JsonProperty(PropertyName = "mrn")]
        public string MRN { get; set; }

        [JsonProperty(PropertyName = "medicationList")]
        public IEnumerable<RenewableMedication> MedicationList { get; set; }

        [JsonProperty(PropertyName = "medicationResourceList")]
        public RenewMedicationResource MedicationResources { get; set; }

        [JsonProperty(PropertyName = "renewMedicationsList")]
        public string renewMedicationsList { get; set; }
    }

    public class RenewMedicationResource
    {
        /// <summary>
        /// Starting each text empty lets callers read these fields without null checks when the
        /// JSON omits a key.
        /// </summary>
        public RenewMedicationResource()
        {
            RenewMedications = string.Empty;
            MedicationsToRenewLabel = string.Empty;
            RenewMedicationConfirmation = string.Empty;
            UnableToRenewMedication = string.Empty;
        }

        [JsonProperty(PropertyName = "renewMedications")]
        public string RenewMedications { get; set; }

        [JsonProperty(PropertyName = "medicationsToRenewLabel")]
        public string MedicationsToRenewLabel { get; set; }

        [JsonProperty(PropertyName = "renewMedicationConfirmation")]
        public string RenewMedicationConfirmation { get; set; }

        [JsonProperty(PropertyName = "unableToRenewMedication")]
        public string UnableToRenewMedication { get; set; }
    }
}

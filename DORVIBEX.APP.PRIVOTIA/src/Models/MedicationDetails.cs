/*
 * Carries one medication record deserialized from JSON, field for field, with no derived values.
 * Most keys map to same-named properties, but several are renamed: "sig" fills Instruction,
 * "pharmacySentDTTM" fills PharmacySentDate and "recordedDTTM" fills RecordedDate.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class MedicationDetails
    {
        /// <summary>
        /// The empty constructor leaves every string null and every number and date at its default
        /// until the serializer fills it.
        /// </summary>
        public MedicationDetails()
        {

        }

        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "itemId")]
        public long ItemId { get; set; }

        [JsonProperty(PropertyName = "activityId")]
        public long ActivityId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// DatePrescribed, PharmacySentDate and RecordedDate are non-nullable. A key absent from
        /// the JSON leaves DateTime.MinValue rather than null, unlike the nullable dates in Order.
        /// </summary>
        [JsonProperty(PropertyName = "datePrescribed")]
        public DateTime DatePrescribed { get; set; }

        [JsonProperty(PropertyName = "prescribingProvider")]
        public string PrescribingProvider { get; set; }

        [JsonProperty(PropertyName = "dosage")]
        public string Dosage { get; set; }

        /// <summary>
        /// Days of supply and refills arrive as integers, while Quantity and DsQtyRef stay as text,
        /// so quantity is not parsed here.
        /// </summary>
        [JsonProperty(PropertyName = "daysSupply")]
        public int DaysSupply { get; set; }

        [JsonProperty(PropertyName = "refills")]
        public int Refills { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public string Quantity { get; set; }

        [JsonProperty(PropertyName = "dsQtyRef")]
        public string DsQtyRef { get; set; }

        [JsonProperty(PropertyName = "sig")]
        public string Instruction { get; set; }

        [JsonProperty(PropertyName = "datesOfTherapy")]
        public string DatesOfTherapy { get; set; }

        [JsonProperty(PropertyName = "prescriptionNumber")]
        public string PrescriptionNumber { get; set; }

        [JsonProperty(PropertyName = "disposition")]
        public string Disposition { get; set; }

        /// <summary>
        /// GPI and NDC are kept as strings exactly as received; no format is checked.
        /// </summary>
        [JsonProperty(PropertyName = "gpi")]
        public string GPI { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "pharmacy")]
        public string Pharmacy { get; set; }

        [JsonProperty(PropertyName = "pharmacyType")]
        public string PharmacyType { get; set; }

        [JsonProperty(PropertyName = "pharmacyPhone")]
        public string PharmacyPhone { get; set; }

        [JsonProperty(PropertyName = "pharmacyFax")]
        public string PharmacyFax { get; set; }

        [JsonProperty(PropertyName = "pharmacySentDTTM")]
        public DateTime PharmacySentDate { get; set; }

        [JsonProperty(PropertyName = "prescribeActionId")]
        public int PrescribeActionId { get; set; }

        [JsonProperty(PropertyName = "prescribeActionName")]
        public string PrescribeActionName { get; set; }

        [JsonProperty(PropertyName = "ndc")]
        public string NDC { get; set; }

        [JsonProperty(PropertyName = "recordedDTTM")]
        public DateTime RecordedDate { get; set; }
    }
}

/*
 * Holds one bookable urgent-care time read from JSON;
 * GroupedUrgentCareAppointmentSlots.UrgentCareTimes groups these per provider.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// UrgentCareAppointmentSlot Model.
    /// </summary>
    public class UrgentCareAppointmentSlot
    {
        /// <summary>
        /// Nothing is set here, so absent keys leave the DateTime fields at DateTime.MinValue, the
        /// numbers at zero and the strings null.
        /// </summary>
        public UrgentCareAppointmentSlot()
        {
           
        }

        /// <summary>
        /// ID is typed DateTime, so the JSON value under the key "ID" must parse as a date.
        /// </summary>
        [JsonProperty(PropertyName = "ID")]
        public DateTime ID { get; set; }

        [JsonProperty(PropertyName = "providerID")]
        public int ProviderID { get; set; }

        [JsonProperty(PropertyName = "appointmentDTTM")]
        public DateTime AppointmentDTTM { get; set; }

        /// <summary>
        /// The tick count is read as its own field; nothing here derives it from AppointmentDTTM or
        /// checks that the two agree.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentTimeInTicks")]
        public long AppointmentTimeInTicks { get; set; }

        /// <summary>
        /// Gets or sets LocationName.
        /// </summary>
        [JsonProperty(PropertyName = "locationName")]
        public string LocationName { get; set; }

        [JsonProperty(PropertyName = "fullLocationName")]
        public string FullLocationName { get; set; }

        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

        [JsonProperty(PropertyName = "additionalInformation")]
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Gets or sets VisitType.
        /// </summary>
        [JsonProperty(PropertyName = "visitType")]
        public string VisitType { get; set; }
    }
}

/*
 * Pairs a provider number with that provider's urgent-care appointment times, read from the JSON
 * keys providerID and appointmentTimes; ProviderId starts at zero and UrgentCareTimes starts null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class GroupedUrgentCareAppointmentSlots
    {
        public GroupedUrgentCareAppointmentSlots()
        {
            ProviderId = 0;            
        }

        [JsonProperty(PropertyName = "providerID")]
        public int ProviderId { get; set; }

        [JsonProperty(PropertyName = "appointmentTimes")]
        public IEnumerable<UrgentCareAppointmentSlot> UrgentCareTimes { get; set; }
    }
}

using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Carries the patient's search criteria to the server. It also carries the lookup lists the
    /// server returns for building the search form.
    /// </summary>
    public class AppointmentSearch
    {
        /// <summary>
        /// Each date default reads DateTime.Now separately and keeps the time of day. An instance
        /// created and kept for a while still holds the dates from when it was built.
        /// </summary>
        public AppointmentSearch()
        {
            MRN = null;
            Reason = null;
            Instructions = null;
            Comment = null;
            // The default search window runs from now to 30 days ahead.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now.AddDays(30);
            // The allowed range runs from now to 60 days ahead. DaysAheadToSchedule is set to the
            // same 60 separately, so changing one offset does not change the other.
            MinSearchDate = DateTime.Now;
            MaxSearchDate = DateTime.Now.AddDays(60);
            DaysAheadToSchedule = 60;
            TimeSlotPreference = null;
            DepartmentName = null;
            // Both flags start false, so first-available and on-demand providers are only included
            // when a caller turns them on.
            FirstAvailable = false;
            IncludeOnDemand = false;
            ProviderId = null;
            LocationId = null;
        }

        /// <summary>
        /// Gets or sets MRN.
        /// </summary>
        [JsonProperty(PropertyName = "mrn")]
        public string MRN { get; set; }

        /// <summary>
        /// Gets or sets Reason.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentReason")]
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets AppointmentInstructions.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentInstructions")]
        public string Instructions { get; set; }

        /// <summary>
        /// Gets or sets comment.
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets searchStartDate.
        /// </summary>
        [JsonProperty(PropertyName = "searchStartDate")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets searchEndDate.
        /// </summary>
        [JsonProperty(PropertyName = "searchEndDate")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets maxSearchDate.
        /// </summary>
        [JsonProperty(PropertyName = "maxSearchDate")]
        public DateTime MaxSearchDate { get; set; }

        /// <summary>
        /// Gets or sets minSearchDate.
        /// </summary>
        [JsonProperty(PropertyName = "minSearchDate")]
        public DateTime MinSearchDate { get; set; }

        /// <summary>
        /// Gets or sets DaysAheadToSchedule.
        /// </summary>
        [JsonProperty(PropertyName = "daysAheadToSchedule")]
        public int DaysAheadToSchedule { get; set; }

        /// <summary>
        /// Gets or sets TimeSlotPreference.
        /// </summary>
        [JsonProperty(PropertyName = "timeSlotPreference")]
        public string TimeSlotPreference { get; set; }
        /// <summary>
        /// Serialized as firstAvailable. The constructor sets it to false.
        /// </summary>
        [JsonProperty(PropertyName = "firstAvailable")]
        public bool FirstAvailable { get; set; }
                
        /// <summary>
        /// Gets or sets ProviderID.
        /// </summary>
        [JsonProperty(PropertyName = "providerId")]
        public string ProviderId { get; set; }

        /// <summary>
        /// Gets or sets LocationID.
        /// </summary>
        [JsonProperty(PropertyName = "locationId")]
        public string LocationId { get; set; }

        /// <summary>
        /// Gets or sets IncludeOnDemandProviders.
        /// </summary>
        [JsonProperty(PropertyName = "includeOnDemandProviders")]
        public bool IncludeOnDemand { get; set; }

        /// <summary>
        /// Gets or sets Department Name.
        /// </summary>
        [JsonProperty(PropertyName = "departmentName")]
        public string DepartmentName { get; set; }

        /// <summary>
        /// Gets or sets LookupData.
        /// </summary>
        [JsonProperty(PropertyName = "lookupData")]
        public AppointmentLookup LookupData { get; set; }


        /// <summary>
        /// Gets or sets AppointmentResourceList.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentResourceList")]
        public AppointmentResource AppointmentResourceList { get; set; }

        /// <summary>
        /// Gets or sets AppointmentTypeList.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentTypeList")]
        public IEnumerable<AppointmentType> AppointmentTypeList { get; set; }

        /// <summary>
        /// Gets or sets TimePreferenceSlotList.
        /// </summary>
        [JsonProperty(PropertyName = "timePreferenceSlotList")]
        public IEnumerable<KeyValuePair<string, string>> TimePreferenceSlotList { get; set; }

        /// <summary>
        /// Gets or sets SchedulingLocationList.
        /// </summary>
        [JsonProperty(PropertyName = "schedulingLocationList")]
        public IEnumerable<KeyValuePair<int, string>> SchedulingLocationList { get; set; }

        /// <summary>
        /// Gets or sets providerList.
        /// </summary>
        [JsonProperty(PropertyName = "providerList")]
        public IEnumerable<KeyValuePair<int, string>> ProviderList { get; set; }

        /// <summary>
        /// Gets or sets TeamProviderList.
        /// </summary>
        [JsonProperty(PropertyName = "teamProviderList")]
        public IEnumerable<KeyValuePair<string, string>> TeamProviderList { get; set; }
    }
}

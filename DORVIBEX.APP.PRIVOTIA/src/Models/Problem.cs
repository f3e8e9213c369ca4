/*
 * Carries one problem record from JSON and formats two of its nullable dates as long text for
 * display. Each formatter returns an empty string when its date is null, so a view shows nothing
 * rather than a default date. LastUpdatedDTTM arrives as a plain string and is never parsed.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Problem
    {
        public Problem()
        {
            
        }

        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }
        
        [JsonProperty(PropertyName = "itemId")]
        public long ItemId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "goal")]
        public string Goal { get; set; }

        [JsonProperty(PropertyName = "performedDTTM")]
        public DateTime? DatePerformed { get; set; }

        [JsonProperty(PropertyName = "recordedDTTM")]
        public DateTime? DateRecorded { get; set; }
        [JsonIgnore]
        public string DateRecordedLongDate
        {
            // Formats as weekday, month name, unpadded day and four-digit year under the current
            // culture. string.Format receives the boxed date, so the pattern still applies to the
            // nullable value.
            get { return DateRecorded.HasValue ? string.Format("{0:dddd, MMMM d, yyyy}", DateRecorded) : string.Empty; }
        }

        [JsonProperty(PropertyName = "lastAssessedDate")]
        public DateTime? LastAssessedDate { get; set; }
        [JsonIgnore]
        public string LastAssessedLongDate
        {
            // Same rule as DateRecordedLongDate: empty text when LastAssessedDate is null.
            get { return LastAssessedDate.HasValue ? string.Format("{0:dddd, MMMM d, yyyy}", LastAssessedDate) : string.Empty; }
        }

        [JsonProperty(PropertyName = "lastUpdatedDTTM")]
        public string LastUpdatedDTTM { get; set; }

        [JsonProperty(PropertyName = "whoDidIt")]
        public string WhoDidIt { get; set; }

        [JsonProperty(PropertyName = "icd9Code")]
        public string ICD9Code { get; set; }

        [JsonProperty(PropertyName = "icd10Code")]
        public string ICD10Code { get; set; }

        [JsonProperty(PropertyName = "identifiedBy")]
        public string IdentifiedBy { get; set; }

        /// <summary>
        /// The lower-case names managedBy, resolvedBy and annotation don't affect JSON mapping,
        /// since each attribute binds its key.
        /// </summary>
        [JsonProperty(PropertyName = "managedBy")]
        public string managedBy { get; set; }

        [JsonProperty(PropertyName = "resolvedBy")]
        public string resolvedBy { get; set; }

        [JsonProperty(PropertyName = "annotation")]
        public string annotation { get; set; }
    }
}

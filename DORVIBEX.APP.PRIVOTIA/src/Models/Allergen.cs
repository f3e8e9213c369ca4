using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// One allergy record from the API. The two LongDate properties are display-only and are never
    /// serialized.
    /// </summary>
    public class Allergen
    {        
        public Allergen()
        {
            
        }
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }
        /// <summary>
        /// Gets or sets ItemId.
        /// </summary>
        [JsonProperty(PropertyName = "itemId")]
        public long ItemId { get; set; }
        /// <summary>
        /// Gets or sets Category.
        /// </summary>
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }
        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        /// <summary>
        /// Gets or sets ActionTaken.
        /// </summary>
        [JsonProperty(PropertyName = "actionTaken")]
        public string ActionTaken { get; set; }
        /// <summary>
        /// Gets or sets DateRecorded.
        /// </summary>
        [JsonProperty(PropertyName = "dttm")]
        public DateTime? DateRecorded { get; set; }
        /// <summary>
        /// Display text for DateRecorded, excluded from JSON. The format gives the weekday, the
        /// month name, the day without a leading zero and a four-digit year, with names in the
        /// current culture.
        /// </summary>
        [JsonIgnore]
        public string DateRecordedLongDate
        {
            get
            {
                // A missing date shows as an empty string rather than a blank or default date.
                if (DateRecorded == null)
                    return string.Empty;

                {
                    return string.Format("{0:dddd, MMMM d, yyyy}", DateRecorded);
                }
            }
        }
        /// <summary>
        /// Gets or sets WhoForId.
        /// </summary>
        [JsonProperty(PropertyName = "whoForId")]
        public long WhoForId { get; set; }
        /// <summary>
        /// Gets or sets WhoFor.
        /// </summary>
        [JsonProperty(PropertyName = "whoFor")]
        public string WhoFor { get; set; }
        /// <summary>
        /// Gets or sets WhoDidItId.
        /// </summary>
        [JsonProperty(PropertyName = "whoDidItId")]
        public long WhoDidItId { get; set; }
        /// <summary>
        /// Gets or sets WhoDidIt.
        /// </summary>
        [JsonProperty(PropertyName = "whoDidIt")]
        public string WhoDidIt { get; set; }
        /// <summary>
        /// Gets or sets DateOfReaction.
        /// </summary>
        [JsonProperty(PropertyName = "reactionDTTM")]
        public DateTime? DateOfReaction { get; set; }

        /// <summary>
        /// Same display format and empty-string rule as DateRecordedLongDate, applied to
        /// DateOfReaction.
        /// </summary>
        [JsonIgnore]
        public string DateOfReactionLongDate
        {
            get
            {
                if (DateOfReaction == null)
                    return string.Empty;

                {
                    return string.Format("{0:dddd, MMMM d, yyyy}", DateOfReaction);
                }
            }
        }

    }
}

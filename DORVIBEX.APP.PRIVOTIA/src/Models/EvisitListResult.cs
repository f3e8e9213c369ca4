/*
 * Describes one Evisit entry as read from JSON by Newtonsoft, with its message thread in
 * EvisitText, and adds read-only properties a view can bind to. The JsonIgnore properties are
 * derived on each read from Followup, Status and the thread, and they are kept out of serialized
 * output. Each thread-based property enumerates EvisitText again, and the last element of the
 * sequence supplies LastResponse and LastResponseDate.
 */
using Humanizer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class EvisitListResult
    {
        [JsonProperty(PropertyName = "provider")]
        public string Provider { get; set; }
        [JsonProperty(PropertyName = "evisitId")]
        public int EvisitId { get; set; }
        [JsonProperty(PropertyName = "sentDate")]
        public DateTime SentDate { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "followup")]
        public bool Followup { get; set; }
        [JsonProperty(PropertyName = "completed")]
        public bool Completed { get; set; }
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }
        [JsonProperty(PropertyName = "evisitText")]
        public IEnumerable<EvisitText> EvisitText { get; set; }

        //Computed Properties
        [JsonIgnore]
        public bool NeedResponse
        {
            // Mirrors Followup directly; no other field affects it.
            get { return Followup;}
        }

        /// <summary>
        /// True only with two or more thread entries. A null thread gives false here and in
        /// IsSingleQuestion, so the two are not exact opposites.
        /// </summary>
        [JsonIgnore]
        public bool HasResponse
        {
            get { return this.EvisitText != null && this.EvisitText.Count() > 1; }
        }

        [JsonIgnore]
        public bool IsSingleQuestion
        {
            get { return this.EvisitText != null && this.EvisitText.Count() <= 1; }
        }

        [JsonIgnore]
        public string LastResponse
        {
            get
            {
                // Returns an empty string when there is no entry. Otherwise it takes the last
                // entry's Comment after StripHtml and cuts it to 50 characters with Humanizer's
                // Truncate.
                return ((this.EvisitText != null && this.EvisitText.Count() > 0) ? this.EvisitText.LastOrDefault().Comment.StripHtml().Truncate(50) : "");
            }
        }

        [JsonIgnore]
        public DateTime LastResponseDate
        {
            get
            {
                // With no entries this falls back to the current local time, so the value changes
                // between reads.
                return ((this.EvisitText != null && this.EvisitText.Count() > 0) ? this.EvisitText.LastOrDefault().Date : DateTime.Now);
            }
        }

        [JsonIgnore]
        public Color StatusColor
        {
            get
            {
                // Starts at #686868, which a blank or null Status keeps. A Status beginning with
                // "Completed" gives #68AF11; the match is case-sensitive, so "completed" misses.
                // Any other text gives #0000FF.
                Color result = Color.FromHex("#686868");

                if (string.IsNullOrWhiteSpace(Status))
                    return result;

                if (Status.StartsWith("Completed"))
                {
                    result = Color.FromHex("#68AF11");
                }
                else
                {
                    result = Color.FromHex("#0000FF");
                }
                return result;
            }
        }
    }
}

/*
 * Carries one detail line of a result from JSON: a name, its value and reference range as text,
 * flags, the people involved and an ordering number. Nothing here compares Value against
 * ReferenceRange; the abnormal state arrives ready-made as both IsAbnormalValue and AbnormalFlag.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class ResultDetails
    {
        public ResultDetails()
        {
       
        }

        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "activityId")]
        public long ActivityId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "referenceRange")]
        public string ReferenceRange { get; set; }

        /// <summary>
        /// Nullable, so a missing performed date stays null.
        /// </summary>
        [JsonProperty(PropertyName = "performedDate")]
        public DateTime? DatePerformed { get; set; }

        [JsonProperty(PropertyName = "isAbnormalValue")]
        public bool IsAbnormalValue { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "personWhoFor")]
        public string PersonWhoFor { get; set; }

        [JsonProperty(PropertyName = "personWhoVerified")]
        public string PersonWhoVerified { get; set; }

        [JsonProperty(PropertyName = "annotation")]
        public string Annotation { get; set; }

        /// <summary>
        /// SetOrder is an integer received as-is; no sorting happens in this class.
        /// </summary>
        [JsonProperty(PropertyName = "setOrder")]
        public int SetOrder { get; set; }

        [JsonProperty(PropertyName = "abnormalFlag")]
        public string AbnormalFlag { get; set; }
    }
}

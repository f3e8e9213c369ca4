/*
 * Request and result shapes for recovering a patient ID and for validating a patient, serialized
 * with Newtonsoft.Json under the lowercase keys named in each attribute.
 */
using System;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// One security question paired with its value, read from the JSON keys question and value.
    /// </summary>
    public class SecurityQestionResult
    {
        [JsonProperty(PropertyName = "question")]
        public string Question { get; set; }
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }

    public class FindPatientIdRequest
    {
        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "lastname")]
        public string LastName { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so an unset value is sent as DateTime.MinValue instead
        /// of being left out.
        /// </summary>
        [JsonProperty(PropertyName = "dateofbirth")]
        public DateTime DateOfBirth { get; set; }
        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }
        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }
        [JsonProperty(PropertyName = "zipcode")]
        public string ZipCode { get; set; }
        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }
    }

    public class ValidatePatientRequest
    {
        /// <summary>
        /// Serialized under the key userId, not userName, even though the property is named
        /// Username.
        /// </summary>
        [JsonProperty(PropertyName = "userId")]
        public string Username { get; set; }
        [JsonProperty(PropertyName = "lastname")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "dob")]
        public DateTime DateOfBirth { get; set; }
        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }
    }
}

/*
 * Serialised with Json.NET under the JsonProperty names, so renaming a C# property does not change
 * the body; for example, UserName goes out as "userId".
 */
using System;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// Body for creating a portal account; filled step by step by the registration pages.
    /// </summary>
    public class CreatePortalUserRequest
    {
        [JsonProperty(PropertyName = "lastname")]
        public string LastName { get; set; }
        /// <summary>
        /// DateTime cannot be null, so a date of birth that is never set is still sent, as
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "dob")]
        public DateTime DateOfBirth { get; set; }
        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }
        [JsonProperty(PropertyName = "userId")]
        public string UserName { get; set; }
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "securityQuestion")]
        public string SecurityQuestion { get; set; }
        [JsonProperty(PropertyName = "securityQuestionAnswer")]
        public string SecurityAnswer { get; set; }
    }
}

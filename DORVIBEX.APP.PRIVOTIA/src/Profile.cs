/*
 * Maps the portal's JSON account fields onto properties by their JsonProperty names. Unlike
 * CreatePortalUserRequest, it carries a first name and no password or security answer.
 */
using System;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    /// <summary>
    /// The fields the portal keeps for the signed-in account.
    /// </summary>
    public class Profile
    {
        [JsonProperty(PropertyName = "firstname")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "lastname")]
        public string LastName { get; set; }
        /// <summary>
        /// A missing "dob" leaves DateTime.MinValue, since the property cannot be null.
        /// </summary>
        [JsonProperty(PropertyName = "dob")]
        public DateTime DateOfBirth { get; set; }
        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }
        [JsonProperty(PropertyName = "userId")]
        public string UserName { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "securityQuestion")]
        public string SecurityQuestion { get; set; }
    }
}

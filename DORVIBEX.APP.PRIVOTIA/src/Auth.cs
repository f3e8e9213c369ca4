/*
 * JSON shapes for a security-question password reset: the first carries a user id and that user's
 * question, and the second sends the id back with the answer.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class SecurityQuestionForUserResult
    {
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "securityQuestion")]
        public string SecurityQuestion { get; set; }


    }

    public class ResetPasswordRequest
    {
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "securityQuestionAnswer")]
        public string SecurityQuestionAnswer { get; set; }
    }
}

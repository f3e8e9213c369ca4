/*
 * Request bodies for account activation, validation-code generation and terms acceptance. Each
 * holds one property whose JSON key comes from its JsonProperty attribute.
 */
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using Xamarin.Forms;
using Xamarin;
using Humanizer.Localisation;



namespace DORVIBEX.APP.PRIVOTIA
{
    public class ActivateAccountRequest
    {
        [JsonProperty(PropertyName = "activationCode")]
        public string ActivationCode { get; set; }
    }

    public class GenerateValidationCodeRequest
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }
    }

    public class AcceptTCRequest
    {
        /// <summary>
        /// TCViewModel always sends true here.
        /// </summary>
        [JsonProperty(PropertyName = "hasAccepted")]
        public bool HasAccepted { get; set; }
    }
}

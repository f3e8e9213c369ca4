/*
 * Describes a provider record that Newtonsoft.Json binds to the camel-case keys in its attributes.
 * Every field is a string except the integer Id and a sequence of department strings.
 */
using DORVIBEX.APP.PRIVOTIA.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class AppointmentProvider
    {
        public AppointmentProvider()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "mnemonic")]
        public string Mnemonic { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "billingProvider")]
        public string BillingProvider { get; set; }

        [JsonProperty(PropertyName = "billingArea")]
        public string BillingArea { get; set; }

        [JsonProperty(PropertyName = "billingLocation")]
        public string BillingLocation { get; set; }

        [JsonProperty(PropertyName = "defaultLocation")]
        public string DefaultLocation { get; set; }

        [JsonProperty(PropertyName = "credentials")]
        public string Credentials { get; set; }

        /// <summary>
        /// Reads the "departmentsForProvider" key. The constructor never sets this, so it stays
        /// null when that key is missing and callers must check before enumerating.
        /// </summary>
        [JsonProperty(PropertyName = "departmentsForProvider")]
        public IEnumerable<string> Departments { get; set; }
    }
}

/*
 * Holds a department's id, name, codes, billing area and telephone, each bound by Newtonsoft.Json
 * to the camel-case key in its attribute. Id stays 0 and the strings stay null when their keys are
 * absent.
 */
using DORVIBEX.APP.PRIVOTIA.Models;
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class AppointmentDepartment
    {
        public AppointmentDepartment()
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

        [JsonProperty(PropertyName = "billingArea")]
        public string BillingArea { get; set; }

        [JsonProperty(PropertyName = "telephone")]
        public string Telephone { get; set; }
    }
}

/*
 * Describes one immunization record that Newtonsoft.Json binds by reading each property from the
 * key named in its JsonProperty attribute. Ids are 64-bit. The three dates are nullable, so a
 * missing or null date stays null instead of becoming DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Immunization
    {
        public Immunization()
        {
        }
        [JsonProperty(PropertyName="id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName="itemId")]
        public long ItemId { get; set; }

        [JsonProperty(PropertyName="name")]
        public string Name{get;set;}

        [JsonProperty(PropertyName="lot")]
        public string Lot{get;set;}

        [JsonProperty(PropertyName="series")]
        public string Series{get;set;}

        [JsonProperty(PropertyName="whoFor")]
        public string WhoFor{get;set;}

        [JsonProperty(PropertyName="whoDidItId")]
        public long WhoDidItId{get;set;}

        [JsonProperty(PropertyName="whoDidIt")]
        public string WhoDidIt{get;set;}

        [JsonProperty(PropertyName="requestedBy")]
        public string RequestedBy{get;set;}

        /// <summary>
        /// The attribute string, not the C# property name, is the key matched against incoming
        /// JSON. Renaming the property leaves binding unchanged, but editing the string changes
        /// which key is read.
        /// </summary>
        [JsonProperty(PropertyName="administreredBy")]
        public string AdministreredBy{get;set;}

        [JsonProperty(PropertyName="dateAdministered")]
        public DateTime? DateAdministered{get;set;}

        [JsonProperty(PropertyName="dateToAdminister")]
        public DateTime? DateToAdminister{get;set;}

        [JsonProperty(PropertyName="status")]
        public string Status{get;set;}

        [JsonProperty(PropertyName="recordedDTTM")]
        public DateTime? DateRecorded{get;set;}

        [JsonProperty(PropertyName="ndc")]
        public string NDC{get;set;}

        [JsonProperty(PropertyName="dosage")]
        public string Dosage{get;set;}

        [JsonProperty(PropertyName="age")]
        public string Age{get;set;}

        [JsonProperty(PropertyName="category")]
        public string Category{get;set;}

        [JsonProperty(PropertyName="manufacturer")]
        public string Manufacturer{get;set;}
    }
}

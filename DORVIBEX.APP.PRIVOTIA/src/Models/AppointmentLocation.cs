/*
 * Describes an appointment location that Newtonsoft.Json fills from camel-case keys, and builds a
 * one-line address from its parts. FullAddress is computed on each read and kept out of JSON. It
 * reuses one StringBuilder per instance, so each read clears the builder after taking its text.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Models;
using Newtonsoft.Json;
using System.Text;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class AppointmentLocation
    {
        /// <summary>
        /// Every read of FullAddress on this instance shares this builder, so it must be empty when
        /// a read starts.
        /// </summary>
        StringBuilder sb;
        public AppointmentLocation()
        {
            sb = new StringBuilder();
            sb.Clear();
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

        [JsonProperty(PropertyName = "billingLocation")]
        public string BillingLocation { get; set; }

        [JsonProperty(PropertyName = "addressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty(PropertyName = "addressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty(PropertyName = "cityState")]
        public string CityState { get; set; }

        [JsonProperty(PropertyName = "zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty(PropertyName = "hmoPracticeSite")]
        public string HMOPracticeSite { get; set; }

        [JsonIgnore()]
        public string FullAddress 
        {
            // Blank or whitespace parts are skipped, and each separator comes with the part that
            // follows it. For AddressLine1 "A", AddressLine2 "B", CityState "C" and ZipCode "Z"
            // the result is "A B, C Z". With only CityState "C" set, it is ", C ".
            get
            {
                
                var result = string.Empty;
                if (!String.IsNullOrWhiteSpace(AddressLine1))
                {
                    sb.Append(AddressLine1);
                }

                if (!String.IsNullOrWhiteSpace(AddressLine2))
                {
                    sb.AppendFormat(" {0}", AddressLine2);
                }

                if (!String.IsNullOrWhiteSpace(CityState))
                {
                    sb.AppendFormat(", {0} ", CityState);
                }

                if (!String.IsNullOrWhiteSpace(ZipCode))
                {
                    sb.Append(ZipCode);
                }

                result = sb.ToString();
                // Without this clear, the next read would append to the previous address and
                // return both.
                sb.Clear();

                return result;
            }
        }
    }
}

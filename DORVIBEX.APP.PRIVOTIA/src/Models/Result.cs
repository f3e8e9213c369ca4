/*
 * Carries one result entry from JSON: id, name, scan and annotation flags, accession number, an
 * optional performed date, status and a URL kept as text. No values are derived, and a null
 * performedDate leaves DatePerformed null.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Result
    {
        public Result()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "isScanned")]
        public bool IsScanned { get; set; }

        [JsonProperty(PropertyName = "hasAnnotation")]
        public bool HasAnnotation { get; set; }

        [JsonProperty(PropertyName = "accessionNumber")]
        public string AccessionNumber { get; set; }

        [JsonProperty(PropertyName = "performedDate")]
        public DateTime? DatePerformed { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "resultUrl")]
        public string ResultUrl { get; set; }
    }
}

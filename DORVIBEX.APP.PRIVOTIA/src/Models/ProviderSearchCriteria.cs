/*
 * Carries provider search values sent as JSON with camelCase keys. The constructor sets empty
 * strings and zero ids, so an untouched instance serializes with those values rather than nulls.
 */
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class ProviderSearchCriteria
    {
        public ProviderSearchCriteria()
        {
            LastName = string.Empty;
            Gender = string.Empty;
            LanguageId = 0;
            SpecialtyId = 0;
            LocationId = 0;         
        }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }
        [JsonProperty(PropertyName = "languageId")]
        public int LanguageId { get; set; }
        [JsonProperty(PropertyName = "specialtyId")]
        public int SpecialtyId { get; set; }
        [JsonProperty(PropertyName = "locationId")]
        public int LocationId { get; set; }
    }
}

/*
 * Holds search values (last name, gender, and language, specialty and location ids) together with
 * lists of languages, specialties, locations and gender pairs. The constructor sets empty strings
 * and zero ids and leaves every list null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class ProviderSearch
    {
        public ProviderSearch()
        {
            LastName = string.Empty;
            Gender = string.Empty;
            LanguageId = 0;
            SpecialtyId = 0;
            LocationId = 0;        
        }

        public string LastName { get; set; }

        public string Gender { get; set; }

        public int LanguageId { get; set; }

        public int SpecialtyId { get; set; }

        public int LocationId { get; set; }

        /// <summary>
        /// None of these properties carry JSON attributes, so Newtonsoft uses the C# names.
        /// </summary>
        public IEnumerable<ProviderLanguage> LanguageList { get; set; }

        public IEnumerable<ProviderSpecialty> SpecialtyList { get; set; }

        public IEnumerable<ProviderLocation> LocationList { get; set; }

        public IEnumerable<KeyValuePair<string, string>> GenderList { get; set; }
    }
}

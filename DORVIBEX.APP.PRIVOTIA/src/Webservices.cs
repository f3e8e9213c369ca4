/*
 * Defines the objects that Newtonsoft.Json fills from service responses, mapping the service's
 * lowercase keys to properties. DashboardResult carries the terms data and the dashboard entries
 * that StateService.SetHomeDashboardItems uses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA
{
    public class DashboardResult
    {
        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }

        [JsonProperty(PropertyName = "termsandconditionsrequired")]
        public bool TermsAndConditionsRequired { get; set; }
            
        [JsonProperty(PropertyName = "termsandconditions")]
        public string TermsAndConditions { get; set; }
            
        [JsonProperty(PropertyName = "dashboardList")]
        public IEnumerable<DashboardItemResult> DashboardList { get; set; }
    }

    public class DashboardItemResult
    {
        /// <summary>
        /// The "id" key maps to SId, and StateService matches it against catalog tiles by exact
        /// string equality.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string SId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Order is parsed but never read by SetHomeDashboardItems, which keeps the list's own
        /// sequence.
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int Order { get; set; }
    }

	public class EvisitResponseResult
	{
		[JsonProperty(PropertyName = "mrn")]
		public string Mrn { get; set; }

		[JsonProperty(PropertyName = "status")]
		public string Status { get; set; }
			
		[JsonProperty(PropertyName = "provider")]
		public string Provider { get; set; }
			
		/// <summary>
		/// Maps the "evisitText" array to a sequence of EvisitText items.
		/// </summary>
		[JsonProperty(PropertyName = "evisitText")]
		public IEnumerable<EvisitText> EvisitText { get; set; }
	}
}

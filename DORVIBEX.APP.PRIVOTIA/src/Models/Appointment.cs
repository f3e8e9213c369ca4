using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Only Id, ProviderName and DepartmentName have explicit JSON keys: appointmentId, provider
    /// and department. The rest bind by property name. StartDate and EndDate start at
    /// DateTime.MinValue, and the time stamps start at zero.
    /// </summary>
    public class Appointment
    {
        public Appointment()
        {
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MinValue;
        }

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentId")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets StartDate.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets EndDate.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets the start time stamp.
        /// </summary>
        public long StartTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the end time stamp.
        /// </summary>
        public long EndTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets Reason.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets ProviderName.
        /// </summary>
        [JsonProperty(PropertyName = "provider")]
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets DepartmentName.
        /// </summary>
        [JsonProperty(PropertyName = "department")]
        public string DepartmentName { get; set; }
             

        /// <summary>
        /// Gets or sets Location.
        /// </summary>
        public string Location { get; set; }
    }
}

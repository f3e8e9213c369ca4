using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Full details of one booked appointment. Department and Location have no JSON attribute and
    /// bind by property name. StatusColor and CanCancel are derived from Status and are excluded
    /// from JSON.
    /// </summary>
    public class AppointmentDetails
    {
        public AppointmentDetails()
        {
        }

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets AppointmentId.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }

        /// <summary>
        /// Gets or sets AppointmentNumber.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentNumber")]
        public string AppointmentNumber { get; set; }

        /// <summary>
        /// Gets or sets AppointmentDate.
        /// </summary>
        [JsonProperty(PropertyName = "dttm")]
        public DateTime DTTM { get; set; }

        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets MRN.
        /// </summary>
        [JsonProperty(PropertyName = "mrn")]
        public string MRN { get; set; }

        /// <summary>
        /// Gets or sets Comment.
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets Comment2.
        /// </summary>
        [JsonProperty(PropertyName = "comment2")]
        public string Comment2 { get; set; }

        /// <summary>
        /// Gets or sets Duration.
        /// </summary>
        [JsonProperty(PropertyName = "duration")]
        public string Duration { get; set; }

        /// <summary>
        /// Gets or sets VisitType.
        /// </summary>
        [JsonProperty(PropertyName = "visitType")]
        public string VisitType { get; set; }

        /// <summary>
        /// Gets or sets ScheduledBy.
        /// </summary>
        [JsonProperty(PropertyName = "scheduledBy")]
        public string ScheduledBy { get; set; }

        /// <summary>
        /// Gets or sets ReferringProvider.
        /// </summary>
        [JsonProperty(PropertyName = "referringProvider")]
        public string ReferringProvider { get; set; }

        /// <summary>
        /// Gets or sets the Appointment Provider.
        /// </summary>
        [JsonProperty(PropertyName = "provider")]
        public AppointmentProvider Provider { get; set; }

        /// <summary>
        /// Gets or sets the Appointment Department.
        /// </summary>
        public AppointmentDepartment Department { get; set; }

        /// <summary>
        /// Gets or sets the Appointment Location.
        /// </summary>
        public AppointmentLocation Location { get; set; }

        /// <summary>
        /// Gets the status color.
        /// </summary>
        [JsonIgnore]
        public Color StatusColor
        {
            // Status matching is exact and case-sensitive. "No Show" and "Cancelled" give #FF4529,
            // and "Arrived" gives #68AF11. Any other non-blank status, including different casing,
            // gives #FDAF11.
            get
            {
                // This grey is returned only for a null or blank Status. Unknown values fall to
                // the switch default instead.
                Color result = Color.FromHex("#686868");
                if (string.IsNullOrWhiteSpace(Status))
                    return result;

                switch (this.Status)
                {
                    case "No Show":
                        result = Color.FromHex("#FF4529");
                        break;
                    case "Cancelled":
                        result = Color.FromHex("#FF4529");
                        break;
                    case "Arrived":
                        result = Color.FromHex("#68AF11");
                        break;
                    default:
                        result = Color.FromHex("#FDAF11");
                        break;
                }

                return result;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance can cancel appointment.
        /// </summary>
        [JsonIgnore]
        public bool CanCancel
        {
            // True only when Status is exactly "Pending". A null Status goes to the default branch
            // and returns false.
            get
            {
                switch (Status)
                {
                    case "Pending":
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}

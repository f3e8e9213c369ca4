using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// Has no JSON attributes, so properties bind by their C# names. DTTM starts at
    /// DateTime.MinValue and every string starts empty, so a field the source never sets reads as
    /// empty rather than null.
    /// </summary>
    public class AppointmentSlot
    {
        public AppointmentSlot()
        {
            DTTM = DateTime.MinValue;
            Department = string.Empty;
            Location = string.Empty;
            Address = string.Empty;
            Provider = string.Empty;
            VisitTypeName = string.Empty;
            ReasonForVisit = string.Empty;
            AdditionalComment = string.Empty;
        }

        /// <summary>
        /// Gets or sets DTTM.
        /// </summary>
        public DateTime DTTM { get; set; }

        /// <summary>
        /// Gets or sets Department.
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets Location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets Address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets Provider.
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// Gets or sets VisitTypeName.
        /// </summary>
        public string VisitTypeName { get; set; }

        /// <summary>
        /// Gets or sets ReasonForVisit.
        /// </summary>
        public string ReasonForVisit { get; set; }

        /// <summary>
        /// Gets or sets AdditionalComment.
        /// </summary>
        public string AdditionalComment { get; set; }
    }

}

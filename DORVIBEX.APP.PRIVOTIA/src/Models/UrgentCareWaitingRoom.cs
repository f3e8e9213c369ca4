/*
 * Describes one urgent-care location read from JSON and turns its raw fields into display values:
 * an icon glyph, wait-time text, and paired background and text colors. The color getters test
 * IsClosed, IsOnlineCheckinAvailable and WaitTimeColor. IconText sets IsOnlineCheckinAvailable to
 * true for one fixed clinic name, so the colors for that location depend on whether IconText was
 * read first. IconText and DisplayDistance both call Name.ToLower, so Name must be set before
 * either is read.
 */
using Newtonsoft.Json;
using System;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class UrgentCareWaitingRoom
    {
        /// <summary>
        /// Backing value for DisplayDistance; it keeps whatever was set, even when the getter
        /// returns false instead.
        /// </summary>
        [JsonIgnore]
        private bool displayDistance;

        /// <summary>
        /// Coordinates and distance start at zero, so a location whose JSON lacks them sits at 0,0
        /// with distance 0.
        /// </summary>
        public UrgentCareWaitingRoom()
        {
            Longitude = 0;
            Latitude = 0;
            DistanceFromLocation = 0.00;
        }

        /// <summary>
        /// Gets or sets ProviderID.
        /// </summary>
        [JsonProperty(PropertyName = "providerID")]
        public int ProviderID { get; set; }

        /// <summary>
        /// Gets or sets address.
        /// </summary>
        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets instructions.
        /// </summary>
        [JsonProperty(PropertyName = "instructions")]
        public string Instructions { get; set; }

        /// <summary>
        /// Gets or sets isOpen24Hours.
        /// </summary>
        [JsonProperty(PropertyName = "isOpen24Hours")]
        public bool IsOpen24Hours { get; set; }

        /// <summary>
        /// Gets or sets latitude.
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets longitude.
        /// </summary>
        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets name.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets phoneNumber.
        /// </summary>
        [JsonProperty(PropertyName = "phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets estimatedWaitTime.
        /// </summary>
        [JsonProperty(PropertyName = "estimatedWaitTime")]
        public int EstimatedWaitTime { get; set; }

        /// <summary>
        /// Gets or sets isAvailable.
        /// </summary>
        [JsonProperty(PropertyName = "isAvailable")]
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Gets or sets numberOfPatientsWaiting.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfPatientsWaiting")]
        public int NumberOfPatientsWaiting { get; set; }

        /// <summary>
        /// Gets or sets waitTimeColor.
        /// </summary>
        [JsonProperty(PropertyName = "waitTimeColor")]
        public string WaitTimeColor { get; set; }

        /// <summary>
        /// Gets or sets unAvailableMessage.
        /// </summary>
        [JsonProperty(PropertyName = "unAvailableMessage")]
        public string UnAvailableMessage { get; set; }

        /// <summary>
        /// Gets or sets isClosed.
        /// </summary>
        [JsonProperty(PropertyName = "isClosed")]
        public bool IsClosed { get; set; }

        /// <summary>
        /// Gets or sets urgentCareClosedMessage.
        /// </summary>
        [JsonProperty(PropertyName = "urgentCareClosedMessage")]
        public string UrgentCareClosedMessage { get; set; }

        /// <summary>
        /// Gets or sets IsOnlineCheckinAvailable.
        /// </summary>
        [JsonProperty(PropertyName = "isOnlineCheckinAvailable")]
        public bool IsOnlineCheckinAvailable { get; set; }

        /// <summary>
        /// Gets or sets UrgentCareUnavailableMessage.
        /// </summary>
        [JsonProperty(PropertyName = "urgentCareUnavailableMessage")]
        public string UrgentCareUnavailableMessage { get; set; }


        [JsonIgnore]
        public string IconText
        {
            get
            {
                // Both sides are lower-cased before the comparison, so any casing of the fixed
                // name matches; a null Name throws here.
                if (string.Compare(Name.ToLower(), "NowClinic".ToLower(), StringComparison.CurrentCulture) == 0)
                {
                    // Reading this getter sets the flag that both color getters test, so until
                    // IconText is read they return the closed colors for this name.
                    IsOnlineCheckinAvailable = true; 
                    return FontelloIcon.ExternalLink;
                }
                return FontelloIcon.Clock;
            }
        }

        public bool DisplayDistance {
            get {
                // The fixed clinic name always hides the distance; any other name returns the set
                // value, which is false by default.
                if (string.Compare(Name.ToLower(), "NowClinic".ToLower(), StringComparison.CurrentCulture) == 0)
                    return false;

                return displayDistance;
            }
            set { displayDistance = value; }
        }

        [JsonIgnore]
        public string WaitTimeText
        {
            get
            {
                // An unavailable location shows its message upper-cased with a trailing space, so
                // "Closed" becomes "CLOSED ". Otherwise an EstimatedWaitTime of 15 becomes "15
                // min".
                if (!IsAvailable)
                    return $"{UnAvailableMessage} ".ToUpper();
                else
                    return $"{EstimatedWaitTime} min";
            }
        }

        [JsonIgnore]
        public Color WaitTimeColorAsColor
        {
            get
            {
                try
                {
                    // Closed locations and those without online check-in get dark grey whatever
                    // WaitTimeColor says; WaitTimeTextAsColor pairs this with white text.
                    if(IsClosed || !IsOnlineCheckinAvailable)
                        return Color.FromHex("#333333");

                    // A blank color gives white. Yellow is compared after Extensions.SafeTrim and
                    // upper-casing, so "#ffff00" also matches, and it is swapped for orange
                    // #FF9800. Any other value is parsed as hex.
                    if (string.IsNullOrWhiteSpace(WaitTimeColor))
                        return Color.White;
                    else if (Extensions.SafeTrim(WaitTimeColor).ToUpper() == "#FFFF00")
                        return Color.FromHex("#FF9800");
                    else
                        return Color.FromHex(WaitTimeColor);
                }
                catch (Exception)
                {
                    // An exception from the checks or the parsing falls back to white.
                    return Color.White;
                }
            }
        }

        [JsonIgnore]
        public Color WaitTimeTextAsColor
        {
            get
            {
                // The text colors mirror the background cases so the text stays readable: here,
                // white text on dark grey.
                if (IsClosed || !IsOnlineCheckinAvailable)
                    return Color.White;

                // A blank WaitTimeColor means a white background, so the text is dark grey.
                if (string.IsNullOrWhiteSpace(WaitTimeColor))
                    return Color.FromHex("#333333");

                try
                {
                    // Unlike the background getter, this is an exact match. "#FFFF00" gives dark
                    // text on orange, while "#ffff00" gives an orange background with white text.
                    if (WaitTimeColor == "#FFFF00")
                        return Color.FromHex("#333333");
                    else
                        return Color.White;
                }
                catch (Exception)
                {
                    return Color.White;
                }
            }
        }

        /// <summary>
        /// This property has no JsonProperty mapping, and nothing here computes it from Latitude
        /// and Longitude, so callers must set it.
        /// </summary>
        public double DistanceFromLocation { get; set; }
    }
}

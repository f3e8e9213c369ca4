/*
 * Holds one urgent care location read from JSON and turns its wait time and color strings into
 * display text and Xamarin.Forms colors. The constructor fills every string with an empty value,
 * so the computed properties have something to work on before data is assigned. IsClosed drives
 * the wait text and both color properties.
 */
using System;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    // All data models used when accessing the urgent care information.
    public class UrgentCare
    {
        public UrgentCare()
        {
            Id = 0;

            Name = string.Empty;
            Address = string.Empty;
            PhoneNumber = string.Empty;
            Instructions = string.Empty;

            NumberOfPatientsWaiting = 0;

            WaitTimeColor = string.Empty;
            EstimatedWaitTime = string.Empty;

            Longitude = 0;
            Latitude = 0;
            DistanceFromLocation = 0;
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        public string Name { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public string Instructions { get; set; }

        public int NumberOfPatientsWaiting { get; set; }

        public string WaitTimeColor { get; set; }
        public string EstimatedWaitTime { get; set; }

        public double Longitude { get; set; }
        public double Latitude { get; set; }

        [JsonIgnore]
        public bool DisplayDistance { get; set; }

        /// <summary>
        /// Case-insensitive match of the whole string "Closed"; any other value is shown as a
        /// number of minutes.
        /// </summary>
        [JsonIgnore]
        public bool IsClosed => EstimatedWaitTime.Equals("Closed", StringComparison.OrdinalIgnoreCase);

        [JsonIgnore]
        public string WaitTimeText
        {
            get
            {
                if (IsClosed)
                {
                    // For example, "Closed" gives "- Closed -", while "15" falls through to give
                    // "- 15 min -".
                    return $"- {EstimatedWaitTime} -";
                }

                return $"- {EstimatedWaitTime} min -";
            }
        }

        [JsonIgnore]
        public Color WaitTimeColorAsColor
        {
            get
            {
                try
                {
                    if (IsClosed)
                    {
                        return Color.FromHex("#333333");
                    }

                    if (string.IsNullOrWhiteSpace(WaitTimeColor))
                    {
                        return Color.White;
                    }

                    // Pure yellow, after trimming and upper-casing, is swapped for orange #FF9800.
                    // Any other value is parsed by Color.FromHex, and a parse failure falls back
                    // to white.
                    if (WaitTimeColor.SafeTrim().ToUpper() == "#FFFF00")
                    {
                        return Color.FromHex("#FF9800");
                    }

                    return Color.FromHex(WaitTimeColor);
                }
                catch(Exception)
                {
                    return Color.White;
                }
            }
        }

        [JsonIgnore]
        public Color WaitTimeTextAsColor
        {
            get
            {
                if (IsClosed)
                {
                    return Color.White;
                }

                // With no color given the background is white, so the text is dark grey.
                if (string.IsNullOrWhiteSpace(WaitTimeColor))
                {
                    return Color.FromHex("#333333");
                }

                try
                {
                    // An exact, case-sensitive comparison with no trimming. Only this value gets
                    // dark text; every other color gets white.
                    if (WaitTimeColor == "#FFFF00")
                    {
                        return Color.FromHex("#333333");
                    }

                    return Color.White;
                }
                catch(Exception)
                {
                    return Color.White;
                }
            }
        }
        /// <summary>
        /// Not marked JsonIgnore, so it takes part in serialization; the constructor leaves it at
        /// 0.
        /// </summary>
        public double DistanceFromLocation { get; set; }

        /// <summary>
        /// The empty check runs first because Regex.IsMatch throws on a null input; the pattern
        /// comes from AppConstants.PhoneNumRegex.
        /// </summary>
        [JsonIgnore]
        public bool IsPhoneValid => !string.IsNullOrEmpty(PhoneNumber) && Regex.IsMatch(PhoneNumber, AppConstants.PhoneNumRegex);
    }
}

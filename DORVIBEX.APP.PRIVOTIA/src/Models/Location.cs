/*
 * Describes a location with address, phone, hours, two flags and coordinates. The constructor sets
 * every field, so strings start empty and numbers start at zero. Only Id has an explicit JSON key;
 * the others bind by property name. A display flag and a phone check are kept out of JSON.
 */
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using DORVIBEX.APP.PRIVOTIA.Controls;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Location
    {
        public Location()
        {
            Id = 0;
            Name = string.Empty;
            Title = string.Empty;
            Description = string.Empty;
            Address = string.Empty;
            PhoneNumber = string.Empty;
            IsActive = false;
            UCHours = string.Empty;
            IsLifestyleCenter = false;            
            Longitude = 0.0;
            Latitude = 0.0;
            DistanceFromLocation = 0.0;
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }        
        public string Name { get; set; }        
        public string Address { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string UCHours { get; set; }
        public bool IsActive { get; set; }
        public bool IsLifestyleCenter { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double DistanceFromLocation { get; set; }

        [JsonIgnore()]
        public bool DisplayDistance { get; set; }

        [JsonIgnore()]
        public bool IsPhoneValid
        {
            get
            {
                // The empty check runs first because Regex.IsMatch throws on null input. A null or
                // empty number counts as invalid.
                return !string.IsNullOrEmpty(PhoneNumber) && Regex.IsMatch(PhoneNumber, AppConstants.PhoneNumRegex);
            }            
        }
    }
}

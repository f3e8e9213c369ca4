/*
 * Models one provider profile and exposes display values taken from its lists of languages,
 * specialties and locations. Each list-based property picks the first entry with IsActive set, so
 * list order decides which active entry wins. The location helpers all go through Location and
 * return empty text when no active location exists. Every computed value is re-derived on each
 * read, and the JsonIgnore marks keep them out of serialized output.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Provider
    {
        /// <summary>
        /// Non-null empty strings let FullName and bindings work without null checks. Photo starts
        /// null, so PhotoImage returns null until bytes are set.
        /// </summary>
        public Provider()
        {
            Id = 0;
            FirstName = string.Empty;
            MiddleName = string.Empty;
            LastName = string.Empty;
            Degree = string.Empty;
            Position = string.Empty;
            Membership = string.Empty;
            Education = string.Empty;
            BoardCertification = string.Empty;
            Certification = string.Empty;
            MedicalSchool = string.Empty;
            Residency = string.Empty;
            Gender = string.Empty;
            PhotoName = string.Empty;
            Photo = null;
            Comment = string.Empty;
            IsActive = false;
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

       //Computed Properties
        [JsonIgnore]
        public string FullName
        {
            get 
            {
                // A whitespace-only middle name is skipped: "First", " ", "Last" gives "First
                // Last", while a middle "M" gives "First M Last".
                if (!string.IsNullOrWhiteSpace(MiddleName))
                {
                    return string.Format("{0} {1} {2}", FirstName, MiddleName, LastName);
                }
                else
                {
                    return string.Format("{0} {1}", FirstName, LastName); 
                }
            }
        }

        public string Degree { get; set; }
        public string Position { get; set; }
        public string Membership { get; set; }
        public string Education { get; set; }
        public string BoardCertification { get; set; }
        public string Certification { get; set; }
        public string MedicalSchool { get; set; }
        public string Residency { get; set; }
        public string Gender { get; set; }
        public string PhotoName { get; set; }
        public byte[] Photo { get; set; }
        //Computed Properties
        [JsonIgnore]
        public ImageSource PhotoImage
        {
            get
            {
                // The factory builds a fresh MemoryStream over the byte array each time the image
                // source asks for a stream, so the image can be loaded more than once.
                if (Photo != null)
                    return ImageSource.FromStream(() => new System.IO.MemoryStream(Photo));
                else
                    return null;
            }
        }
        [JsonIgnore]
        public string PhotoUrl
        {
            // Built from Id alone by HttpService, so it is available even when Photo is null.
            get { return HttpService.GetProviderImageUri(Id); }
        }
        public string Comment { get; set; }
        public bool IsActive { get; set; }

        public IEnumerable<ProviderLanguage> LanguageList { get; set; }

        [JsonIgnore]
        public ProviderLanguage Language
        {
            get
            {
                // Filters the active languages twice, once to count and once to take the first. A
                // null list or no active entry gives null.
                return (LanguageList != null && (LanguageList.Where(l => l.IsActive).Count() > 0)) ? (LanguageList.Where(l => l.IsActive).FirstOrDefault()) : null;
            }
        }

        public IEnumerable<ProviderSpecialty> SpecialtyList { get; set; }

        [JsonIgnore]
        public string Specialty
        {
            get
            {
                // Returns the first active specialty's Name, or an empty string when the list is
                // null or none is active.
                return (SpecialtyList != null && (SpecialtyList.Where(s => s.IsActive).Count() > 0)) ? (SpecialtyList.Where(s => s.IsActive).FirstOrDefault().Name) : string.Empty;
            }

        }

        public IEnumerable<ProviderLocation> LocationList { get; set; }

        [JsonIgnore]
        public ProviderLocation Location
        {
            get
            {
                return (LocationList != null && (LocationList.Where(l => l.IsActive).Count() > 0)) ? (LocationList.Where(l => l.IsActive).FirstOrDefault()) : null;
            }
        }
        [JsonIgnore]
        public string ClinicLocation
        {
            // Each location helper calls Location twice, once for the null check and once for the
            // value. Every read therefore filters LocationList again.
            get { return this.Location == null ? string.Empty : this.Location.Location; }
        }
        [JsonIgnore]
        public string City
        {
            get { return this.Location == null ? string.Empty : this.Location.City; }
        }
        [JsonIgnore]
        public string State
        {
            get {  return this.Location == null ? string.Empty : this.Location.State; }
        }
        [JsonIgnore]
        public string Hours
        {
            get { return this.Location == null ? string.Empty : this.Location.Hours; }
        }
        [JsonIgnore]
        public string Phone
        {
            get { return this.Location == null ? string.Empty : this.Location.Phone; }
        }
    }
}

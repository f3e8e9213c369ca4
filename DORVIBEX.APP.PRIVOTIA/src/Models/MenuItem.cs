/*
 * Describes one menu entry. The constructor gives every text field an empty value, sets
 * NavigateType to "HomePage" and sizes the icon from the platform's Large font size for Label.
 */
using Humanizer;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class MenuItem
    {
        public MenuItem()
        {
            Name = string.Empty;
            Type = string.Empty;
            VectorIcon = string.Empty;
            Description = string.Empty;
            NavigateType = "HomePage";
            IconSizeAsFontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string VectorIcon { get; set; }

        public string Description { get; set; }

        public string NavigateType { get; set; }

        public double IconSizeAsFontSize { get; set; }

        //Computed Properties
        [JsonIgnore]
        public string AutomationId
        {
            // Removes spaces only and appends "Lbl": Name "Lab Results" gives "LabResultsLbl". A
            // null Name set after construction throws here.
            get { return Name.Replace(" ", "") + "Lbl"; }
        }
    }
}

/*
 * Holds one news post and formats its Posted time and HTML Content for display. The constructor
 * starts with id 0, empty text, DateTime.MinValue and inactive.
 */
using Humanizer;
using Newtonsoft.Json;
using System;
using System.Net;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class News
    {
        public News()
        {
            Id = 0;
            Title = string.Empty;
            Content = string.Empty;
            Posted = DateTime.MinValue;
            IsActive = false;
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public DateTime Posted { get; set; }

        //Computed Properties
        [JsonIgnore]
        public string PostedHumanized
        {
            // Humanizer turns the time into relative wording such as "2 hours ago", recomputed
            // against the clock on each read.
            get { return Posted.Humanize(); }
        }

        [JsonIgnore]
        public string PostedLongDate
        {
            // Gives the full weekday, full month name, day without a leading zero and four-digit
            // year, using the current culture.
            get { return string.Format("{0:dddd, MMMM d, yyyy}", Posted); }
        }

        [JsonIgnore]
        public string ContentStripped
        {
            // Decodes entities first so encoded tags like "&lt;b&gt;" become real tags and get
            // stripped too.
            get { return WebUtility.HtmlDecode(Content).StripHtml(); }
        }

        public bool IsActive { get; set; }
    }
}

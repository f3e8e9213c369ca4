/*
 * Holds one FAQ entry whose strings start empty and whose number and flag start at zero and false.
 * ContentStripped exposes Content as plain text, is computed on each read and is kept out of JSON.
 */
using System.Net;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class FAQ
    {
        public FAQ()
        {
            Id = 0;
            Title = string.Empty;
            Content = string.Empty;
            DisplayOrder = 0;
            Category = string.Empty;
            IsActive = false;
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int DisplayOrder { get; set; }
        public string Category { get; set; }
        public bool IsActive { get; set; }

        [JsonIgnore()]
        public string ContentStripped
        {
            // Entities are decoded first, so encoded markup reaches StripHtml as real tags.
            get { return Extensions.StripHtml(WebUtility.HtmlDecode(Content)); }
        }
    }
}

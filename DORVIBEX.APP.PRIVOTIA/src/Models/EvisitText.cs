/*
 * Holds one message of an Evisit thread as mapped from JSON. CommentTxt gives the comment after
 * StripHtml and is ignored when serializing.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class EvisitText
    {
        [JsonProperty(PropertyName = "date")]
        public DateTime Date { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        [JsonProperty(PropertyName = "providercomment")]
        public bool ProviderComment { get; set; }

        //Computed Properties
        [JsonIgnore]
        public string CommentTxt
        {
            get { return Comment.StripHtml(); }
        }
    }
}

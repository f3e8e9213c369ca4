/*
 * JSON models for the e-visit feature, mapped by Newtonsoft through the JsonProperty names on each
 * property. They cover vital readings, the e-visit list with its permission flag and messages,
 * categories with their providers, the request for a new e-visit, and the submit and lookup
 * results. A few JsonIgnore properties derive display values from the mapped fields and are never
 * read from or written to JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Vital
    {
        public Vital()
        {

        }

        [JsonProperty(PropertyName = "group")]
        public int Group { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "dateTaken")]
        public DateTime? DateTaken { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "typeId")]
        public int TypeId { get; set; }

        /// <summary>
        /// Upper-cases the name and appends the value; for example, Name "pulse" and Value "72"
        /// give "PULSE: 72".
        /// </summary>
        [JsonIgnore]
        public string LongName => $"{Name.ToUpper()}: {Value}";
    }

    public class EVisitsResult
    {
        public EVisitsResult()
        {
        }

        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }

        [JsonProperty(PropertyName = "createNewEvisit")]
        public bool CreateNewEvisit { get; set; }

        [JsonProperty(PropertyName = "createNewEvisitNotAllowed")]
        public string CreateNewEvisitNotAllowed { get; set; }

        [JsonProperty(PropertyName = "disclaimer")]
        public string Disclaimer { get; set; }

        [JsonProperty(PropertyName = "evisitList")]
        public IEnumerable<EvisitListResult> EvisitList { get; set; }

        [JsonProperty(PropertyName = "noevisitsmessage")]
        public string NoEvisitsMessage { get; set; }

        /// <summary>
        /// True only when the service sent a non-empty message; null and "" both give false.
        /// </summary>
        [JsonIgnore]
        public bool HasNoEvisitsMessage => !string.IsNullOrEmpty(NoEvisitsMessage);
    }

    public class EVisitProvider
    {
        public EVisitProvider()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }

    public class EvisitCategory
    {
        public EvisitCategory()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "question")]
        public string Question { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "providers")]
        public List<EVisitProvider> Providers { get; set; }
    }

    public class EVisitCategoriesResult
    {
        public EVisitCategoriesResult()
        {
        }

        /// <summary>
        /// Typed as object, so any JSON value is accepted here without conversion to a fixed type.
        /// </summary>
        [JsonProperty(PropertyName = "mrn")]
        public object Mrn { get; set; }

        [JsonProperty(PropertyName = "evisitCategoryList")]
        public List<EvisitCategory> EvisitCategoryList { get; set; }
    }

    public class NewEVisitRequest
    {
        public NewEVisitRequest()
        {
        }

        [JsonProperty(PropertyName = "providerid")]
        public int ProviderId { get; set; }

        [JsonProperty(PropertyName = "catquestionid")]
        public int CatQuestionId { get; set; }
    }

    public class BaseResult
    {
        public BaseResult()
        {
        }
        /// <summary>
        /// These members carry no JsonProperty, so Newtonsoft matches them to JSON keys by property
        /// name.
        /// </summary>
        public double Version { get; set; }
        public string Reference { get; set; }
        public ResponseCode ResponseCode { get; set; }
        public string ResponseMessage { get; set; }

        /// <summary>
        /// Excluded from JSON, so it only holds what code assigns to it.
        /// </summary>
        [JsonIgnore]
        public string Url { get; set; }

        public bool IsSuccess()
        {
            // Any ResponseCode other than Success counts as a failure.
            return ResponseCode == ResponseCode.Success;
        }
    }

    public class EvisitResponse
    {

        public EvisitResponse()
        {
        }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "followupResponse")]
        public string FollowUpResponse { get; set; }
    }


    public class SubmitNewEVisitResult
    {
        public SubmitNewEVisitResult()
        {
        }

        /// <summary>
        /// The lower-case property names are the JSON keys as they stand, since no JsonProperty is
        /// given.
        /// </summary>
        public bool success { get; set; }
        public string message { get; set; }

        /// <summary>
        /// Returns message run through the StripHtml extension; the raw value stays in message.
        /// </summary>
        [JsonIgnore]
        public string MessageTxt => message.StripHtml();
    }

    public class FindIdResult
    {
        public FindIdResult()
        {
        }

        [JsonProperty(PropertyName = "mrn")]
        public string Mrn { get; set; }

        /// <summary>
        /// Mapped from the capitalised key "Name", unlike the lower-case keys used by the other
        /// models here.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
    }
}

/*
 * Carries one order record deserialized from JSON and adds two display helpers. Its three dates
 * are nullable, so a JSON null leaves them null. DateCreatedShort and FastingRequired are derived
 * on each read and excluded from serialization.
 */
using Newtonsoft.Json;
using System;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Order
    {
        public Order()
        {

        }

        [JsonProperty(PropertyName = "requisitionNumber")]
        public string RequisitionNumber { get; set; }

        [JsonProperty(PropertyName = "itemId")]
        public long ItemId { get; set; }

        [JsonProperty(PropertyName = "orderNumber")]
        public string OrderNumber { get; set; }

        [JsonProperty(PropertyName = "orderingProvider")]
        public string OrderingProvider { get; set; }

        [JsonProperty(PropertyName = "approvingProvider")]
        public string ApprovingProvider { get; set; }

        [JsonProperty(PropertyName = "personWhoCreatedOrder")]
        public string PersonWhoCreatedOrder { get; set; }

        [JsonProperty(PropertyName = "orderStatus")]
        public string OrderStatus { get; set; }

        [JsonProperty(PropertyName = "orderCode")]
        public string OrderCode { get; set; }

        [JsonProperty(PropertyName = "orderDescription")]
        public string OrderDescription { get; set; }

        [JsonProperty(PropertyName = "communicationMethod")]
        public string CommunicationMethod { get; set; }

        /// <summary>
        /// These are the created, last-updated and to-be-done dates. Any of them may be null, so
        /// callers must check HasValue.
        /// </summary>
        [JsonProperty(PropertyName = "createdDTTM")]
        public DateTime? DateCreated { get; set; }

        [JsonProperty(PropertyName = "lastUpdateDTTM")]
        public DateTime? DateLastUpdated { get; set; }

        [JsonProperty(PropertyName = "toBeDoneDate")]
        public DateTime? DateToBeDone { get; set; }

        [JsonProperty(PropertyName = "site")]
        public string Site { get; set; }

        /// <summary>
        /// The location and its display value come from separate keys; the display text is not
        /// built from the other here.
        /// </summary>
        [JsonProperty(PropertyName = "requestingPerformingLocation")]
        public string RequestingPerformingLocation { get; set; }

        [JsonProperty(PropertyName = "requestingPeformingLocationDisplay")]
        public string RequestingPeformingLocationDisplay { get; set; }

        [JsonProperty(PropertyName = "annotation")]
        public string Annotation { get; set; }

        [JsonProperty(PropertyName = "orderPriority")]
        public string OrderPriority { get; set; }

        [JsonProperty(PropertyName = "orderingFastingModifier")]
        public int OrderingFastingModifier { get; set; }

        //Computed Properties
        [JsonIgnore]
        public DateTime? DateCreatedShort
        {
            get
            {
                // Drops the time of day, so a creation at 14:30 yields the same date at 00:00. A
                // null DateCreated yields DateTime.MinValue, so despite the nullable type this
                // never returns null.
                if (DateCreated.HasValue)
                    return DateCreated.Value.Date;
                else
                    return DateTime.MinValue;
            }
        }

        [JsonIgnore]
        public bool FastingRequired
        {
            // Any positive modifier counts as fasting: 1 or 2 gives true, while 0 or a negative
            // value gives false.
            get { return OrderingFastingModifier > 0; }
        }
    }
}

/*
 * Response models for authentication, visits, contacts, medications, results and invoices, filled
 * by Newtonsoft from service JSON. Almost none carry JsonProperty attributes, so each property
 * name, lower-case or snake_case as written, is the JSON key it binds to. Invoice adds JsonIgnore
 * properties that turn its isUnpaid flag and createdDate into label text and Xamarin.Forms colors.
 * VisitContactInfo derives whether a phone number is present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DORVIBEX.APP.PRIVOTIA.Controls;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// The snake_case property names match the response keys verbatim; there is no JsonProperty
    /// mapping.
    /// </summary>
    public class AuthResult
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string validation_text { get; set; }
    }

    /// <summary>
    /// Holds the same token fields as AuthResult plus a success flag; the two types are separate
    /// and not related by inheritance.
    /// </summary>
    public class CreatePortalUserResult
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string validation_text { get; set; }
        public bool success { get; set; }
    }

    public class VisitSummary
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public string VisitText { get; set; }
    }

    /// <summary>
    /// PascalCase counterpart of VisitContactInfo with an extra Id. Newtonsoft matches names
    /// case-insensitively when reading, so the same JSON keys can bind to either type.
    /// </summary>
    public class ContactDetail
    {
        public int Id { get; set; }
        public int SortId { get; set; }

        public string Category { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactWebsite { get; set; }
    }

    public class VisitEncounter
    {
        public int id { get; set; }
        public int patientId { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Non-nullable, so a missing dttm leaves DateTime.MinValue.
        /// VisitEncounterDetail.encounterDate is nullable and stays null instead.
        /// </summary>
        public DateTime dttm { get; set; }
        public int providerId { get; set; }
        public string provider { get; set; }
        public string appointmentNumber { get; set; }
        public string visitNumber { get; set; }
        public string reason { get; set; }
        public string department { get; set; }
    }

    public class VisitEncounterDetail
    {
        public int encounterId { get; set; }
        public DateTime? encounterDate { get; set; }
        public int patientId { get; set; }
        public string patientName { get; set; }
        public string provider { get; set; }
        public string reason { get; set; }
        public string department { get; set; }
    }

    public class VisitContactInfo
    {
        public int sortId { get; set; }
        public string category { get; set; }
        public string contactName { get; set; }
        public string contactPhone { get; set; }
        public string contactWebsite { get; set; }

        /// <summary>
        /// False for both a null and an empty contactPhone.
        /// </summary>
        [JsonIgnore]
        public bool IsPhoneAvail => !string.IsNullOrEmpty(contactPhone);
    }

    public class VisitOrderItem
    {
        public string name { get; set; }
    }

    public class VisitOrder
    {
        /// <summary>
        /// One radiology phone number applies to the whole order. The labs and radiology name lists
        /// are separate, and either stays null if its key is absent.
        /// </summary>
        public string radiologyPhoneNumber { get; set; }
        public List<VisitOrderItem> labs { get; set; }
        public List<VisitOrderItem> radiology { get; set; }
    }

    public class VisitProblem
    {
        public string name { get; set; }
    }

    public class VisitVital
    {
        public string name { get; set; }
        public string value { get; set; }
        /// <summary>
        /// takenWhen is kept as the raw string and is not parsed into a date.
        /// </summary>
        public string takenWhen { get; set; }
    }

    public class VisitVitalResult
    {
        public List<VisitVital> vitals { get; set; }
        public string bmiExclaimer { get; set; }
        public string bloodPressureExclaimer { get; set; }
        public string vitalExclaimer { get; set; }
    }

    public class VisitMedicationlResult
    {
        public List<VisitMedication> medications { get; set; }
        public string medicationDisclaimer { get; set; }
        public string medicationDirections { get; set; }
    }

    public class VisitMedication
    {
        public string medName { get; set; }
        public string prescriptionsStatus { get; set; }
        public string pharmacyName { get; set; }
        public string pharmacyAddress1 { get; set; }
        public string pharmacyAddress2 { get; set; }
        public string pharmacyZip { get; set; }
        public string pharmacyPhoneNumber { get; set; }
    }

    public class VisitImmunization
    {
        public string name { get; set; }
        /// <summary>
        /// Nullable, so a missing or null date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? datePerformed { get; set; }
        public string status { get; set; }
    }

    public class VisitResultDetail
    {
        /// <summary>
        /// A long, unlike the int ids used by the other models.
        /// </summary>
        public long activityId { get; set; }
        public string name { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Unlike VisitImmunization and VisitDocument, datePerformed here is a string and is not
        /// parsed.
        /// </summary>
        public string datePerformed { get; set; }
    }

    public class VisitDocument
    {
        public int id { get; set; }
        public DateTime? dttm { get; set; }
        public string mnemonic { get; set; }
        public string accessionNumber { get; set; }
        public string status { get; set; }
        public string owner { get; set; }
        public string site { get; set; }
        public string siteAddress { get; set; }
        public string sitePhoneNumber { get; set; }
        public string appointmentNumber { get; set; }
        public string mrn { get; set; }
        public bool isScannedResult { get; set; }
        public string name { get; set; }
    }

    public class VisitResult
    {
        /// <summary>
        /// Pairs a result entry with its document; either part can be null, since both are plain
        /// reference properties.
        /// </summary>
        public VisitResultDetail ResultDetail { get; set; }
        public VisitDocument Document { get; set; }
    }

    public class Invoice
    {
        public int invoiceNumber { get; set; }
        public string group { get; set; }
        public string groupNumber { get; set; }
        public string guarantorId { get; set; }
        public double balance { get; set; }
        public double selfPayAmount { get; set; }
        public double totalCharge { get; set; }
        public DateTime createdDate { get; set; }
        public string billingArea { get; set; }
        public string division { get; set; }
        public string location { get; set; }
        public string fsc { get; set; }
        public string fscNumber { get; set; }
        public string provider { get; set; }
        public string referringProvider { get; set; }
        public bool isUnpaid { get; set; }

        [JsonIgnore]
        public bool IsPaid => !isUnpaid;

        [JsonIgnore]
        public string IsUnpaidAsTxt
        {
            get
            {
                if (isUnpaid)
                {
                    // Labels are padded with a space on each side: unpaid gives " DUE " and paid
                    // gives " PAID ".
                    return " DUE ";

                }
                return " PAID ";
            }
        }

        [JsonIgnore]
        public Color TxtIsPaidAsColor
        {
            get
            {
                // Unpaid invoices get white text, which sits on the red background below; paid
                // invoices get black text.
                if (isUnpaid)
                {
                    return Color.White;

                }
                return Color.Black;
            }
        }

        [JsonIgnore]
        public Color TxtIsPaidBackgroundAsColor
        {
            get
            {
                if (isUnpaid)
                {
                    return Color.Red;

                }
                // Paid invoices on Android use the main background color from AppConstants; other
                // platforms get white.
                if (Device.OS == TargetPlatform.Android)
                {
                    return AppConstants.MainBackgroundColor;
                }
                return Color.White;
            }
        }

        [JsonIgnore]
        public string TxtBalance
        {
            get
            {
                if (isUnpaid)
                {
                    // createdDate is formatted with the month spelled out, a two-digit day and a
                    // four-digit year, using the current culture's month names. It follows
                    // "Current due as of " or "Paid as of ".
                    return "Current due as of " + createdDate.ToString("MMMM dd, yyyy");
                }
                return "Paid as of " + createdDate.ToString("MMMM dd, yyyy");
            }
        }

        /// <summary>
        /// Not part of the JSON; it only holds what code assigns.
        /// </summary>
        [JsonIgnore]
        public Image InvoiceIconImg { get; set; }
    }

    public class SelfPayInvoice
    {
        public int invoiceNumber { get; set; }
        public int internalInvoiceNumber { get; set; }
        public string group { get; set; }
        public string groupNumber { get; set; }
        public string guarantorId { get; set; }
        /// <summary>
        /// Amounts here are int, whereas Invoice uses double for the same balance, selfPayAmount
        /// and totalCharge fields.
        /// </summary>
        public int balance { get; set; }
        public int selfPayAmount { get; set; }
        public int totalCharge { get; set; }
        public DateTime createdDate { get; set; }
        public string billingArea { get; set; }
        public string division { get; set; }
        public string location { get; set; }
        public string fsc { get; set; }
        public string fscNumber { get; set; }
        public string provider { get; set; }
        public string referringProvider { get; set; }
        public bool isUnpaid { get; set; }
        public bool isTraced { get; set; }
        public bool isClaimedPrepared { get; set; }
        public string appointmentNumber { get; set; }
        public string mrn { get; set; }
        public bool isError { get; set; }
        public string errorMessage { get; set; }
        /// <summary>
        /// Items are typed as object, so each transaction is kept as whatever Newtonsoft produces
        /// for an untyped value.
        /// </summary>
        public List<object> transactions { get; set; }

        public bool isNew { get; set; }

        public bool isDeleted { get; set; }
        public bool isChild { get; set; }
    }

    public class InvoicesResult
    {
        /// <summary>
        /// The summary balance is int, while each Invoice.balance is double.
        /// </summary>
        public int balance { get; set; }
        public string groupName { get; set; }
        public string groupNumber { get; set; }
        public string guarantorMrn { get; set; }
        public string mrn { get; set; }
        public List<Invoice> invoices { get; set; }
    }
}

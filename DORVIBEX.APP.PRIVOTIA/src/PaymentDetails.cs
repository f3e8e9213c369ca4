/*
 * Holds an account's payment data as read by Json.NET, plus JsonIgnore'd display values derived
 * from the balance and invoice list, such as paid status text and color.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA
{

    public class PaymentDetails
    {
        public double balance { get; set; }
        public string groupName { get; set; }
        public string groupNumber { get; set; }
        public string guarantorMrn { get; set; }
        public string mrn { get; set; }
        public List<Invoice> invoices { get; set; }

        [JsonIgnore]
        public int InvoiceCount
        {
            get
            {
                // A null invoice list counts as zero invoices rather than throwing.
                if (invoices == null)
                    return 0;
                return invoices.Count;
            }
        }

        [JsonIgnore]
        public DateTime BalanceDate
        {
            // Reads the clock on every get, so the value changes between reads.
            get { return DateTime.Now; }            
        }

        [JsonIgnore]
        public bool IsPaid {
            // A zero or negative balance counts as paid; for example, -5.0 gives IsPaid true and
            // IsUnpaid false.
            get { return balance <= 0; }
        }

        [JsonIgnore]
        public bool IsUnpaid
        {
            get { return balance > 0; }
        }

        [JsonIgnore]
        public string AccountStatusAsTxt
        {
			// Both status text and color come from IsUnpaid, so they always agree.
			get { return IsUnpaid ? " UNPAID " : " PAID "; }
        }

        [JsonIgnore]
        public Color AccountStatusTxtColor
        {
            get { return IsUnpaid ? Color.Red : Color.Black; }
        }

        [JsonIgnore]
        public string LastInvoiceDate
        {
            get
            {
                // The first list entry is taken as the last invoice, without sorting; a null or
                // empty list yields "n/a".
                if (invoices != null && invoices.Count > 0)
                {
                    // Full month name, two-digit day, four-digit year and 12-hour time with an
                    // AM/PM designator, in the current culture.
                    return invoices[0].createdDate.ToString("MMMM dd, yyyy h:mm tt");
                }
                return "n/a";
            }
        }
    }

}

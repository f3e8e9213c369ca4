/*
 * Holds the invoice handed in by the caller as PaymentInvoice and exposes it unchanged to the page
 * given to the base view model.
 */
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Humanizer;
using Plugin.Messaging;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class PaymentDetailsViewModel : BaseViewModel
    {
        public Invoice PaymentInvoice { get; set; }
        public PaymentDetailsViewModel(Page page, Invoice invoice) : base(page)
        {
            PaymentInvoice = invoice;
        }
    }
}

/*
 * Loads the payment record as the invoice list view model does, but keeps the original Invoice
 * objects and orders them unpaid first, then newest first, in Invoices. ExecuteGetInvoicesCommand
 * guards on IsBusy, resets the error state, fetches, assigns PaymetDetails and then calls
 * SortUnpaidFirst, which rebuilds Invoices from PaymetDetails.invoices. Any caught exception ends
 * by popping the current page, and DataRetrieved is set once an attempt finishes, whether or not
 * it succeeded.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Humanizer;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class PaymentsViewModel : BaseViewModel
    {
        private Image invoiceIconImg;
        readonly IDataStore dataStore;
        public ObservableCollection<Invoice> Invoices { get; set; }

        public bool DataRetrieved { get; set; }

        private PaymentDetails paymentDetails;
        public PaymentDetails PaymetDetails
        {
            get => paymentDetails;
            set => SetProperty(ref paymentDetails, value);
        }

        string paymentsDisclaimer;
        public string PaymentsDisclaimer
        {
            get => paymentsDisclaimer;
            set => SetProperty(ref paymentsDisclaimer, value);
        }

        public PaymentsViewModel(PaymentBalancePage page) : base(page)
        {
            this.dataStore = DependencyService.Get<IDataStore>();
            Invoices = new ObservableCollection<Invoice>();

            invoiceIconImg = new Image()
            {
                Aspect = Aspect.AspectFit,
            };
            invoiceIconImg.Source = ImageSource.FromFile("ic_invoice.png");
            // Gives PaymetDetails a non-null empty value before the first fetch completes.
            PaymetDetails = new PaymentDetails();
        }

        Command getInvoicesCommand;

        public Command GetInvoicesCommand
        {
            get
            {
                return getInvoicesCommand ??
                       (getInvoicesCommand = new Command(async () => await ExecuteGetInvoicesCommand(), () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetInvoicesCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;

            GetInvoicesCommand.ChangeCanExecute();
            // Called with empty texts and false at the start of each run, and with the no-payments
            // text and true when the fetched record yields no invoices.
            SetError(string.Empty, string.Empty, false);

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }
                // Cleared before the request, so a failed or empty fetch leaves the list empty
                // rather than stale; an offline run returns earlier and keeps the old list.
                Invoices.Clear();
                var result = await dataStore.GetPaymentsAsync("");

                if (result != null && result.Count() > 0)
                {
                    PaymetDetails = new PaymentDetails
                    {
                        balance = result.ElementAt(0).balance,
                        groupName = result.ElementAt(0).groupName,
                        groupNumber = result.ElementAt(0).groupNumber,
                        guarantorMrn = result.ElementAt(0).guarantorMrn,
                        mrn = result.ElementAt(0).mrn,
                        invoices = result.ElementAt(0).invoices
                    };

                    SortUnpaidFirst();
                    // An empty list here means the record had no invoices or a null invoice
                    // collection; a null or empty result from the store shows no error at all.
                    if (!Invoices.Any())
                        SetError(string.Empty, "You have no payments at this time.", true);
                }
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Payments Records", "You have no payments at this time.", "OK");
                }
                else if(!await HandleException(ex, isCustom: true, paramsArray: new[] { "payments" }))
                {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex);
                }
                // Runs after every caught exception, on both the not-found path and the
                // HandleException path, so the page is left whenever the fetch fails.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
            }
            finally
            {
                // Set even after failures or the offline return, so it marks a finished attempt,
                // not successful data.
                DataRetrieved = true;
                IsBusy = false;
                IsNotBusy = true;
                GetInvoicesCommand.ChangeCanExecute();
            }
        }
        
        public void SortUnpaidFirst()
        {
            if(PaymetDetails != null && PaymetDetails.invoices != null)
            {
                Invoices.Clear();
                // True sorts above false, so descending puts unpaid first, then newest
                // createdDate; e.g. paid X (day 9), unpaid Y (day 2), unpaid Z (day 5) become Z,
                // Y, X. Null PaymetDetails or invoices leave Invoices untouched.
                foreach (var invoice in from h in PaymetDetails.invoices orderby h.isUnpaid descending, h.createdDate descending select h)
                {
                    Invoices.Add(invoice);
                }
            }
        }
    }
}

/*
 * Fetches the payment record from the data store and fills Invoices with field-by-field copies of
 * the first record's invoices for the bound page. GetInvoicesCommand runs
 * ExecuteGetInvoicesCommand, which uses IsBusy both as a reentry guard and as the command's
 * can-execute test, so the command is re-evaluated when the flag changes at the start and in
 * finally. A not-found failure alerts and pops the current page; every other failure goes to the
 * base HandleException.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class InvoicesViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public PaymentDetails PaymetDetails { get; set; }
        public ObservableCollection<Invoice> Invoices { get; set; }

        string paymentsDisclaimer;
        public string PaymentsDisclaimer
        {
            get => paymentsDisclaimer;
            set => SetProperty(ref paymentsDisclaimer, value);
        }

        public InvoicesViewModel(ContentPage page) : base(page)
        {
            this.dataStore = DependencyService.Get<IDataStore>();
            Invoices = new ObservableCollection<Invoice>();
        }

        Command getInvoicesCommand;

        public Command GetInvoicesCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same Command
                // instance and ChangeCanExecute reaches it.
                return getInvoicesCommand ??
                       (getInvoicesCommand = new Command(async () => await ExecuteGetInvoicesCommand(), () => { return !IsBusy; }));
            }
        }

        async Task ExecuteGetInvoicesCommand()
        {
            // The can-execute test only covers bound controls; this guard also stops direct calls
            // made while IsBusy is true.
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;

            GetInvoicesCommand.ChangeCanExecute();

            try
            {
                // When offline, the alert is shown and the method returns before Invoices is
                // cleared, so the previous list stays; finally still resets the busy state.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                Invoices.Clear();
                var result = await dataStore.GetPaymentsAsync("");

                // Only the first record is used; a null or empty result leaves Invoices empty with
                // no message.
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

                    foreach (var invoice in PaymetDetails.invoices)
                    {
                        // Each entry is a new Invoice holding the listed fields, not the object
                        // from PaymetDetails.invoices; any other member keeps what a new Invoice
                        // starts with.
                        var invoiceCopy = new Invoice()
                        {
                            invoiceNumber = invoice.invoiceNumber,
                            provider = invoice.provider,
                            location = invoice.location,
                            fsc = invoice.fsc,
                            balance = invoice.balance,
                            group = invoice.group,
                            groupNumber = invoice.groupNumber,
                            guarantorId = invoice.guarantorId,
                            selfPayAmount = invoice.selfPayAmount,
                            totalCharge = invoice.totalCharge,
                            billingArea = invoice.billingArea,
                            division = invoice.division,
                            createdDate = invoice.createdDate,
                            isUnpaid = invoice.isUnpaid
                        };
                        Invoices.Add(invoiceCopy);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exact type match, so a subclass of NotFoundException falls through to
                // HandleException instead.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Payments Records", "You have no payments at this time.", "OK");
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                }
                else if (!await HandleException(ex, isCustom: true, paramsArray: new[] { "payments" }))
                {
                    // Reached only when HandleException returns false; a generic alert is shown
                    // and the exception is reported to Insights.
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetInvoicesCommand.ChangeCanExecute();
            }
        }
    }
}

/*
 * Loads a patient's renewable medications from the injected data store into bindable collections
 * and message strings, then submits the user's selected medications for renewal. Each command
 * checks connectivity first and sends unhandled exceptions through HandleException, a generic
 * alert and Insights. Each command also clears its guard flag and re-raises CanExecute in a
 * finally block. The initial load and the renew action share IsBusy, so either one returns early
 * while the other runs; refresh uses IsRefreshing instead. Renewing reads RenewMedication.MRN, so
 * a load must complete before the renew command is used.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin;

using Plugin.Settings;
using Plugin.Connectivity;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;


namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private {

    public class RenewMedicationViewModel : BaseViewModel {
        /// <summary>
        /// Resolved once in the constructor through DependencyService and shared by all three
        /// commands.
        /// </summary>
        private readonly IDataStore dataStore;

        public RenewMedication RenewMedication { get; set; }

        public ObservableCollection<RenewableMedication> RenewableMedications { get; set; }
        public ObservableCollection<Grouping<bool, RenewableMedication>> RenewableMedicationsGrouped { get; set; }

        private string mrn;
        public string MRN {
            get { return mrn; }
            set { SetProperty(ref mrn, value, "MRN"); }
        }

        private string renewMedicationsMessage;
        public string RenewMedicationsMessage {
            get { return renewMedicationsMessage; }
            set { SetProperty(ref renewMedicationsMessage, value, "RenewMedicationsMessage"); }
        }

        private string medicationsToRenewLabel;
        public string MedicationsToRenewLabel {
            get { return medicationsToRenewLabel; }
            set { SetProperty(ref medicationsToRenewLabel, value, "MedicationsToRenewLabel"); }
        }

        private string renewMedicationConfirmation;
        public string RenewMedicationConfirmation {
            get { return renewMedicationConfirmation; }
            set { SetProperty(ref renewMedicationConfirmation, value, "RenewMedicationConfirmation"); }
        }

        private string unableToRenewMedication;
        public string UnableToRenewMedication {
            get { return unableToRenewMedication; }
            set { SetProperty(ref unableToRenewMedication, value, "UnableToRenewMedication"); }
        }

        private List<long> renewMedicationSelectionList;
        public List<long> RenewMedicationSelectionList {
            get { return renewMedicationSelectionList; }
            set { SetProperty(ref renewMedicationSelectionList, value, "RenewMedicationSelectionList"); }
        }

        /// <summary>
        /// The getter ignores the backing field and builds text from the live collection, e.g.
        /// three items give "RenewableMedications.Count: 3"; the setter only raises the change
        /// notification.
        /// </summary>
        private string medicationCount;
        public string MedicationCount {
            get {
                return string.Format("RenewableMedications.Count: {0}", RenewableMedications.Count);
            }
            set { SetProperty(ref medicationCount, value, "MedicationCount"); }
        }

        public RenewMedicationViewModel(Page page) : base(page) {
            Title = "Renew Medications";

            dataStore = DependencyService.Get<IDataStore>();

            RenewableMedications = new ObservableCollection<RenewableMedication>();
            RenewableMedicationsGrouped = new ObservableCollection<Grouping<bool, RenewableMedication>>();

            RenewMedicationsMessage = string.Empty;
            MedicationsToRenewLabel = string.Empty;
            RenewMedicationConfirmation = string.Empty;
            UnableToRenewMedication = string.Empty;
            // Starts empty so that the Clear calls in each command have a list to act on.
            RenewMedicationSelectionList = new List<long>();
        }

        private Command refreshCommand;
        public Command RefreshCommand {
            get {
                // Created lazily on first access; its CanExecute is tied to IsRefreshing, not
                // IsBusy, so a refresh is not blocked by a running load or renew.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => { return !IsRefreshing; }));
            }
        }

        private async Task ExecuteRefreshCommand() {
            // Guards against re-entry when Execute is called directly, since CanExecute is only
            // advisory.
            if (IsRefreshing) { return; }

            IsRefreshing = true;
            // Re-evaluates CanExecute so bound controls disable while the refresh is running.
            RefreshCommand.ChangeCanExecute();

            try {
                // Returning here still runs the finally block, so the flag is reset.
                if (!CrossConnectivity.Current.IsConnected) {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                RenewMedicationSelectionList.Clear();

                // The list is cleared before the await, so the view shows nothing until the
                // response arrives.
                RenewableMedications.Clear();
                RenewMedication = await dataStore.GetRenewableMedicationsAsync(string.Empty);

                if (RenewMedication != null) {
                    MRN = RenewMedication.MRN;

                    // Keeps the server's order; unlike the initial load, this path neither sorts
                    // nor leaves the page when the list is empty.
                    foreach (RenewableMedication m in RenewMedication.MedicationList) {
                        RenewableMedications.Add(m);
                    }

                    // Assigning any value only triggers a change notification; the displayed text
                    // still comes from the getter.
                    MedicationCount = RenewableMedications.Count.ToString();

                    if (RenewMedication.MedicationResources != null) {
                        RenewMedicationsMessage = RenewMedication.MedicationResources.RenewMedications.StripHtml();
                        MedicationsToRenewLabel = RenewMedication.MedicationResources.MedicationsToRenewLabel;
                        RenewMedicationConfirmation = RenewMedication.MedicationResources.RenewMedicationConfirmation;
                        UnableToRenewMedication = RenewMedication.MedicationResources.UnableToRenewMedication;
                    }
                }
            }
            catch (Exception ex) {
                // A false result from HandleException means the exception was not dealt with, so
                // the generic alert is shown and a warning is reported.
                if (!await HandleException(ex, false)) {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex, Insights.Severity.Warning);
                }
            }
            finally {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        private Command getRenewableMedicationsCommand;
        public Command GetRenewableMedicationsCommand {
            get {
                return getRenewableMedicationsCommand ?? (getRenewableMedicationsCommand = new Command(async () => await ExecuteGetRenewableMedicationsCommand(), () => { return !IsBusy; }));
            }
        }

        private async Task ExecuteGetRenewableMedicationsCommand() {
            if (IsBusy) { return; }

            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy here and in the finally block, for
            // bindings that need the negated value.
            IsNotBusy = false;

            GetRenewableMedicationsCommand.ChangeCanExecute();

            try {
                if (!CrossConnectivity.Current.IsConnected) {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                RenewMedicationSelectionList.Clear();

                RenewableMedications.Clear();
                RenewMedication = await dataStore.GetRenewableMedicationsAsync(string.Empty);

                if (RenewMedication != null) {
                    // With no medications there is nothing to show, so the user is told and the
                    // page is popped from the main page's navigation stack; finally still resets
                    // the busy state.
                    if (RenewMedication.MedicationList == null || RenewMedication.MedicationList.Count() <= 0) {
                        await page.DisplayAlert("Not Found", string.Format("No {0} found at this time.", "medications"), "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                        return;
                    }

                    MRN = RenewMedication.MRN;

                    // Sorting on a bool descending puts true before false. OrderByDescending is
                    // stable, so [A false, B true, C false] becomes B, A, C.
                    foreach (RenewableMedication m in RenewMedication.MedicationList.OrderByDescending(m => m.IsRenewable)) {
                        RenewableMedications.Add(m);
                    }

                    MedicationCount = RenewableMedications.Count.ToString();

                    if (RenewMedication.MedicationResources != null) {
                        RenewMedicationsMessage = RenewMedication.MedicationResources.RenewMedications.StripHtml();
                        // Collapses each run of whitespace left after stripping HTML into one
                        // space, e.g. "Please\n\n  renew" becomes "Please renew".
                        Regex r = new Regex(@"\s+");
                        RenewMedicationsMessage = r.Replace(RenewMedicationsMessage, @" ");

                        MedicationsToRenewLabel = RenewMedication.MedicationResources.MedicationsToRenewLabel;
                        RenewMedicationConfirmation = RenewMedication.MedicationResources.RenewMedicationConfirmation;
                        UnableToRenewMedication = RenewMedication.MedicationResources.UnableToRenewMedication;
                    }
                }
            }
            catch (Exception ex) {
                if (!await HandleException(ex, false)) {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex, Insights.Severity.Warning);
                }
            }
            finally {
                IsBusy = false;
                IsNotBusy = true;
                GetRenewableMedicationsCommand.ChangeCanExecute();
            }
        }

        private Command renewMedicationsCommand;
        public Command RenewMedicationsCommand {
            get {
                return renewMedicationsCommand ?? (renewMedicationsCommand = new Command(async () => await ExecuteRenewMedicationsCommand(), () => { return !IsBusy; }));
            }
        }

        private async Task ExecuteRenewMedicationsCommand() {
            if (IsBusy) { return; }

            IsBusy = true;
            RenewMedicationsCommand.ChangeCanExecute();

            try {
                if (!CrossConnectivity.Current.IsConnected) {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The query is deferred, so it is evaluated twice: once by Count() and again by
                // string.Join. Both passes read the IsSelected flags as they are at that moment.
                IEnumerable<long> selectedItems = RenewableMedications.Where(i => i.IsSelected == true).Select(i => i.Id);

                // With nothing selected the command ends silently, with no prompt shown.
                if (selectedItems.Count() <= 0) { return; }

                // The two-button DisplayAlert returns true only when OK is chosen.
                bool renew = await page.DisplayAlert("Renew Medication(s)", "Click OK to renew the medication(s) you have selected.", "OK", "CANCEL");

                if (renew) {
                    // Ids are joined with commas, e.g. 12, 40 and 7 become "12,40,7". The MRN
                    // comes from the last loaded RenewMedication.
                    RenewMedicationRequest request = new RenewMedicationRequest() { MRN = RenewMedication.MRN, RenewMedicationsList = string.Join(",", selectedItems) };
                    RenewMedication renewMedication = await dataStore.RenewMedicationsAsync(request, string.Empty);

                    // Success is judged only by a non-empty renewMedicationsList in the response.
                    // Any other non-throwing result ends without a message.
                    if (renewMedication != null && !string.IsNullOrEmpty(renewMedication.renewMedicationsList)) {
                        // These are the same objects that were added to RenewableMedications, so
                        // resetting them here also updates the bound list items.
                        foreach (RenewableMedication renewableMedication in RenewMedication.MedicationList) {
                            if (renewableMedication.IsSelected) {
                                renewableMedication.IsSelected = false;
                                renewableMedication.BackgroundColor = Color.White;
                            }
                        }

                        RenewMedicationSelectionList.Clear();
                        // Clears the list stored on the loaded model so later renewals start with
                        // nothing carried over.
                        RenewMedication.renewMedicationsList = string.Empty;

                        await page.DisplayAlert("Medication(s) renewed!", "The medication(s) you have submitted for renewal have been sent to your provider for approval.\n\nPlease allow 72 hours for your provider to process this request. Contact your selected pharmacy for availability information.", "OK");
                    }
                }
            }
            catch (Exception ex) {
                if (!await HandleException(ex, false)) {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex, Insights.Severity.Warning);
                }
            }
            finally {
                IsBusy = false;
                RenewMedicationsCommand.ChangeCanExecute();
            }
        }
    }
}

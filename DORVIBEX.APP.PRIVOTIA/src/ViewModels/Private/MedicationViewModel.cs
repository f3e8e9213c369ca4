/*
 * Fetches active medications from the shared IDataStore into Medications and rebuilds
 * MedicationsGrouped, one group per medication name. RefreshCommand, guarded by IsRefreshing, and
 * GetMedicationsCommand, guarded by IsBusy and IsNotBusy, run the same load: connectivity check,
 * fetch, refill, then Sort. Each clears its flag in finally, so the command is enabled again after
 * success, failure or an offline return. OnCallTappedCommand takes a tapped medication, confirms
 * the pharmacy number with the user and dials it when the device can place calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Plugin.Messaging;
using Plugin.Connectivity;
using Plugin.Settings;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class MedicationViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IDataStore dataStore;
        private Command refreshCommand;
        private Command getMedicationsCommand;

        /// <summary>
        /// Typed as ICommand and built once in the constructor, unlike the load commands, which are
        /// created on first access.
        /// </summary>
        private System.Windows.Input.ICommand onCallTappedCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Medications
        /// </summary>
        public ObservableCollection<Models.MedicationDetails> Medications { get; set; }

        /// <summary>
        /// Medications Grouped by Name
        /// </summary>
        public ObservableCollection<Grouping<string, Models.MedicationDetails>> MedicationsGrouped { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVIBEX.APP.PRIVOTIA.ViewModels.Private.MedicationViewModel"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public MedicationViewModel(Page page) : base(page)
        {
            // Get Local Resources
            Title = "Medications";

            // Data Source
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Collections
            Medications = new ObservableCollection<Models.MedicationDetails>();
            // Both collections are created once and only cleared and refilled later, so bindings
            // keep the same instances.
            MedicationsGrouped = new ObservableCollection<Grouping<string, MedicationDetails>>();

            // Command
            onCallTappedCommand = new Command(OnCallTapped);
        }
        #endregion

        #region RefreshCommand
        public Command RefreshCommand
        {
            get
            {
                // Cached after first access; its CanExecute reads IsRefreshing, and bound controls
                // re-read it only after ChangeCanExecute.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => !IsRefreshing));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            // Prevent Multiple Executions
            if (IsRefreshing)
            {
                return;
            }

            // Indictate Loading
            IsRefreshing = true;
            // Disables this command for bound controls while the load runs.
            RefreshCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // Returning inside try still runs finally, which resets IsRefreshing.
                    return;
                }
                #endregion

                // Reload Medication List
                var medications = await dataStore.GetActiveMedicationsAsync();

                // Clear Existing Data
                Medications.Clear();
                // Refilled item by item into the existing collection so its bindings receive
                // change events.
                foreach (var medication in medications)
                {
                    Medications.Add(medication);
                }
                // The grouped view is derived from Medications, so it is rebuilt only after the
                // flat list is complete.
                Sort();
            }
            catch (Exception ex)
            {
                // A false result from HandleException leads to the generic alert and an Insights
                // report; true skips both.
                if (!await HandleException(ex, false, true, "medications"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh medications"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region GetItemsCommand
        public Command GetMedicationsCommand
        {
            get
            {
                return getMedicationsCommand ?? (getMedicationsCommand = new Command(async () => await ExecuteGetMedicationsCommand(), () => !IsBusy));
            }
        }

        async Task ExecuteGetMedicationsCommand()
        {   
            // Prevent Multiple Executions
            if (IsBusy)
            {
                return;
            }

            // Indictate Loading
            IsBusy = true;
            // IsNotBusy mirrors IsBusy inversely for bindings that need the opposite flag.
            IsNotBusy = false;
            GetMedicationsCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }
                #endregion

                // Load Items
                var medications = await dataStore.GetActiveMedicationsAsync();

                // Clear Existing Data
                Medications.Clear();
                foreach (var medication in medications)
                {
                    Medications.Add(medication);
                }
                Sort();
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex, false, true, "medications"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load medications"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsBusy = false;
                IsNotBusy = true;
                // Re-enables the command for bound controls now that IsBusy is false.
                GetMedicationsCommand.ChangeCanExecute();
            }
        }
        #endregion

        /// <summary>
        /// Clears and rebuilds the grouped view from Medications.
        /// </summary>
        private void Sort()
        {
            // Sort By Name
            MedicationsGrouped.Clear();
            // Sorting by Name before GroupBy makes the groups come out in name order, since
            // GroupBy keeps first-appearance order; entries with the same Name share one group, so
            // two records named A and one named B give group A with two items, then group B.
            foreach (var medicationsGroup in Medications.OrderBy(m => m.Name).GroupBy(m => m.Name))
            {
                MedicationsGrouped.Add(new Grouping<string, MedicationDetails>(medicationsGroup.Key, medicationsGroup));
            }
        }

        #region Commands
        /// <summary>
        /// Gets the command that is executed when the OnCallTapped event is fired.
        /// </summary>
        /// <value>The on call tapped command.</value>
        public System.Windows.Input.ICommand OnCallTappedCommand 
        { 
            get
            {
                return onCallTappedCommand;
            }
        }

        /// <summary>
        /// Execute the on call tapped event
        /// </summary>
        /// <param name="sender">Sender.</param>
        private async void OnCallTapped(object sender)
        {
            // The tapped item arrives as the command parameter; anything that is not a
            // MedicationDetails becomes null and the tap does nothing.
            var section = sender as DORVIBEX.APP.PRIVOTIA.Models.MedicationDetails;
            // No prompt is shown unless the medication has a non-blank PharmacyPhone.
            if (section != null && !string.IsNullOrWhiteSpace(section.PharmacyPhone))
            {
                var phoneToCall = section.PharmacyPhone.SafeTrim();
                // The regex formats the first run of ten consecutive digits as (ddd) ddd-dddd for
                // the prompt, so 5551234567 is shown as (555) 123-4567, while a number already
                // containing separators has no such run and is shown unchanged. DisplayAlert
                // returns true only when YES is chosen.
                if (await page.DisplayAlert(section.Pharmacy, string.Format("Call this location at {0:(###) ###-####}?", Regex.Replace(phoneToCall, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3")), "YES", "NO"))
                {
                    var phoneDialer = MessagingPlugin.PhoneDialer;
                    // On a device that cannot place calls, a confirmed tap ends here without
                    // dialing.
                    if (phoneDialer.CanMakePhoneCall)
                    {
                        // Dials the trimmed number as entered, not the formatted text shown in the
                        // prompt.
                        phoneDialer.MakePhoneCall(phoneToCall);
                    }
                }
            }
        }
        #endregion
    }
}

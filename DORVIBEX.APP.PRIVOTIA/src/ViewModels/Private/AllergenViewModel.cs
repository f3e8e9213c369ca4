/*
 * Loads the list of allergens from the registered IDataStore into Allergens for a page. Two
 * commands run the same fetch: one is guarded by IsRefreshing and the other by IsBusy. Each checks
 * connectivity first and, while offline, shows an alert and leaves the list untouched. Sort
 * rebuilds AllergensGrouped from whatever Allergens holds at the time, grouped by category.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class AllergenViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public ObservableCollection<Allergen> Allergens { get; set; }
        public ObservableCollection<Grouping<string, Allergen>> AllergensGrouped { get; set; }

        public AllergenViewModel(Page page) : base(page)
        {
            //assign title and dataStore
            Title = "Active Allergens";
            dataStore = DependencyService.Get<IDataStore>();
            Allergens = new ObservableCollection<Allergen>();
            AllergensGrouped = new ObservableCollection<Grouping<string, Allergen>>();
        }

        #region Commands

        Command refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                // The command is created once and cached, so ChangeCanExecute reaches the instance
                // that controls are bound to. Its can-execute check reads IsRefreshing each time
                // it is queried.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => ! IsRefreshing));
            }
        }

        //refresh command
        async Task ExecuteRefreshCommand()
        {
            // Guards against re-entry, because Execute can fire again before bound controls react
            // to ChangeCanExecute.
            if (IsRefreshing)
                return;

            // initiate refresh
            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();
            try
            {
                //if not connected to the internet, show alert and stop
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // Returning here still runs the finally block, so IsRefreshing is reset even
                    // when offline.
                    return;
                }

                //clear allergens, get new data, add to allergens
                var allergens = await dataStore.GetAllergensAsync("");
                // The list is cleared only after the fetch completes, so a failed fetch leaves the
                // previous items in place.
                Allergens.Clear();
                foreach (var n in allergens)
                    Allergens.Add(n);
            }
            catch (Exception e)
            {
                //if unhandled exception occurs
                if (!await HandleException(e, false, true, "active allergens"))
                {
                    // The alert and report run only when HandleException returns false.
                    await page.DisplayAlert("Sorry", "We are unable to refresh active allergens at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(e, Insights.Severity.Warning);
                }
            }
            finally
            {
                // Runs after success, after the offline return and after a failure, so the command
                // is always re-enabled.
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        Command getAllergensCommand;
        public Command GetAllergensCommand
        {
            get
            {
                // Same lazy caching as RefreshCommand, but can-execute is gated on IsBusy instead.
                return getAllergensCommand ?? (getAllergensCommand = new Command(async () => await ExecuteGetAllergensCommand(), () => ! IsBusy));
            }
        }

        //get allergens
        async Task ExecuteGetAllergensCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // IsNotBusy is set by hand as the inverse of IsBusy, so both must be updated together
            // here and in finally.
            IsNotBusy = false;
            GetAllergensCommand.ChangeCanExecute();
            try
            {
                //if not connected to the internet, show alert and stop
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                //clear allergens, get new data, add to allergens
                var allergens = await dataStore.GetAllergensAsync("");
                // As in refresh, items are replaced only once new data has arrived.
                Allergens.Clear();
                foreach (var n in allergens)
                    Allergens.Add(n);
            }
            catch (Exception e)
            {
                //if unhandled exception occurs
                if (!await HandleException(e, false, true, "active allergens"))
                {
                    await page.DisplayAlert("Sorry", "We are unable to load active allergens at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(e, Insights.Severity.Warning);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetAllergensCommand.ChangeCanExecute();
            }
        }
        #endregion

        //group allergens
        void Sort()
        {
            // Cleared first so repeated calls do not duplicate groups.
            AllergensGrouped.Clear();
            // Ordering before grouping makes groups appear in category order, with names sorted
            // inside each group. For example, Nuts/Peanut, Dairy/Milk and Nuts/Almond give
            // Dairy[Milk] and then Nuts[Almond, Peanut].
            var grouped = from allergen in Allergens
                          orderby allergen.Category, allergen.Name
                          group allergen by allergen.Category into allergensGroup
                          select new Grouping<string, Allergen>(allergensGroup.Key, allergensGroup);
            foreach (var group in grouped)
                AllergensGrouped.Add(group);
        }
    }
}

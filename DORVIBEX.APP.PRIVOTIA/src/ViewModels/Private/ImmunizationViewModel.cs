/*
 * Fetches immunization records from the shared IDataStore into Immunizations and rebuilds
 * ImmunizationsGrouped from them, one group per category. Two commands perform the same load:
 * RefreshCommand is guarded by IsRefreshing, GetImmunizationsCommand by IsBusy and IsNotBusy. Each
 * sets its flag and calls ChangeCanExecute before the fetch, then clears the flag in finally so
 * bound controls are enabled again. Both check connectivity first and pass failures to
 * HandleException before falling back to a generic alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Plugin.Connectivity;
using Plugin.Settings;

using Xamarin.Forms;

using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class ImmunizationViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IDataStore dataStore;
        private Command refreshCommand;
        private Command getImmunizationsCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Immunizations
        /// </summary>
        public ObservableCollection<Immunization> Immunizations { get; set; }

        /// <summary>
        /// Immunizations Grouped by Category
        /// </summary>
        public ObservableCollection<Grouping<string, Immunization>> ImmunizationsGrouped { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVIBEX.APP.PRIVOTIA.ViewModels.Private.ImmunizationViewModel"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public ImmunizationViewModel(Page page) : base(page)
        {
            // Get Local Resources
            Title = "Immunizations";

            // Data Source
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Collections
            Immunizations = new ObservableCollection<Immunization>();
            // Both collections are created once here and afterward only cleared and refilled, so
            // bindings keep the same instances.
            ImmunizationsGrouped = new ObservableCollection<Grouping<string, Immunization>>();
        }
        #endregion

        #region RefreshCommand
        public Command RefreshCommand
        {
            get
            {
                // Created on first access and cached; its CanExecute is !IsRefreshing, which bound
                // controls re-read only after ChangeCanExecute.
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
            // Makes bound controls re-query CanExecute, disabling this command while the load
            // runs.
            RefreshCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // Returning inside try still runs finally, so IsRefreshing is reset even when
                    // offline.
                    return;
                }
                #endregion

                // Reload Immunization List
                var immunizations = await dataStore.GetImmunizationsAsync();

                // Clear Existing Data
                Immunizations.Clear();
                // The list is cleared and refilled item by item rather than replaced, so the
                // existing ObservableCollection raises change events to its bindings.
                foreach (var immunization in immunizations)
                {
                    Immunizations.Add(immunization);
                }
                // Sort has to run after the flat list is filled, because the grouped view is built
                // only from Immunizations.
                Sort();
            }
            catch (Exception ex)
            {
                // When HandleException returns false, the generic alert is shown and the exception
                // reported; a true result skips both.
                if (!await HandleException(ex, false, true, "immunizations"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh immunizations"), "OK");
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
        public Command GetImmunizationsCommand
        {
            get
            {
                return getImmunizationsCommand ?? (getImmunizationsCommand = new Command(async () => await ExecuteGetImmunizationsCommand(), () => !IsBusy));
            }
        }

        async Task ExecuteGetImmunizationsCommand()
        {   
            // Prevent Multiple Executions
            if (IsBusy)
            {
                return;
            }

            // Indictate Loading
            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy, for bindings that need the opposite
            // flag.
            IsNotBusy = false;
            GetImmunizationsCommand.ChangeCanExecute();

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
                var immunizations = await dataStore.GetImmunizationsAsync();

                // Clear Existing Data
                Immunizations.Clear();
                foreach (var immunization in immunizations)
                {
                    Immunizations.Add(immunization);
                }
                Sort();
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex, false, true, "immunizations"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load immunizations"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsBusy = false;
                IsNotBusy = true;
                GetImmunizationsCommand.ChangeCanExecute();
            }
        }
        #endregion

        /// <summary>
        /// Clears and rebuilds the grouped view. Records are sorted by Category and then by
        /// DateAdministered ascending before grouping. GroupBy keeps the order in which keys and
        /// items first appear, so groups come out in category order and each group lists its
        /// records oldest first; for example, categories B, A, A produce group A with its two
        /// records in date order, then group B.
        /// </summary>
        private void Sort()
        {
            // Sort By Category
            ImmunizationsGrouped.Clear();
            foreach(var immunizationsGroup in Immunizations.OrderBy(immunization => immunization.Category).ThenBy(immunization => immunization.DateAdministered).GroupBy(immunization => immunization.Category))
            {
                // Each group becomes a Grouping keyed by the category, with that category's sorted
                // records as its items.
                ImmunizationsGrouped.Add(new Grouping<string, Immunization>(immunizationsGroup.Key, immunizationsGroup));
            }
        }
    }
}

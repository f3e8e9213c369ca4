/*
 * Fetches active problem records from the shared IDataStore into Problems for binding.
 * RefreshCommand, guarded by IsRefreshing, and GetProblemsCommand, guarded by IsBusy and
 * IsNotBusy, run the same load: connectivity check, fetch, then clearing and refilling Problems.
 * Each sets its flag and calls ChangeCanExecute before the fetch, then clears the flag in finally
 * so the command is enabled again after success, failure or an offline return. Errors go to
 * HandleException, and when it returns false they fall back to a generic alert and an Insights
 * report.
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
    public class ProblemViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IDataStore dataStore;
        private Command refreshCommand;
        private Command getProblemsCommand;
        #endregion

        #region Public Properties
        /// <summary>
        /// Problems
        /// </summary>
        public ObservableCollection<Problem> Problems { get; set; }

        /// <summary>
        /// Problems Grouped by Category
        /// </summary>
        public ObservableCollection<Grouping<string, Problem>> ProblemsGrouped { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DORVIBEX.APP.PRIVOTIA.ViewModels.Private.ProblemViewModel"/> class.
        /// </summary>
        /// <param name="page">Page.</param>
        public ProblemViewModel(Page page) : base(page)
        {
            // Get Local Resources
            Title = "Active Problems";

            // Data Source
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Collections
            Problems = new ObservableCollection<Problem>();
            // Both collections are created once here, so bindings attach to instances that are
            // later cleared and refilled rather than replaced.
            ProblemsGrouped = new ObservableCollection<Grouping<string, Problem>>();
        }
        #endregion

        #region RefreshCommand
        public Command RefreshCommand
        {
            get
            {
                // Created on first access and cached; its CanExecute reads IsRefreshing and
                // changes for bound controls only after ChangeCanExecute.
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
            // Disables this command for bound controls until finally clears IsRefreshing.
            RefreshCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // Returning inside try still runs finally, so the refresh flag is reset even
                    // when offline.
                    return;
                }
                #endregion

                // Reload Problem List
                var problems = await dataStore.GetProblemsAsync();

                // Clear Existing Data
                Problems.Clear();
                // Items are added one at a time to the existing collection so its bindings receive
                // change events.
                foreach (var problem in problems)
                {
                    Problems.Add(problem);
                }
            }
            catch (Exception ex)
            {
                // When HandleException returns true, both the alert and the Insights report are
                // skipped.
                if (!await HandleException(ex, false, true, "active problems"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "refresh active problems"), "OK");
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
        public Command GetProblemsCommand
        {
            get
            {
                // Cached after first access; its CanExecute reads IsBusy, so ChangeCanExecute must
                // follow each change to that flag.
                return getProblemsCommand ?? (getProblemsCommand = new Command(async () => await ExecuteGetProblemsCommand(), () => !IsBusy));
            }
        }

        async Task ExecuteGetProblemsCommand()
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
            GetProblemsCommand.ChangeCanExecute();

            try
            {
                #region Offline
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // The finally block still runs after this return, resetting IsBusy and
                    // IsNotBusy.
                    return;
                }
                #endregion

                // Load Items
                var problems = await dataStore.GetProblemsAsync();

                // Clear Existing Data
                Problems.Clear();
                foreach (var problem in problems)
                {
                    Problems.Add(problem);
                }
            }
            catch (Exception ex)
            {
                // Failures from the fetch or the refill reach this handler; the generic message is
                // shown only if HandleException returns false.
                if (!await HandleException(ex, false, true, "active problems"))
                {
					await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load active problems"), "OK");
					Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Clear Indicators
                IsBusy = false;
                IsNotBusy = true;
                // Re-enables the command for bound controls now that IsBusy is false.
                GetProblemsCommand.ChangeCanExecute();
            }
        }
        #endregion

        private void Sort()
        {
            // Sort By Category
            ProblemsGrouped.Clear();
            foreach (var problemsGroup in Problems.OrderBy(problem => problem.Category).ThenBy(problem => problem.Name).GroupBy(problem => problem.Category))
            {
                ProblemsGrouped.Add(new Grouping<string, Problem>(problemsGroup.Key, problemsGroup));
            }
        }
    }
}

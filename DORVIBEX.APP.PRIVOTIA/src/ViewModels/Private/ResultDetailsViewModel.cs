/*
 * Loads the result details for one activity id from the data store into an observable list that
 * the page binds to. Two commands run the same fetch. RefreshCommand guards on IsRefreshing, and
 * GetResultDetailsCommand guards on IsBusy and IsNotBusy; each disables itself through
 * ChangeCanExecute until its finally block runs. Offline state and failures are reported as alerts
 * on the page passed to the constructor. Sort rebuilds a second, date-grouped collection from the
 * flat list.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class ResultDetailsViewModel : BaseViewModel
    {
        #region Fields and Properties

        // Read-Only Fields

        private readonly IDataStore dataStore;

        // Public Fields
        public long ActivityId;


        // Private Fields

        private Command refreshCommand;
        private Command getResultDetailsCommand;
        #endregion

        public ObservableCollection<ResultDetails> ResultDetails { get; set; }
        public ObservableCollection<Grouping<DateTime?, ResultDetails>> ResultDetailsGrouped { get; set; }
        /// <summary>
        /// Both collections are created here and afterwards only cleared and refilled, so bindings
        /// made to them stay attached for the life of the view model.
        /// </summary>
        public ResultDetailsViewModel(Page page, long activityId) : base(page)
        {
            Title = "Result";
            dataStore = DependencyService.Get<IDataStore>();
            ResultDetails = new ObservableCollection<ResultDetails>();
            ResultDetailsGrouped = new ObservableCollection<Grouping<DateTime?, ResultDetails>>();

            ActivityId = activityId;

        }

        #region PUBLIC: Refresh

        public Command RefreshCommand
        {
            get
            {
                // Built lazily on first read and then cached. The second lambda is its CanExecute,
                // which is evaluated again each time ChangeCanExecute is called.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(),
                                                                () => !IsRefreshing));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            //Get Result Details
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            // Raises CanExecuteChanged so controls bound to this command are disabled while the
            // fetch runs.
            RefreshCommand.ChangeCanExecute();

            try
            {
                // When offline, only the alert is shown and the current list is left untouched.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                }
                else
                {
                    // The list is replaced once the fetch returns, so a fetch that throws leaves it
                    // as it was.
                    var details = await dataStore.GetResultDetailsAsync(ActivityId, "");
                    ResultDetails.Clear();
                    foreach (ResultDetails result in details)
                    {
                        ResultDetails.Add(result);
                    }
                }

            }
            catch (Exception e)
            {
                // HandleException decides whether the error has been dealt with. The generic alert
                // and the Insights report happen only when it returns false.
                if (!await HandleException(e, false, true, "result details"))
                {
                    await page.DisplayAlert(
                        "Sorry",
                        "We are unable to refresh result details at the moment. Please wait a few minutes and try again.",
                        "OK");
                    Xamarin.Insights.Report(e);
                }
            }
            finally
            {
                // Runs after success, the offline alert and failure alike, so the command always
                // becomes executable again.
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        #endregion

        #region PUBLIC: Get Result Details By ActivityId

        public Command GetResultDetailsCommand
        {
            get
            {
                return getResultDetailsCommand ?? (getResultDetailsCommand = new Command(async () => await ExecuteGetResultDetailsCommand(),
                                                                () => !IsBusy));
            }
        }

        async Task ExecuteGetResultDetailsCommand()
        {
            //Get Result Details

            if (IsBusy)
                return;

            // IsNotBusy is kept as the inverse of IsBusy here and in the finally block, so
            // bindings can use either flag.
            IsBusy = true;
            IsNotBusy = false;
            GetResultDetailsCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                }
                else
                {
                    // Same fetch and replace as the refresh path. An empty result leaves the list
                    // empty.
                    var details = await dataStore.GetResultDetailsAsync(ActivityId, "");
                    ResultDetails.Clear();
                    foreach (ResultDetails result in details)
                    {
                        ResultDetails.Add(result);
                    }
                }
            }
            catch (Exception e)
            {
                if (!await HandleException(e, false, true, "result details"))
                {
                    await page.DisplayAlert(
                        "Sorry",
                        "We are unable to load result details at the moment. Please wait a few minutes and try again.",
                        "OK");
                    Xamarin.Insights.Report(e);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetResultDetailsCommand.ChangeCanExecute();
            }

        }

        #endregion

        #region PRIVATE: SORT
        /// <summary>
        /// Orders by DatePerformed newest first, then groups equal dates. GroupBy keeps
        /// first-appearance order, so the groups stay newest first. Example: items dated day 2, day
        /// 1, day 2 become day 2, day 2, day 1, giving a day-2 group of two and a day-1 group of
        /// one. Null dates sort last and share one group keyed null.
        /// </summary>
        private void Sort()
        {
            ResultDetailsGrouped.Clear();
            foreach (var group in ResultDetails
                .OrderByDescending(result => result.DatePerformed)
                .GroupBy(result => result.DatePerformed)
                .Select(resultsGroup => new Grouping<DateTime?, ResultDetails>(resultsGroup.Key, resultsGroup)))
                ResultDetailsGrouped.Add(group);
        }
        #endregion
    }

}

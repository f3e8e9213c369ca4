/*
 * Loads the patient's results through the shared data store into one observable collection, sorted
 * newest first, and opens a result's document by its accession number. Two commands load the list
 * and both call LoadResults: RefreshCommand is guarded by IsRefreshing and GetResultsCommand by
 * IsBusy, so a pull-to-refresh and a plain load keep separate flags. OpenFileCommand shares IsBusy
 * with GetResultsCommand, so neither can start while the other runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views.Private;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    /// <summary>
    /// The patient's results, newest first; a scanned result opens as its document.
    /// </summary>
    public class ResultViewModel : BaseViewModel
    {
        private readonly IDataStore dataStore;
        private Command refreshCommand;
        private Command getResultsCommand;
        private Command openFileCommand;

        public ObservableCollection<Result> Results { get; set; }

        /// <summary>
        /// The page that shows a downloaded document where the platform has no viewer of its own.
        /// </summary>
        public ResultPage ResultPageParentView { get; set; }

        public ResultViewModel(Page page) : base(page)
        {
            Title = "My Results";
            // GlobalInstance asks DependencyService for its single shared instance rather than a
            // new object.
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);
            // Created once and afterwards only cleared and refilled, so a view bound to this
            // instance stays valid.
            Results = new ObservableCollection<Result>();
        }

        public Command RefreshCommand
        {
            get { return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => !IsRefreshing)); }
        }

        async Task ExecuteRefreshCommand()
        {
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();
            try
            {
                await LoadResults("refresh results");
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        public Command GetResultsCommand
        {
            get { return getResultsCommand ?? (getResultsCommand = new Command(async () => await ExecuteGetResultsCommand(), () => !IsBusy)); }
        }

        async Task ExecuteGetResultsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy for bindings that need the opposite flag.
            IsNotBusy = false;
            GetResultsCommand.ChangeCanExecute();
            try
            {
                await LoadResults("load results");
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetResultsCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// The action is worded into the failure alert: "refresh results" gives "We are unable to
        /// refresh results at the moment...".
        /// </summary>
        async Task LoadResults(string action)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // Returning while offline leaves the previous list on screen untouched.
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var results = await dataStore.GetResultsAsync();
                // The list is cleared only after the fetch succeeds, so a failed fetch keeps the
                // old results.
                Results.Clear();
                foreach (var result in results.OrderByDescending(r => r.DatePerformed))
                    Results.Add(result);
            }
            catch (Exception ex)
            {
                // The generic alert shows and the exception is reported only when HandleException
                // returns false.
                if (!await HandleException(ex, false, true, "results"))
                {
                    await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", action), "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
        }

        /// <summary>
        /// The parameter is the result's accession number.
        /// </summary>
        public Command OpenFileCommand
        {
            get { return openFileCommand ?? (openFileCommand = new Command(async (accessionNumber) => await ExecuteOpenFileCommand(accessionNumber), (accessionNumber) => !IsBusy)); }
        }

        async Task ExecuteOpenFileCommand(object accessionNumber)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            OpenFileCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // A parameter that is not a string fails the cast here and ends in the catch
                // block's alert.
                byte[] bytes = await dataStore.GetResultImageAsync((string)accessionNumber, "");
                var fileHelper = DependencyService.Get<IFileHelper>();
                // With no bytes or no registered IFileHelper, the command ends silently.
                if (bytes != null && fileHelper != null)
                {
                    string pdfFile = await fileHelper.OpenFile(bytes);
                    // The returned file path is handed to the page to display only on iOS; on
                    // other platforms the path is not used here.
                    if (Device.OS == TargetPlatform.iOS)
                        ResultPageParentView?.DisplayPDF(pdfFile);
                }
            }
            catch (Exception ex)
            {
                await page.DisplayAlert("Sorry", "We are unable to load result at the moment. Please wait a few minutes and try again.", "OK");
                // Unlike a failed list load, a failed open is reported as a warning.
                Xamarin.Insights.Report(ex, Xamarin.Insights.Severity.Warning);
            }
            finally
            {
                // The offline return also passes through finally, so IsBusy is always reset.
                IsBusy = false;
                OpenFileCommand.ChangeCanExecute();
            }
        }
    }
}

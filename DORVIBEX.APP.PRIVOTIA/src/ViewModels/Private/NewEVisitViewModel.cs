/*
 * Shows the questions returned when a new eVisit is posted, wrapping each result in a
 * NewEVisitQuestionsViewModel in the same order, and submits those same result objects back to the
 * data store. The constructor turns DisplaySubmitBtn on if any result is required. A submit alerts
 * with the server's message and sends the EVisitsPageRefresh notification. Only on success does it
 * pop two pages off the navigation stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Services;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA;
using Humanizer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Plugin.Connectivity;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{

    public class NewEVisitViewModel : BaseViewModel, IEVisitsPageRefresh
    {
        public const string PageName = "New eVisit";

        public int QuestionId { get; set; }

        public int ProviderId { get; set; }

        public string MRN { get; set; }

        /// <summary>
        /// Filled once in the constructor, one entry per result.
        /// </summary>
        public ObservableCollection<NewEVisitQuestionsViewModel> NewEVisitQuestions { get; set; }

        public IEnumerable<PostNewEVisitResult> PostNewEVisitResults;

        public NewEVisitQuestionsViewModel CurrQuestion { get; set; }

        readonly IDataStore dataStore;

        bool _displaySubmitBtn;
        /// <summary>
        /// Set only in the constructor and never reset to false, so it is true when at least one
        /// result has isRequired.
        /// </summary>
        public bool DisplaySubmitBtn
        {
            get { return _displaySubmitBtn; }
            set { _displaySubmitBtn = value; }
        }

        /// <summary>
        /// A null result set leaves PostNewEVisitResults null and the question list empty.
        /// </summary>
        public NewEVisitViewModel(Page page, IEnumerable<PostNewEVisitResult> postNewEVisitResults) : base(page)
        {
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);
            NewEVisitQuestions = new ObservableCollection<NewEVisitQuestionsViewModel>();
            if (postNewEVisitResults != null)
            {
                PostNewEVisitResults = postNewEVisitResults;
                foreach (var result in PostNewEVisitResults)
                {
                    if (result.isRequired)
                        DisplaySubmitBtn = true;
                    NewEVisitQuestions.Add(new NewEVisitQuestionsViewModel(page, result));
                }
            }
        }

        Command submitCommand;
        public Command SubmitCommand
        {
            get { return submitCommand ?? (submitCommand = new Command(async () => await ExecuteSubmitCommand(), () => { return !IsBusy; })); }
        }

        async Task ExecuteSubmitCommand()
        {
            // IsBusy is checked first and set before the try, so the finally block can always
            // clear it.
            if (IsBusy)
                return;
            IsBusy = true;
            SubmitCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // Sends the same result objects that the question view models were built from.
                var result = await dataStore.SubmitEvisitAsync(this.PostNewEVisitResults.ToList());

                // The alert and the refresh notification happen whether or not the submit
                // succeeded; only the navigation depends on success.
                await page.DisplayAlert("New E-Visit", result.MessageTxt, "OK");

                //Notify eVisits list to refresh
                MessagingCenter.Send<IEVisitsPageRefresh>(this, "EVisitsPageRefresh");

                //Back to previous page
                if (result.success)
                {
                    // Two pops leave both this page and the page beneath it.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            } catch (Exception ex) {
                // The exact type comparison means subclasses go to HandleException instead.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Appointment Records", "You have no appointments at this time.", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }
                else if (!(await HandleException(ex)))
                {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex);
                }
            } finally {
                IsBusy = false;
                SubmitCommand.ChangeCanExecute();
            }    
        }

    }

}

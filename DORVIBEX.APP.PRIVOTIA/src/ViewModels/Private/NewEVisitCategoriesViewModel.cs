/*
 * Loads eVisit categories from the data store, groups them by Category into the bound
 * EvisitsGrouped list, and posts the chosen question and provider to fetch that eVisit's
 * questions. The refresh and list-loading commands share one path: clear the list, fetch into
 * EVisitCategories, then call Sort, which appends the groups. They differ only in the flag they
 * gate on (IsRefreshing versus IsBusy). EvisitNextCommand reads QuestionId and ProviderId, so both
 * must be set before it runs, and the caller reads PostNewEVisitResults after awaiting it.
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
using Humanizer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Plugin.Connectivity;
using System.Windows.Input;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class NewEVisitCategoriesViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the latest category response; each load replaces it, and Sort reads its
        /// EvisitCategoryList.
        /// </summary>
        public EVisitCategoriesResult EVisitCategories { get; set; }

        /// <summary>
        /// Null until a post succeeds, and reset to null at the start of every post attempt.
        /// </summary>
        public IEnumerable<PostNewEVisitResult> PostNewEVisitResults { get; set; }

        /// <summary>
        /// One group per distinct Category, created once in the constructor so bindings keep the
        /// same instance across reloads.
        /// </summary>
        public ObservableCollection<Grouping<string, EvisitCategory>> EvisitsGrouped { get; set; }

        const string pageName = "Select Category";

        readonly IDataStore dataStore;

        int _questionId;
        /// <summary>
        /// Sent as CatQuestionId in the post request.
        /// </summary>
        public int QuestionId
        {
            get { return _questionId; }
            set { SetProperty(ref _questionId, value); }
        }

        int _providerId;
        public int ProviderId
        {
            get { return _providerId; }
            set { SetProperty(ref _providerId, value); }
        }

        /// <summary>
        /// Only the tapped command is created here; the other commands are created lazily by their
        /// getters.
        /// </summary>
        public NewEVisitCategoriesViewModel(Page page) : base(page)
        {
            Title = pageName;
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);
            EvisitsGrouped = new ObservableCollection<Grouping<string, EvisitCategory>>();
            onResponsetTappedCommand = new Command(OnResponseTapped);
        }

        Command refreshCommand;
        public Command RefreshCommand
        {
            // The CanExecute check reads IsRefreshing, so ChangeCanExecute must be called each
            // time that flag changes, or the bound control keeps a stale enabled state.
            get { return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => { return !IsRefreshing; })); }
        }

        async Task ExecuteRefreshCommand()
        {
            // Guards against a second invocation while an earlier run is still awaiting.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    // Returning inside the try still runs the finally block, so IsRefreshing is
                    // reset.
                    return;
                }

                //Clear list
                EvisitsGrouped.Clear();

                // The list was cleared before this call, so if the fetch throws, the list stays
                // empty.
                EVisitCategories = await dataStore.GetNewEVisitCategoriesAsync();
                Sort();
            }
            catch (Exception ex)
            {
                // The exact type comparison means a subclass of NotFoundException falls through to
                // HandleException instead of closing the page.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    await page.DisplayAlert("Appointment Records", "You have no appointments at this time.", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }
                else if (!(await HandleException(ex)))
                {
                    // Reached only when HandleException reports that it did not handle the error.
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        Command getEvisitListCommand;
        public Command GetEvisitListCommand
        {
            // Same load path as RefreshCommand, but gated on IsBusy.
            get { return getEvisitListCommand ?? (getEvisitListCommand = new Command(async () => await ExecuteGetEvisitListCommand(), () => { return !IsBusy; })); }
        }

        async Task ExecuteGetEvisitListCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // IsNotBusy is kept as the inverse of IsBusy for bindings that need the positive form.
            IsNotBusy = false;
            GetEvisitListCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                //Clear list
                EvisitsGrouped.Clear();

                EVisitCategories = await dataStore.GetNewEVisitCategoriesAsync();
                Sort();
            }
            catch (Exception ex)
            {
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
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetEvisitListCommand.ChangeCanExecute();
            }
        }

        Command evisitNextCommand;
        public Command EvisitNextCommand
        {
            get { return evisitNextCommand ?? (evisitNextCommand = new Command(async (newEvisitResponse) => await ExecuteEvisitNextCommand(newEvisitResponse), (newEvisitResponse) => { return !IsBusy; })); }
        }

        /// <summary>
        /// Public so a page can await it directly and then read PostNewEVisitResults.
        /// </summary>
        public async Task ExecuteEvisitNextCommand(object newEvisitRequest)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            EvisitNextCommand.ChangeCanExecute();
            // Cleared first, so an offline return or an error leaves no questions to show.
            PostNewEVisitResults = null;

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                // The request carries only the two properties set before the call.
                var postNewEVisitResult = await dataStore.PostNewEvisitAsync(new NewEVisitRequest
                {
                    CatQuestionId = QuestionId,
                    ProviderId = ProviderId
                });

                PostNewEVisitResults = postNewEVisitResult;
            }
            catch (Exception ex)
            {
                if (!(await HandleException(ex)))
                {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                EvisitNextCommand.ChangeCanExecute();
            }
        }


        ICommand onResponsetTappedCommand;
        public ICommand OnResponsetTappedCommand
        {
            get
            {
                return onResponsetTappedCommand;
            }
        }

        /// <summary>
        /// Only alerts when offline; a tap while connected does nothing here.
        /// </summary>
        async void OnResponseTapped(object sender)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
            }
        }

        void Sort()
        {
            // A null response or list leaves EvisitsGrouped unchanged, which after a load means
            // empty.
            if (EVisitCategories == null || EVisitCategories.EvisitCategoryList == null)
                return;

            // Ordering before grouping makes the groups come out sorted by Category. For example,
            // input B1, A, B2 gives group A [A] followed by group B [B1, B2], and the B items keep
            // their input order because OrderBy is stable.
            var sorted =
                from post in EVisitCategories.EvisitCategoryList
                orderby post.Category
                group post by post.Category
                into postGroup
                select postGroup;

            var result =
                from evcGrouped in sorted
                select new Grouping<string, EvisitCategory>(evcGrouped.Key, evcGrouped);

            // Each group is added on its own, so the collection raises one change notification per
            // group.
            foreach (var postResult in result)
            {
                EvisitsGrouped.Add(postResult);
            }
        }

    }

}

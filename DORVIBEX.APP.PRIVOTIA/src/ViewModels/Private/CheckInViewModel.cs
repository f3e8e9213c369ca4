/*
 * Drives an urgent-care reservation form for one provider. GetCheckInCriteriaAsync fetches the
 * search criteria for ProviderId into CheckInCriteria. SearchCheckInCommand sends those criteria
 * to the data store and pushes a page listing the slots it returns. CheckInCriteria is the state
 * the two steps share: until the load fills it, a search sends a freshly constructed
 * UrgentCareSearch. The bindable Message, ProviderId, AdditionalInfo, CheckInReason and
 * ReasonIndex properties raise change notifications through SetProperty.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using DORVIBEX.APP.PRIVOTIA.Helpers;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class CheckInViewModel : BaseViewModel
    {
        private IDataStore dataStore;

        // Commands
        private Command searchCheckInCommand;

        // Models
        public UrgentCareSearch CheckInCriteria { get; set; }

        // Members
        private string message = "Loading...";
        private int providerId;
        private string additionalInfo = string.Empty;
        private string checkInReason = string.Empty;
        private int reasonIndex = 0;

        public CheckInViewModel(Page page, int providerId) : base(page)
        {
            Title = "Reserve Appointment";
            ProviderId = providerId;

            // Dependency Services
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // CheckInLocationSlot
            CheckInCriteria = new UrgentCareSearch();

            // IsNotBusy starts false and is first set to true by the finally block of
            // GetCheckInCriteriaAsync.
            IsNotBusy = false;
        }

        /// <summary>
        /// Returns false when busy, offline, when ProviderId is zero or negative, or after any
        /// exception. When CanScheduleUrgentCare is false, it shows the server's text and pops the
        /// page, but then still sets CheckInReason and returns true.
        /// </summary>
        public async Task<bool> GetCheckInCriteriaAsync()
        {
            Message = "Loading...";
            if (IsBusy)
                return false;

            IsBusy = true;
            IsNotBusy = false;

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }

                // Skips the fetch for a ProviderId of 0 or less; the finally block still resets
                // the busy flags.
                if (ProviderId <= 0)
                    return false;

                CheckInCriteria = await dataStore.GetUrgentCareSearchAsync(ProviderId);

                if (!CheckInCriteria.CanScheduleUrgentCare)
                {
                    await page.DisplayAlert("Appointment Reason", CheckInCriteria.AlreadyScheduledUrgentCareTime, "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }

                // The reason prompt from the server goes through StripHtml before it is bound.
                CheckInReason = CheckInCriteria.SelectCheckinReason.StripHtml();
                CanLoadMore = false;
                return true;
            }
            catch (Exception ex)
            {
                // Exact ForbiddenException: HandleException is called with two flags, and the
                // load-failure alert is the fallback. Both exception paths end by returning false.
                if (ex.GetType().Equals(typeof(ForbiddenException)))
                {
                    if (!await HandleException(ex, true, false))
                    {
                        await page.DisplayAlert("Sorry", "We are unable to load urgent care search criteria at the moment. Please wait a few minutes and try again.", "OK");
                        Insights.Report(ex);
                    }
                    return false;
                }

                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", "We are unable to load urgent care search criteria at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }

            // Reached after any caught exception other than ForbiddenException.
            return false;
        }

        public Command SearchCheckInCommand =>
            searchCheckInCommand ?? (searchCheckInCommand = new Command(async () => await ExecuteSearchCheckInCommand(), () => { return !IsBusy; }));

        /// <summary>
        /// Toggles only IsBusy, which CanExecute reads, and leaves IsNotBusy unchanged.
        /// </summary>
        async Task ExecuteSearchCheckInCommand()
        {
            Message = "Searching...";
            if (IsBusy)
                return;

            IsBusy = true;
            SearchCheckInCommand.ChangeCanExecute();

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }
                var result = await dataStore.SearchUrgentCareSlotsAsync(CheckInCriteria);

                // The search result is handed straight to the new CheckInSlotsPage, which is
                // pushed on this page's own Navigation.
                await page.Navigation.PushAsync(new CheckInSlotsPage(result));
            }
            catch (Exception ex)
            {
                // Exact NotFoundException: HandleException is asked first, and a not-found alert
                // is the fallback. The return bypasses the generic handler below.
                if (ex.GetType().Equals(typeof(NotFoundException)))
                {
                    if (!await HandleException(ex, true, false, "urgent care appointment "))
                    {
                        await page.DisplayAlert("Not Found", "No urgent care appointment found at this time.", "OK");
                        Insights.Report(ex);
                    }
                    return;
                }

                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                SearchCheckInCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }

        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        public int ProviderId
        {
            get { return providerId; }
            set { SetProperty(ref providerId, value); }
        }

        public string AdditionalInfo
        {
            get { return additionalInfo; }
            set { SetProperty(ref additionalInfo, value); }
        }
        public string CheckInReason
        {
            get { return checkInReason; }
            set { SetProperty(ref checkInReason, value); }
        }

        public int ReasonIndex
        {
            get { return reasonIndex; }
            set { SetProperty(ref reasonIndex, value); }
        }
    }
}

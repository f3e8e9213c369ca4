/*
 * View model behind the appointment search form: it loads search criteria from the data store,
 * loads the providers for a chosen location, and runs the search, pushing a slots page with the
 * results. GetAppointmentSearchCriteriaAsync fills AppointmentSearchCriteria and copies parts of
 * it into bindable properties. GetLocationProvidersAsync reads its location from that same object,
 * so the criteria should be loaded first. Criteria loading and searching share IsBusy, while
 * provider loading has its own pair of flags. On failure each path hands the exception to
 * HandleException, and shows its own alert and reports to Insights only when that returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Xamarin;
using Xamarin.Forms;

using Plugin.Connectivity;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Views.Private;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    /// <summary>
    /// ITabNavigation is the type this instance is cast to when it sends the
    /// "ANavigateToMainTabPage" message.
    /// </summary>
    public class AppointmentSearchViewModel : BaseViewModel, ITabNavigation
    {
        /// <summary>
        /// Resolved once in the constructor through DependencyService; every network call in this
        /// class goes through it.
        /// </summary>
        IDataStore dataStore;

        /// <summary>
        /// Replaced wholesale by each criteria load. The constructor sets an empty instance so the
        /// provider lookup never sees null. Its LocationId drives the provider lookup, and its
        /// fields, not the bindable properties below, are copied into the search request.
        /// </summary>
        public AppointmentSearch AppointmentSearchCriteria { get; set; }
        /// <summary>
        /// Null until criteria load, then set from the criteria's ProviderList.
        /// </summary>
        public IEnumerable<KeyValuePair<int, string>> AllProviders { get; set; }
        /// <summary>
        /// The auto-property raises no change notification. A provider load first clears the
        /// current list, then assigns a new list when results arrive.
        /// </summary>
        public List<KeyValuePair<int, string>> LocationProvidersList { get; set; }

        /// <summary>
        /// Reused buffer for building ProviderTeam text; cleared before and after each use.
        /// </summary>
        StringBuilder sb;

        int _locationId;
        /// <summary>
        /// Separate from AppointmentSearchCriteria.LocationId, which is the value
        /// GetLocationProvidersAsync actually sends.
        /// </summary>
        public int LocationId { get { return _locationId; } set { SetProperty(ref _locationId, value); } }


        string message = "Loading...";

        /// <summary>
        /// Sets defaults shown before criteria arrive, which a successful criteria load overwrites.
        /// The date window starts today at midnight and ends 30 days later: if today is day D,
        /// EndDate is D+30 at 00:00.
        /// </summary>
        public AppointmentSearchViewModel(Page page) : base(page)
        {
            // IsNotLoadingProviders and IsLoadingProviders are kept as opposites for bindings.
            IsNotLoadingProviders = true;

            SearchInstructions = String.Empty;
            ProviderTeam = String.Empty;
            Comment = String.Empty;

            StartDate = DateTime.Now.Date;
            EndDate = DateTime.Now.Date.AddDays(30);
            Location = "Select one";

            Title = "Schedule Appointment";
            dataStore = DependencyService.Get<IDataStore>();
            sb = new StringBuilder();

            AppointmentSearchCriteria = new AppointmentSearch();
            LocationProvidersList = new List<KeyValuePair<int, string>>();
        }

        /// <summary>
        /// Notifies subscribers of "ANavigateToMainTabPage" first, then pops one page off the app's
        /// main navigation stack.
        /// </summary>
        async Task NavigateToMainTabPage()
        {
            MessagingCenter.Send((ITabNavigation)this, "ANavigateToMainTabPage");
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        bool _isNotLoadingProviders;
        public bool IsNotLoadingProviders
        {
            get { return _isNotLoadingProviders; }
            set { SetProperty(ref _isNotLoadingProviders, value); }
        }

        bool _isLoadingProviders;
        public bool IsLoadingProviders
        {
            get { return _isLoadingProviders; }
            set { SetProperty(ref _isLoadingProviders, value); }
        }

        /// <summary>
        /// Returns true once the request completes, even when no providers come back; in that case
        /// an alert is shown and the list stays empty. Returns false when a load is already
        /// running, when offline, or after an exception. The exception path also leaves for the
        /// main tab.
        /// </summary>
        public async Task<bool> GetLocationProvidersAsync()
        {
            Message = "Loading Providers...";

            // Reentrancy guard: a second call during a load returns false without touching the
            // list or the flags.
            if (IsLoadingProviders) return false;

            IsLoadingProviders = true;
            IsNotLoadingProviders = false;

            // Clearing happens before the connectivity check, so an offline attempt also leaves
            // the list empty.
            LocationProvidersList.Clear();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }
                // Uses the location stored on the criteria object, not this class's LocationId
                // property.
                IEnumerable<KeyValuePair<int, string>> items = await dataStore.GetLocationProvidersAsync(AppointmentSearchCriteria.LocationId, "");

                // Null and empty results are handled the same way: an alert, and no list
                // assignment.
                if (items != null && items.Count() > 0)
                {
                    LocationProvidersList = items.ToList();
                }
                else
                {
                    await page.DisplayAlert("Location Providers", "Location providers not found, please select another location.", "OK");
                }
                return true;
            }
            catch (Exception ex)
            {

                // Exact type comparison, so a subclass of ForbiddenException takes the else
                // branch. This branch passes true as HandleException's second argument.
                if (ex.GetType() == typeof(ForbiddenException))
                {
                    if (!await HandleException(ex, true))
                    {
                        await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load loaction provider"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }
                else
                {
                    if (!await HandleException(ex)) // couldn't handle expired token
                    {
                        await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load loaction provider"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }

                // Leaves the page after any failure, whether or not HandleException dealt with it.
                NavigateToMainTabPage();
            }
            finally
            {
                // The finally block also runs on the offline early return, so the loading flags
                // are reset on every exit path.
                IsLoadingProviders = false;
                IsNotLoadingProviders = true;
            }
            return false;
        }

        /// <summary>
        /// Same shape as the provider load, but guarded by IsBusy. On success it copies PCP
        /// requirement, instructions, comment, dates, providers and team text into bindable
        /// properties and returns true.
        /// </summary>
        public async Task<bool> GetAppointmentSearchCriteriaAsync()
        {
            Message = "Loading...";

            // IsBusy is shared with the search command, so a criteria load and a search can't
            // overlap.
            if (IsBusy)
                return false;

            IsBusy = true;
            IsNotBusy = false;
            sb.Clear();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }

                // Replaces the whole criteria object, so any LocationId set on the previous
                // instance is lost.
                AppointmentSearchCriteria = await dataStore.GetAppointmentSearchAsync("");

                IsPCPRequired = AppointmentSearchCriteria.LookupData.IsPCPRequired;
                IsPCPNotRequired = !IsPCPRequired;

                // SearchAppointment is treated as a format string whose {0} receives
                // DaysAheadToSchedule. For example "up to {0} days" with 14 gives "up to 14 days",
                // and StripHtml then removes any markup.
                SearchInstructions = string.Format(AppointmentSearchCriteria.AppointmentResourceList.SearchAppointment, AppointmentSearchCriteria.DaysAheadToSchedule).StripHtml();

                Comment = AppointmentSearchCriteria.Comment;
                StartDate = AppointmentSearchCriteria.StartDate;
                EndDate = AppointmentSearchCriteria.EndDate;
                AllProviders = AppointmentSearchCriteria.ProviderList;

                // Each team entry adds its key line, its value line, then a blank line. For
                // example, key "T" and value "V" append "T\nV\n\n".
                foreach (var r in AppointmentSearchCriteria.TeamProviderList)
                {
                    sb.AppendFormat("{0}\n", r.Key);
                    sb.AppendFormat("{0}\n\n", r.Value);
                }

                ProviderTeam = sb.ToString();
                sb.Clear();

                CanLoadMore = false;
                return true;
            }
            catch (Exception ex)
            {

                if (ex.GetType() == typeof(ForbiddenException))
                {
                    if (!await HandleException(ex, true))
                    {
                        await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load appointment search criteria"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }
                else
                {
                    if (!await HandleException(ex)) // couldn't handle expired token
                    {
                        await page.DisplayAlert("Sorry", string.Format("We are unable to {0} at the moment. Please wait a few minutes and try again.", "load appointment search criteria"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }

                // Any failure returns the user to the main tab after alerts are shown.
                await NavigateToMainTabPage();
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }
            return false;
        }

        Command searchAppointmentCommand;
        public Command SearchAppointmentCommand
        {
            get
            {
                // Created lazily once. Its can-execute test is !IsBusy, which is re-read only when
                // ChangeCanExecute is called, as ExecuteSearchAppointmentCommand does around a
                // search.
                return searchAppointmentCommand ?? (searchAppointmentCommand = new Command(async () => await ExecuteSearchAppointmentCommand(), () => { return !IsBusy; }));
            }
        }

        async Task ExecuteSearchAppointmentCommand()
        {
            Message = "Searching...";

            if (IsBusy)
                return;

            IsBusy = true;
            // Refreshes the can-execute state so the bound button disables while the search runs.
            SearchAppointmentCommand.ChangeCanExecute();

            try
            {
                var updatedModel = AppointmentSearchCriteria;
                // The copy sends only the listed fields. SpecifyKind keeps each date's clock value
                // but drops its Local/UTC marker; for example, 09:00 Local becomes 09:00
                // Unspecified.
                AppointmentSearch model = new AppointmentSearch
                {
                    MRN = updatedModel.MRN,
                    Reason = updatedModel.Reason,
                    Instructions = updatedModel.Instructions,
                    Comment = updatedModel.Comment,
                    StartDate = DateTime.SpecifyKind(updatedModel.StartDate, DateTimeKind.Unspecified),
                    EndDate = DateTime.SpecifyKind(updatedModel.EndDate, DateTimeKind.Unspecified),
                    MinSearchDate = DateTime.SpecifyKind(updatedModel.MinSearchDate, DateTimeKind.Unspecified),
                    MaxSearchDate = DateTime.SpecifyKind(updatedModel.MaxSearchDate, DateTimeKind.Unspecified),
                    DaysAheadToSchedule = updatedModel.DaysAheadToSchedule,
                    TimeSlotPreference = updatedModel.TimeSlotPreference,
                    DepartmentName = updatedModel.DepartmentName,
                    FirstAvailable = updatedModel.FirstAvailable,
                    IncludeOnDemand = updatedModel.IncludeOnDemand,
                    ProviderId = updatedModel.ProviderId,
                    LocationId = updatedModel.LocationId
                };
                IEnumerable<GroupedAppointmentSlots> apptSlots = await dataStore.SearchAppointmentAsync(model, "");
                // The raw results go straight to AppointmentSlotsPage, which does its own
                // flattening and grouping.
                await page.Navigation.PushAsync(new AppointmentSlotsPage(apptSlots));

            }
            catch (Exception ex)
            {
                // A NotFoundException gets a "Not Found" alert unless HandleException, given the
                // resource name "appointment", deals with it. Other errors get the generic alert.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    if (!await HandleException(ex, true, false, "appointment"))
                    {
                        await page.DisplayAlert("Not Found", string.Format("No {0} found at this time.", "appointment"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }
                else
                {
                    if (!await HandleException(ex)) // couldn't handle expired token
                    {
                        await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }
            }

            finally
            {
                // Clears the busy state, re-enables the button and restores the default status
                // text on every exit.
                IsBusy = false;
                SearchAppointmentCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }

        string _searchInstructions;
        public string SearchInstructions
        {
            get { return _searchInstructions; }
            set { SetProperty(ref _searchInstructions, value); }
        }

        string _providerTeam;
        public string ProviderTeam
        {
            get { return _providerTeam; }
            set { SetProperty(ref _providerTeam, value); }
        }

        string _comment;
        public string Comment
        {
            get { return _comment; }
            set
            {
                SetProperty(ref _comment, value);
            }
        }

        /// <summary>
        /// StartDate and EndDate are shown to the user, but the search request takes its dates from
        /// AppointmentSearchCriteria.
        /// </summary>
        DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set { SetProperty(ref _startDate, value); }
        }

        DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set { SetProperty(ref _endDate, value); }
        }

        bool _firstAvailable;
        public bool FirstAvailable
        {
            get { return _firstAvailable; }
            set { SetProperty(ref _firstAvailable, value); }
        }

        bool _includeOnDemand;
        public bool IncludeOnDemand
        {
            get { return _includeOnDemand; }
            set { SetProperty(ref _includeOnDemand, value); }
        }

        bool _isPCPNotRequired;
        public bool IsPCPNotRequired
        {
            get { return _isPCPNotRequired; }
            set { SetProperty(ref _isPCPNotRequired, value); }
        }

        bool _isPCPRequired;
        public bool IsPCPRequired
        {
            get { return _isPCPRequired; }
            set { SetProperty(ref _isPCPRequired, value); }
        }

        int _reasonIndex;
        public int ReasonIndex
        {
            get { return _reasonIndex; }
            set { SetProperty(ref _reasonIndex, value); }
        }

        int _timeSlotPrefIndex;
        public int TimeSlotPrefIndex
        {
            get { return _timeSlotPrefIndex; }
            set { SetProperty(ref _timeSlotPrefIndex, value); }
        }

        string _location;
        public string Location
        {
            get { return _location; }
            set { SetProperty(ref _location, value); }
        }

        int _providerIndex;
        public int ProviderIndex
        {
            get { return _providerIndex; }
            set { SetProperty(ref _providerIndex, value); }
        }

        /// <summary>
        /// Status text for the busy indicator. Each operation sets its own text before its
        /// reentrancy guard.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

    }
}

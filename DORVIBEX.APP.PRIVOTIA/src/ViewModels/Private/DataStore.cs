/*
 * Holds the view models for the convenient care flow. They list the user's appointments and let
 * pending ones be cancelled, list check-in locations ordered by closed state and distance, load
 * search criteria for a provider and search its slots, and book a chosen slot. Each view model
 * gets an IDataStore from DependencyService, guards its async work with IsBusy or IsRefreshing,
 * and checks connectivity before calling the store. The search pushes CCCheckInSlotsPage with the
 * slots it found. Booking a slot, or cancelling the last appointment, sends a MessagingCenter
 * message through ITabNavigation so another tab can be shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    /// <summary>
    /// Keeps the user's convenient care appointments in UrgentCareAppointments. The refresh and get
    /// commands both load that list. Tapping a pending appointment asks for confirmation and then
    /// runs CancelAppointmentCommand, which removes the appointment locally once the store reports
    /// it cancelled.
    /// </summary>
    public class ConvenientCareAppointmentViewModel : BaseViewModel, ITabNavigation
    {
        readonly IDataStore dataStore;
        Command refreshCommand;
        Command getConvenientCareAppointmentsCommand;
        Command cancelAppointmentCommand;
        /// <summary>
        /// Cleared and refilled on each successful load, and shrunk by one item on each successful
        /// cancel.
        /// </summary>
        public ObservableCollection<AppointmentDetails> UrgentCareAppointments { get; set; }
        /// <summary>
        /// Rebuilt from scratch by Sort, as groups of upcoming appointments keyed by AppointmentId.
        /// </summary>
        public ObservableCollection<Grouping<string, AppointmentDetails>> UrgentCareAppointmentsGrouped { get; set; }

        /// <summary>
        /// The tap command is created here because its field is readonly; the other commands are
        /// created lazily by their property getters.
        /// </summary>
        public ConvenientCareAppointmentViewModel(Page page) : base(page)
        {
            Title = "Appointment";
            dataStore = DependencyService.Get<IDataStore>();
            UrgentCareAppointments = new ObservableCollection<AppointmentDetails>();
            UrgentCareAppointmentsGrouped = new ObservableCollection<Grouping<string, AppointmentDetails>>();
            onCCApptTappedCommand = new Command(OnCCApptTapped);
        }

        /// <summary>
        /// Sent with this view model as the ITabNavigation sender; only subscribers registered for
        /// the "CCNavigateToMainTabPage" message receive it.
        /// </summary>
        void NavigateToMainTabPage()
        {
            MessagingCenter.Send<ITabNavigation>(this, "CCNavigateToMainTabPage");
        }

        #region RefreshCommand
        /// <summary>
        /// Built on first access. CanExecute reads IsRefreshing, so each change to that flag must
        /// be followed by ChangeCanExecute for bound controls to re-query it.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return refreshCommand ??
                    (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => { return !IsRefreshing; }));
            }
        }
        /// <summary>
        /// Same load as ExecuteGetConvenientCareAppointmentsCommand, but it uses IsRefreshing
        /// instead of IsBusy, so a pull-to-refresh can run alongside it. It also lets
        /// HandleException deal with unexpected errors first.
        /// </summary>
        async Task ExecuteRefreshCommand()
        {
            if (IsRefreshing)
                return;

            // Clears any earlier error before a new attempt, so a stale offline or empty-state
            // message does not linger after a successful load.
            SetError(string.Empty, string.Empty, false);
            IsRefreshing = true;
            this.RefreshCommand.ChangeCanExecute();

            try
            {
                // The offline return still passes through finally, which resets IsRefreshing and
                // re-enables the command.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.");
                    return;
                }

                // If the call throws, Clear below is never reached, and the collection keeps
                // whatever items it held before.
                IEnumerable<AppointmentDetails> appointments = await dataStore.GetConvenientCareAppointmentDetailsAsync("");
                UrgentCareAppointments.Clear();
                foreach (AppointmentDetails appointment in appointments)
                    UrgentCareAppointments.Add(appointment);
            }
            catch (Exception ex)
            {
                // This is an exact type match, so an exception derived from NotFoundException
                // falls through to the general branch. A not-found result is shown as an empty
                // state rather than as an error.
                if (ex.GetType() == typeof(NotFoundException))
                    SetError("APPOINTMENT RECORDS", "You have no scheduled convenient care appointments at this time.");
                else
                {
                    // The generic message is shown and the exception reported only when
                    // HandleException returns false.
                    if (!(await HandleException(ex)))
                    {
                        SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.");
                        Xamarin.Insights.Report(ex);
                    }
                }
            }
            finally
            {
                IsRefreshing = false;
                this.RefreshCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region GetConvenientCareAppointmentsCommand
        /// <summary>
        /// Guarded by IsBusy, which the cancel command shares. A load and a cancel therefore cannot
        /// both be in progress.
        /// </summary>
        public Command GetConvenientCareAppointmentsCommand
        {
            get
            {
                return getConvenientCareAppointmentsCommand ??
                    (getConvenientCareAppointmentsCommand = new Command(async () => await ExecuteGetConvenientCareAppointmentsCommand(), () => { return !IsBusy; }));
            }
        }
        /// <summary>
        /// Sets IsNotBusy alongside IsBusy so that bindings to either flag stay consistent. Unlike
        /// the refresh path, every error other than not-found goes straight to the generic message
        /// and a report.
        /// </summary>
        async Task ExecuteGetConvenientCareAppointmentsCommand()
        {
            if (IsBusy)
                return;

            SetError(string.Empty, string.Empty, false);
            IsBusy = true;
            IsNotBusy = false;
            this.GetConvenientCareAppointmentsCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.");
                    return;
                }

                IEnumerable<AppointmentDetails> appointments = await dataStore.GetConvenientCareAppointmentDetailsAsync("");
                UrgentCareAppointments.Clear();
                foreach (AppointmentDetails appointment in appointments)
                    UrgentCareAppointments.Add(appointment);
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(NotFoundException))
                    SetError("APPOINTMENT RECORDS", "You have no scheduled convenient care appointments at this time.");
                else
                {
                    SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                this.GetConvenientCareAppointmentsCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region CancelAppointmentCommand
        /// <summary>
        /// The command parameter arrives as object and is handed unchanged to the cancel routine.
        /// </summary>
        public Command CancelAppointmentCommand
        {
            get
            {
                return cancelAppointmentCommand ??
                    (cancelAppointmentCommand = new Command(async (appointmentId) => await ExecuteCancelAppointmentCommand(appointmentId), (appointmentId) => { return !IsBusy; }));
            }
        }
        /// <summary>
        /// The parameter is unboxed with (long), so it must be a boxed long. A boxed int would
        /// throw InvalidCastException, which the catch below then handles like any other failure.
        /// </summary>
        async Task ExecuteCancelAppointmentCommand(object appointmentId)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            this.CancelAppointmentCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.");
                    return;
                }

                // A false result leaves the list untouched and shows nothing.
                bool isCanceled = await dataStore.CancelConvenientCareAppointmentAsync((long)appointmentId, "");
                if (isCanceled)
                {
                    // Matches on Id; if no item matches, the list is left unchanged but the empty
                    // check below still runs.
                    var item = UrgentCareAppointments.FirstOrDefault(a => a.Id == (long)appointmentId);
                    if (item != null)
                        UrgentCareAppointments.Remove(item);

                    // Cancelling the last item shows the same empty-state message a
                    // NotFoundException gives on load, and sends the user back to the location tab.
                    if (UrgentCareAppointments.Count() <= 0)
                    {
                        SetError("APPOINTMENT RECORDS", "You have no scheduled convenient care appointments at this time.");
                        NavigateToMainTabPage();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the load paths, not-found gets no special message here; every failure
                // goes through HandleException.
                if (!(await HandleException(ex)))
                {
                    SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.");
                    Xamarin.Insights.Report(ex);
                }
            }
            finally
            {
                // Runs on the offline return as well, so the command is always re-enabled.
                IsBusy = false;
                this.CancelAppointmentCommand.ChangeCanExecute();
            }
        }
        #endregion

        #region OnCCApptTappedCommand
        /// <summary>
        /// Exposed as ICommand and created once in the constructor; the tapped item is passed in as
        /// the parameter.
        /// </summary>
        readonly System.Windows.Input.ICommand onCCApptTappedCommand;
        public System.Windows.Input.ICommand OnCCApptTappedCommand { get { return onCCApptTappedCommand; } }
        /// <summary>
        /// Only an appointment whose Status equals the enum name of AppointmentStatus.Pending, the
        /// string "Pending", can be cancelled. Any other status only gets an explanatory alert. The
        /// Id is passed to CancelAppointmentCommand boxed, and that command unboxes it as long.
        /// </summary>
        async void OnCCApptTapped(object sender)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                SetError("Offline", "Please check your internet connection and try again.");
                return;
            }

            AppointmentDetails tappedCCApptDetails = sender as AppointmentDetails;
            // The status is compared as a string, so it must match the enum member's name exactly,
            // including case.
            if (tappedCCApptDetails.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
            {
                if (await page.DisplayAlert("Cancel Appointment", "You are about to cancel this pending appointment. Are you sure?", "YES", "NO"))
                    this.CancelAppointmentCommand.Execute(tappedCCApptDetails.Id);
            }
            else
                await page.DisplayAlert("Cannot Cancel", "Unfortunately, this appointment cannot be canceled at this time!", "OK");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Keeps appointments whose UTC time is now or later, orders them newest first, and groups
        /// them by AppointmentId. LINQ grouping keeps the order in which keys first appear. For
        /// example, A at 12:00 and 10:00 and B at 11:00 sort as A12, B11, A10, giving group A
        /// [12:00, 10:00] followed by group B [11:00].
        /// </summary>
        void Sort()
        {
            UrgentCareAppointmentsGrouped.Clear();
            var appointmentsGrouped =
                from appointment in UrgentCareAppointments
                where appointment.DTTM.ToUniversalTime() >= DateTime.UtcNow
                orderby appointment.DTTM descending
                group appointment by appointment.AppointmentId into appointmentsGroup
                select new Grouping<string, AppointmentDetails>(appointmentsGroup.Key, appointmentsGroup);

            foreach (Grouping<string, AppointmentDetails> appointmentGrouped in appointmentsGrouped)
                UrgentCareAppointmentsGrouped.Add(appointmentGrouped);
        }
        #endregion
    }

    /// <summary>
    /// Loads the urgent care waiting rooms and marks each with whether distance can be shown. Where
    /// location access was granted, it also computes each room's distance from the user. It then
    /// fills OrderedCheckInLocations as a sorted copy of CheckInLocations.
    /// </summary>
    public class CheckInLocationViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public ObservableCollection<UrgentCareWaitingRoom> CheckInLocations { get; set; }
        public ObservableCollection<UrgentCareWaitingRoom> OrderedCheckInLocations { get; set; }
        /// <summary>
        /// Read from PermissionsHelper once, in the constructor; each later load uses this same
        /// reference.
        /// </summary>
        LocationAndPermission CurrLocation;

        public CheckInLocationViewModel(Page page) : base(page)
        {
            dataStore = DependencyService.Get<IDataStore>();
            CheckInLocations = new ObservableCollection<UrgentCareWaitingRoom>();
            OrderedCheckInLocations = new ObservableCollection<UrgentCareWaitingRoom>();
            CurrLocation = PermissionsHelper.CurrentLocation;
        }

        /// <summary>
        /// Not tied to a command, so there is no ChangeCanExecute; callers simply await it. A
        /// second call made while one is running returns at once.
        /// </summary>
        public async Task GetCheckInLocationsAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.");
                    return;
                }

                IEnumerable<UrgentCareWaitingRoom> storeLocations = await dataStore.GetUrgentCareWaitingRoomsAsync("");
                CheckInLocations.Clear();
                foreach (UrgentCareWaitingRoom location in storeLocations)
                {
                    // Every location gets the same flag. When access was not granted,
                    // DistanceFromLocation keeps whatever value the store supplied.
                    location.DisplayDistance = CurrLocation.AccessGranted;
                    // Instructions have their HTML removed before being displayed.
                    location.Instructions = location.Instructions.StripHtml();
                    if (location.DisplayDistance)
                    {
                        location.DistanceFromLocation = MapHelper.CalculateDistance(location.Latitude,
                                                                                           location.Longitude,
                                                                                           CurrLocation.CurrentPosition.Latitude,
                                                                                           CurrLocation.CurrentPosition.Longitude,
                                                                                           'M');

                    }

                    CheckInLocations.Add(location);
                }

                // Sorted once, after every location has been added, so the ordered list is rebuilt
                // a single time per load.
                Sort();
            }
            catch (Exception ex)
            {
                // Any failure, including not-found, gets the same message; HandleException is not
                // consulted here.
                SetError("Sorry", "We are unable to load urgent care locations at the moment. Please wait a few minutes and try again.");
                Xamarin.Insights.Report(ex);
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }
        }

        /// <summary>
        /// Orders ascending by IsClosed, then by DistanceFromLocation. The sort is stable, so rooms
        /// with equal keys keep the order the store returned them in.
        /// </summary>
        void Sort()
        {
            OrderedCheckInLocations.Clear();
            var items = from item in CheckInLocations
                        orderby
                          item.IsClosed,
                          item.DistanceFromLocation
                        select item;

            foreach (UrgentCareWaitingRoom item in items)
                OrderedCheckInLocations.Add(item);
        }
    }

    /// <summary>
    /// Loads the convenient care search criteria for one provider. It then searches for matching
    /// slots with those criteria and pushes CCCheckInSlotsPage with the result. Message holds the
    /// text shown while busy.
    /// </summary>
    public class CCCheckInViewModel : BaseViewModel
    {
        IDataStore dataStore;
        Command searchCheckInCommand;
        public ConvenientCareSearch CheckInCriteria { get; set; }
        string message = "Loading...";
        public string Message { get => message; set => SetProperty(ref message, value); }
        int providerId, reasonIndex;
        public int ProviderId { get => providerId; set => SetProperty(ref providerId, value); }
        string additionalInfo = string.Empty;
        public string AdditionalInfo { get => additionalInfo; set => SetProperty(ref additionalInfo, value); }
        string checkInReason = string.Empty;
        public string CheckInReason { get => checkInReason; set => SetProperty(ref checkInReason, value); }
        public int ReasonIndex { get => reasonIndex; set => SetProperty(ref reasonIndex, value); }

        /// <summary>
        /// IsNotBusy starts false, so bound controls stay disabled until GetCheckInCriteriaAsync
        /// completes and its finally sets it true.
        /// </summary>
        public CCCheckInViewModel(Page page, int providerId) : base(page)
        {
            Title = "Reserve Appointment";
            ProviderId = providerId;
            dataStore = DependencyService.Get<IDataStore>();
            CheckInCriteria = new ConvenientCareSearch();
            IsNotBusy = false;
        }

        /// <summary>
        /// Returns true only when the criteria were loaded. It returns false when already busy,
        /// when offline, when ProviderId is zero or negative, or on any error. Message is set
        /// before the busy check, so it changes even when the call returns early.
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
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return false;
                }
                else if (ProviderId <= 0)
                    return false;

                CheckInCriteria = await dataStore.GetConvenientCareSearchAsync(ProviderId, "");
                // When scheduling is not allowed, the store's text is shown and the page is
                // popped. Execution then continues, so CheckInReason is still set and the method
                // returns true.
                if (!CheckInCriteria.CanScheduleConvenientCare)
                {
                    await page.DisplayAlert("Appointment Reason", CheckInCriteria.AlreadyScheduledConvenientCareTime, "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }

                CheckInReason = CheckInCriteria.SelectCheckinReason.StripHtml();
                CanLoadMore = false;
                return true;
            }
            catch (Exception ex)
            {
                // Both branches fall back to the same alert and report; they differ only in the
                // extra argument passed to HandleException.
                if (ex.GetType() == typeof(ForbiddenException))
                {
                    if (!(await HandleException(ex, true)))
                    {
                        await page.DisplayAlert("Sorry", "We are unable to load convenient care search criteria at the moment. Please wait a few minutes and try again.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }
                else
                {
                    if (!(await HandleException(ex)))
                    {
                        await page.DisplayAlert("Sorry", "We are unable to load convenient care search criteria at the moment. Please wait a few minutes and try again.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
            }

            // Reached only after the catch has run; every successful or early-exit path returns
            // inside the try.
            return false;
        }

        #region SearchCheckInCommand
        public Command SearchCheckInCommand
        {
            get
            {
                return searchCheckInCommand ??
                    (searchCheckInCommand = new Command(async () => await ExecuteSearchCheckInCommand(), () => { return !IsBusy; }));
            }
        }
        /// <summary>
        /// Sends CheckInCriteria, as it currently stands, to the slot search. Message reads
        /// "Searching..." during the call and goes back to "Loading..." in finally.
        /// </summary>
        async Task ExecuteSearchCheckInCommand()
        {
            Message = "Searching...";
            if (IsBusy)
                return;

            IsBusy = true;
            this.SearchCheckInCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                GroupedUrgentCareAppointmentSlots checkinSlots = await dataStore.SearchConvenientCareSlotsAsync(CheckInCriteria, "");
                // The found slots go straight to the new page; this view model keeps no copy of
                // them.
                await page.Navigation.PushAsync(new Views.Private.CCCheckInSlotsPage(checkinSlots));
            }
            catch (Exception ex)
            {
                // A not-found result gets its own alert, which is shown only if HandleException,
                // called with the extra arguments, returns false.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    if (!(await HandleException(ex, true, false, "convenient care ")))
                    {
                        await page.DisplayAlert("Not Found", "No convenient care appointment found at this time.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }
                else
                {
                    if (!(await HandleException(ex)))
                    {
                        await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }

            }
            finally
            {
                IsBusy = false;
                this.SearchCheckInCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }
        #endregion
    }

    /// <summary>
    /// Receives the slots from the search, ordered by time for display, and books the one the user
    /// picks. After booking it can add a calendar event, pops back two pages and asks for the
    /// appointment tab.
    /// </summary>
    public class CheckInSlotViewModel : BaseViewModel, ITabNavigation
    {
        IDataStore dataStore;
        Command scheduleCheckInCommand;
        public ObservableCollection<UrgentCareAppointmentSlot> CheckInSlots { get; set; }
        public ObservableCollection<UrgentCareAppointmentSlot> CheckInSlotsOrdered { get; set; }
        string message = "Loading...";
        public string Message { get => message; set => SetProperty(ref message, value); }

        /// <summary>
        /// LoadCheckInSlots runs synchronously here, so the ordered slots are ready before the page
        /// binds to them.
        /// </summary>
        public CheckInSlotViewModel(Page page, GroupedUrgentCareAppointmentSlots checkinSlots) : base(page)
        {
            Title = "Reserve Appointment";
            dataStore = DependencyService.Get<IDataStore>();
            LoadCheckInSlots(checkinSlots);
            IsNotBusy = true;
        }

        /// <summary>
        /// Subscribers registered for "UCNavigateToAppointmentTabPage" receive this view model as
        /// the ITabNavigation sender.
        /// </summary>
        void NavigateToAppointmentTabPage()
        {
            MessagingCenter.Send<ITabNavigation>(this, "UCNavigateToAppointmentTabPage");
        }

        #region ScheduleCheckInCommand
        public Command ScheduleCheckInCommand
        {
            get
            {
                return scheduleCheckInCommand ??
                    (scheduleCheckInCommand = new Command(async (slot) => await ExecuteScheduleCheckInCommand(slot), (slot) => { return !IsBusy; }));
            }
        }
        /// <summary>
        /// The parameter is cast to UrgentCareAppointmentSlot; a value of another type throws
        /// InvalidCastException, which the general catch branch handles.
        /// </summary>
        async Task ExecuteScheduleCheckInCommand(object slot)
        {
            Message = "Scheduling...";
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;
            this.ScheduleCheckInCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                Appointment appointment = await dataStore.ScheduleUrgentCareAppointmentAsync((UrgentCareAppointmentSlot)slot, "");
                // When calendar permission is granted, the alert offers "Add to Calendar";
                // DisplayAlert returns true when that button is chosen. The confirmation text is
                // the same in both branches.
                if (PermissionsHelper.CalendarPermission)
                {
                    if (await page.DisplayAlert("Appointment confirmed", "Thank you for using Urgent Care Home Waiting Room. Your appointment time has been confirmed, and a confirmation e-mail has been sent to you. \n\nPlan to arrive 10 minutes prior to your appointment time. When you arrive, go to the front desk, wait your turn, and tell the front desk staff that you have scheduled online. Please bring your insurance card and a picture ID to your appointment. Thank you!", "Add to Calendar", "OK"))
                        await AddEventToCalendar(appointment);
                }
                else
                    await page.DisplayAlert("Appointment confirmed", "Thank you for using Urgent Care Home Waiting Room. Your appointment time has been confirmed, and a confirmation e-mail has been sent to you. \n\nPlan to arrive 10 minutes prior to your appointment time. When you arrive, go to the front desk, wait your turn, and tell the front desk staff that you have scheduled online. Please bring your insurance card and a picture ID to your appointment. Thank you!", "OK");

                // Sets the "isBusy" entry of the application-wide Properties dictionary to true
                // before leaving the page.
                Application.Current.Properties["isBusy"] = true;
                // Both pops act on the main page's navigation stack and run only after the
                // confirmation alert has been closed.
                await Application.Current.MainPage.Navigation.PopAsync();
                await Application.Current.MainPage.Navigation.PopAsync();
                NavigateToAppointmentTabPage();
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(NotFoundException))
                {
                    if (!(await HandleException(ex, true, false, "urgent care appointment")))
                    {
                        await page.DisplayAlert("Sorry", "No urgent care appointment found at this time.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }
                else
                {
                    if (!(await HandleException(ex)))
                    {
                        await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                        Xamarin.Insights.Report(ex);
                    }
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                this.ScheduleCheckInCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Converts the appointment times to UTC and builds a multi-line description. For example,
        /// provider "Dr X", department "Clinic" and reason "Flu" give "Provider: \nDr
        /// X\n\nDepartment: \nClinic\n\nReason: \nFlu". Returns false without adding anything when
        /// calendar permission is missing.
        /// </summary>
        async Task<bool> AddEventToCalendar(Appointment appointment)
        {
            bool isSuccessful = false;
            var date = appointment.StartDate.ToUniversalTime();
            var endDate = appointment.EndDate.ToUniversalTime();
            var title = appointment.Title;
            var location = appointment.Location;
            var description = String.Format("Provider: \n{0}\n\nDepartment: \n{1}\n\nReason: \n{2}", appointment.ProviderName, appointment.DepartmentName, appointment.Reason);

            if (PermissionsHelper.CalendarPermission)
                isSuccessful = CalendarHelper.AddReminder(date, endDate, title, location, description, 60);

            return isSuccessful;
        }

        /// <summary>
        /// Fills only CheckInSlotsOrdered, earliest AppointmentDTTM first; CheckInSlots is created
        /// but left empty. IsBusy is set around the work and is false again when the method
        /// returns.
        /// </summary>
        void LoadCheckInSlots(GroupedUrgentCareAppointmentSlots checkinSlots)
        {
            IsBusy = true;
            CheckInSlots = new ObservableCollection<UrgentCareAppointmentSlot>();
            var orderedItems = from item in checkinSlots.UrgentCareTimes
                               orderby item.AppointmentDTTM
                               select item;

            CheckInSlotsOrdered = new ObservableCollection<UrgentCareAppointmentSlot>();
            foreach (UrgentCareAppointmentSlot slot in orderedItems)
            {
                CheckInSlotsOrdered.Add(slot);
            }
            IsBusy = false;
        }
        #endregion
    }
}

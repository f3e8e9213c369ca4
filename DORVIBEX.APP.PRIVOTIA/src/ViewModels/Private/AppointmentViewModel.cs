/*
 * Loads appointment details for the chosen ApptStatus from the shared IDataStore into
 * Appointments, through either a pull-to-refresh command or a plain load command. Tapping an
 * appointment lets the user cancel it if it is pending: after a confirmation dialog it runs
 * CancelAppointmentCommand with the appointment's Id, and on success the matching item is removed
 * locally. The commands use the base class's IsBusy, IsNotBusy and IsRefreshing flags to block
 * overlapping runs, and report problems through SetError or alert dialogs. A separate method
 * builds a calendar reminder from one appointment when calendar permission is held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin;
using Xamarin.Forms;
using ObservableCollection = System.Collections.ObjectModel.ObservableCollection<DORVIBEX.APP.PRIVOTIA.Models.AppointmentDetails>;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    using AppList = System.Collections.ObjectModel.ObservableCollection<Grouping<string, DORVIBEX.APP.PRIVOTIA.Models.AppointmentDetails>>;

    public class AppointmentViewModel : BaseViewModel
    {
        private readonly IDataStore dataStore;
        /// <summary>
        /// Status filter sent to the data store by both load commands; they read it when they run,
        /// so set it before executing either one.
        /// </summary>
        private AppointmentStatus apptStatus;

        // Commands
        private Command refreshCommand;
        private Command getAppointmentsCommand;
        private Command cancelAppointmentCommand;
        private ICommand onApptTappedCommand;

        public ObservableCollection Appointments { get; set; }

        public AppList AppointmentsGrouped { get; set; }

        public AppointmentStatus ApptStatus
        {
            get { return apptStatus; }
            set { SetProperty(ref apptStatus, value); }
        }

        /// <summary>
        /// The collections are created once here, and each load clears and refills them in place,
        /// so views bound to them keep the same instances.
        /// </summary>
        public AppointmentViewModel(Page page) : base(page)
        {
            // Dependency Services
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            // Instantiate
            Appointments = new ObservableCollection();
            AppointmentsGrouped = new AppList();
            onApptTappedCommand = new Command(OnApptTapped);
        }

        /// <summary>
        /// Created on first read and then cached, so the ChangeCanExecute calls below act on the
        /// instance the view bound to; it is disabled while IsRefreshing is true.
        /// </summary>
        public Command RefreshCommand =>
            refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => { return !IsRefreshing; }));

        async Task ExecuteRefreshCommand()
        {
            // Re-entry guard: a refresh requested while one is still running is ignored.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            IsNotBusy = false;
            IsBusy = true;

            // Clears any earlier message before a new attempt, so a stale "no appointments" notice
            // does not stay on screen.
            SetError(string.Empty, string.Empty, false);
            // CanExecute depends on IsRefreshing, which has just changed, so the view must be told
            // to query it again.
            RefreshCommand.ChangeCanExecute();

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                    // This early return still runs the finally block, which resets the busy flags
                    // and re-enables the command.
                    return;
                }

                var appointments = await dataStore.GetAppointmentDetailsAsync(ApptStatus);
                // Clearing and adding, rather than assigning a new list, raises change events on
                // the collection the view already holds.
                Appointments.Clear();
                foreach (var appt in appointments)
                    Appointments.Add(appt);
            }
            catch (Exception ex)
            {
                // Exact type match, so only NotFoundException itself takes this branch, not
                // subclasses. An empty result is shown as an informational message and is not
                // reported.
                if (ex.GetType().Equals(typeof(NotFoundException)))
                {
                    SetError("Appointment Records", "You have no appointments at this time.", true);
                    return;
                }

                // If HandleException returns false, the generic message is shown and the exception
                // is sent to Insights.
                if (!await HandleException(ex))
                {
                    SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", true);
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Disabled while IsBusy is true; unlike the refresh path, it leaves IsRefreshing
        /// untouched.
        /// </summary>
        public Command GetAppointmentsCommand =>
            getAppointmentsCommand ?? (getAppointmentsCommand = new Command(async () => await ExecuteGetAppointmentsCommand(), () => { return !IsBusy; }));

        async Task ExecuteGetAppointmentsCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;

            SetError(string.Empty, string.Empty, false);
            GetAppointmentsCommand.ChangeCanExecute();

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                    return;
                }

                var appointments = await dataStore.GetAppointmentDetailsAsync(ApptStatus);
                Appointments.Clear();
                foreach (var appt in appointments)
                    Appointments.Add(appt);
            }
            catch (Exception ex)
            {
                if (ex.GetType().Equals(typeof(NotFoundException)))
                {
                    SetError("Appointment Records", "You have no appointments at this time.", true);
                    return;
                }

                // Passes two flags and the "appointment" label to HandleException, where the
                // refresh path uses the defaults.
                if (!await HandleException(ex, true, false, "appointment"))
                {
                    SetError("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", true);
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetAppointmentsCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// The command parameter is the appointment Id as an object. It is unboxed as long, so it
        /// must be a boxed long; a boxed int would throw InvalidCastException.
        /// </summary>
        public Command CancelAppointmentCommand =>
            cancelAppointmentCommand ?? (cancelAppointmentCommand = new Command(async appointmentId => await ExecuteCancelAppointmentCommand(appointmentId), appointmentId => { return !IsBusy; }));

        async Task ExecuteCancelAppointmentCommand(object appointmentId)
        {
            IsError = false;

            if (IsBusy)
                return;

            SetError(string.Empty, string.Empty, false);

            IsBusy = true;
            CancelAppointmentCommand.ChangeCanExecute();
            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                    return;
                }

                // The local list changes only when the store returns true; a false result leaves
                // Appointments unchanged and shows no message.
                if (await dataStore.CancelAppointmentAsync((long)appointmentId))
                {
                    var appt = Appointments.FirstOrDefault(a => a.Id == (long)appointmentId);
                    if (appt != null)
                        Appointments.Remove(appt);
                    // Once the last item has been removed, shows the same message as a NotFound
                    // load.
                    if (Appointments.Count() <= 0)
                        SetError("Appointment Records", "You have no appointments at this time.", true);
                }
            }
            catch (Exception ex)
            {
                if (!await HandleException(ex))
                {
                    // Failures in this path go to a modal alert instead of SetError.
                    await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                CancelAppointmentCommand.ChangeCanExecute();
            }
        }

        public ICommand OnApptTappedCommand => onApptTappedCommand;

        private async void OnApptTapped(object sender)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                return;
            }

            var tappedApptDetails = sender as AppointmentDetails;

            // Only Pending appointments may be cancelled. The status string is compared with the
            // enum member's name, for example "Pending".
            if (tappedApptDetails.Status == (AppointmentStatus.Pending).ToString())
            {
                bool answer = await page.DisplayAlert("Cancel Appointment", "You are about to cancel this appointment. Are you sure?", "YES", "NO");
                if (answer)
                {
                    // Execute starts the async cancel without awaiting it, so this handler returns
                    // before the cancellation finishes; the cancel's own IsBusy check still
                    // applies.
                    CancelAppointmentCommand.Execute(tappedApptDetails.Id);
                }
            }
            else
            {
                await page.DisplayAlert("Cannot Cancel", "Unfortunately, this appointment cannot be canceled at this time!", "OK");
            }
        }

        /// <summary>
        /// Orders Appointments newest DTTM first, then groups by AppointmentId. GroupBy keeps
        /// first-seen order, so groups appear in the order of their newest item, and items within
        /// each group stay newest first.
        /// </summary>
        private void Sort()
        {
            AppointmentsGrouped.Clear();
            List<Grouping<string, AppointmentDetails>> appointmentGroupList = Appointments.OrderByDescending(appointment => appointment.DTTM)
                                                                                    .GroupBy(appointment => appointment.AppointmentId)
                                                                                    .Select(appointmentsGroup => new Grouping<string, AppointmentDetails>(appointmentsGroup.Key, appointmentsGroup))
                                                                                    .ToList();
            foreach (var item in appointmentGroupList)
                AppointmentsGrouped.Add(item);
        }

        /// <summary>
        /// Start is DTTM converted to UTC, and end is that time plus Duration in minutes. Example:
        /// Duration "30" gives an end 30 minutes after the start; a non-numeric Duration parses to
        /// 0, which gives a zero-length event.
        /// </summary>
        public async Task<bool> AddEventToCalendar(AppointmentDetails appointment)
        {
            var eventSuccess = false;

            var startTime = appointment.DTTM.ToUniversalTime();
            var durationDate = 0;
            int.TryParse(appointment.Duration, out durationDate);
            var endTime = appointment.DTTM.ToUniversalTime().AddMinutes(durationDate);
            var title = appointment.ScheduledBy;
            // A null Location gives a null location. Provider and Department are dereferenced
            // directly, so both must be set.
            var location = appointment.Location?.FullAddress;
            var notes = $"Provider: \n{appointment.Provider.Name}\n\nDepartment: \n{appointment.Department.Name}\n\nReason: \n{appointment.Comment}";
            var alarm = 60;

            // Without calendar permission nothing is added and the method returns false.
            if (PermissionsHelper.CalendarPermission)
            {
                eventSuccess = CalendarHelper.AddReminder(startTime, endTime, title, location, notes, alarm);
            }
            return eventSuccess;
        }
    }
}

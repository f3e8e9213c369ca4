/*
 * Lists the user's urgent care appointments and lets a pending one be cancelled. The two load
 * commands fetch the full list from the data store and replace UrgentCareAppointments. Before
 * loading they clear any earlier error, and they report offline, not-found and other failures
 * through SetError rather than alerts. Tapping a pending appointment asks for confirmation and
 * then runs CancelAppointmentCommand with its id; this calls the data store, removes the item
 * locally, and sends a MessagingCenter request for the main tab when the list empties or the
 * cancel throws. The load and cancel commands guard on IsBusy, while refresh guards on
 * IsRefreshing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using System.Windows.Input;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class UrgentCareAppointmentViewModel : BaseViewModel, ITabNavigation
    {
        #region Fields and Properties
        // Read-Only Fields
        private readonly IDataStore dataStore;

        // Private Fields


        private Command refreshCommand;
        private Command getUrgentCareAppointmentsCommand;
        private Command cancelAppointmentCommand;
        /// <summary>
        /// Created eagerly in the constructor, unlike the lazily built commands, and exposed
        /// read-only through OnUCApptTappedCommand.
        /// </summary>
        private ICommand onUCApptTappedCommand;

        public ObservableCollection<AppointmentDetails> UrgentCareAppointments { get; set; }
        /// <summary>
        /// Keyed by AppointmentId strings and filled only by Sort.
        /// </summary>
        public ObservableCollection<Grouping<string, AppointmentDetails>> UrgentCareAppointmentsGrouped { get; set; }

        #endregion

        public UrgentCareAppointmentViewModel(Page page) : base(page)
        {
            Title = "Urgent Care Appointments";
            dataStore = DependencyService.Get<IDataStore>();

            UrgentCareAppointments = new ObservableCollection<AppointmentDetails>();
            UrgentCareAppointmentsGrouped = new ObservableCollection<Grouping<string, AppointmentDetails>>();
            onUCApptTappedCommand = new Command(OnUCApptTapped);
        }

        #region Navigation
        private void NavigateToMainTabPage()
        {
            // Delivered to subscribers registered for ITabNavigation senders under this message
            // key, so the view model needs no reference to whatever switches tabs.
            MessagingCenter.Send<ITabNavigation>(this, "UCNavigateToMainTabPage");
        }

        #endregion

        #region PUBLIC: Refresh

        public Command RefreshCommand
        {
            get
            {
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand(),
                                                                () => !IsRefreshing));
            }
        }

        async Task ExecuteRefreshCommand()
        {
            //Refresh Appointments
            if (IsRefreshing)
                return;

            // Clears any message left by an earlier load, so a stale offline or empty notice does
            // not stay visible after a successful refresh.
            SetError(string.Empty, string.Empty, false);

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // Offline is shown through the error state rather than an alert, and the
                    // current list is kept.
                    SetError("Offline", "Please check your internet connection and try again.", true);
                }
                else
                {
                    var appointments = await dataStore.GetUrgentCareAppointmentDetailsAsync("");
                    // Clearing happens only after the fetch has returned; appointments are then
                    // added in the order the data store gave them.
                    UrgentCareAppointments.Clear();
                    foreach (AppointmentDetails appt in appointments)
                    {
                        UrgentCareAppointments.Add(appt);
                    }
                }

            }
            catch (Exception e)
            {
                // The check uses the exact type, so a subclass of NotFoundException falls through
                // to HandleException. Not-found is shown as an empty schedule rather than an
                // error. The return still runs the finally block, so IsRefreshing is reset.
                if (e.GetType() == typeof(NotFoundException))
                {
                    SetError("APPOINTMENT RECORDS",
                        "You have no scheduled urgent care appointments at this time.",
                        true);
                    return;
                }

                // HandleException is called with its default options here. When it returns false,
                // the generic message is set and the exception is reported.
                if (!await HandleException(e))
                {
                    SetError(
                        "Sorry",
                        "We are experiencing issues at the moment. Please wait a few minutes and try again.",
                        true);
                    Xamarin.Insights.Report(e);
                }
            }
            finally
            {
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }

        #endregion

        #region PUBLIC: Get Urgent Care Appointments

        public Command GetUrgentCareAppointmentsCommand
        {
            get
            {
                return getUrgentCareAppointmentsCommand ?? (getUrgentCareAppointmentsCommand = new Command(async () => await ExecuteGetUrgentCareAppointmentsCommand(),
                                                                () => !IsBusy));
            }
        }

        async Task ExecuteGetUrgentCareAppointmentsCommand()
        {
            //Get Appointments

            if (IsBusy)
                return;

            // Clears the previous message before a new load, as the refresh path does.
            SetError("", "", false);
            IsBusy = true;
            // IsNotBusy mirrors IsBusy so that bindings can use either flag; both are restored in
            // the finally block.
            IsNotBusy = false;
            GetUrgentCareAppointmentsCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                }
                else
                {
                    var appointments = await dataStore.GetUrgentCareAppointmentDetailsAsync("");
                    UrgentCareAppointments.Clear();
                    foreach (AppointmentDetails appt in appointments)
                    {
                        UrgentCareAppointments.Add(appt);
                    }
                }
            }
            catch (Exception e)
            {
                if (e.GetType() == typeof(NotFoundException))
                {
                    SetError("APPOINTMENT RECORDS",
                        "You have no scheduled urgent care appointments at this time.",
                        true);
                    // Leaving through return still reaches the finally block, so IsBusy and
                    // IsNotBusy are restored.
                    return;
                }

                if (!await HandleException(e))
                {
                    SetError(
                        "Sorry",
                        "We are experiencing issues at the moment. Please wait a few minutes and try again.",
                        true);
                    Xamarin.Insights.Report(e);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                GetUrgentCareAppointmentsCommand.ChangeCanExecute();
            }
        }

        #endregion

        #region PUBLIC: Cancel Appointment
        public Command CancelAppointmentCommand
        {
            get
            {
                // The value passed to Execute reaches ExecuteCancelAppointmentCommand as an
                // object. CanExecute ignores that value and checks only IsBusy.
                return cancelAppointmentCommand ?? (cancelAppointmentCommand = new Command(
                    async (appointmentId) => await ExecuteCancelAppointmentCommand(appointmentId),
                    (appointmentId) => !IsBusy));
            }
        }

        /// <summary>
        /// appointmentId must be a boxed long. The (long) casts unbox it, any other type throws
        /// InvalidCastException, and the catch block then handles it like any other failure.
        /// </summary>
        async Task ExecuteCancelAppointmentCommand(object appointmentId)
        {
            //cancel appt

            if (IsBusy)
                return;

            IsBusy = true;
            CancelAppointmentCommand.ChangeCanExecute();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    SetError("Offline", "Please check your internet connection and try again.", true);
                }
                else
                {
                    // When the data store returns false, nothing is removed and no message is set.
                    if (await dataStore.CancelUrgentCareAppointmentAsync((long)appointmentId, ""))
                    {
                        // If no local item has this Id, the removal is skipped and only the empty
                        // check below runs.
                        AppointmentDetails appointmentToCancel = UrgentCareAppointments.FirstOrDefault(a => a.Id == (long)appointmentId);
                        if (null != appointmentToCancel)
                        {
                            UrgentCareAppointments.Remove(appointmentToCancel);
                        }

                        // Once the last appointment is gone, the same empty-schedule message a
                        // not-found load would show is set, and the main tab is requested.
                        if (UrgentCareAppointments.Count() <= 0)
                        {
                            SetError("APPOINTMENT RECORDS",
                                "You have no scheduled urgent care appointments at this time.",
                                true);

                            NavigateToMainTabPage();
                        }
                    }
                }
            }
            catch (Exception e)
            {

                if (!await HandleException(e))
                {

                    SetError(
                        "Sorry",
                        "We are experiencing issues at the moment. Please wait a few minutes and try again.",
                        true);
                    Xamarin.Insights.Report(e);
                }
                // Navigation is requested after any failure, whether or not HandleException dealt
                // with it.
                NavigateToMainTabPage();
            }
            finally
            {
                IsBusy = false;
                CancelAppointmentCommand.ChangeCanExecute();
            }

        }

        #endregion

        #region PUBLIC: On Urgent Care Appointment Tapped

        public ICommand OnUCApptTappedCommand
        {
            get
            {
                return onUCApptTappedCommand;
            }
        }

        /// <summary>
        /// Runs as the tap command's action; the tapped item arrives as the parameter.
        /// </summary>
        async void OnUCApptTapped(object sender)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                SetError("Offline", "Please check your internet connection and try again.", true);
                return;
            }

            // sender must be an AppointmentDetails. The as cast yields null for anything else, and
            // the Status read below needs a non-null item.
            AppointmentDetails tappedUCApptDetails = sender as AppointmentDetails;
            // Status is a string compared with the enum member's name, so only the exact text
            // Pending allows a cancel.
            if (tappedUCApptDetails.Status == Enum.GetName(typeof(AppointmentStatus), AppointmentStatus.Pending))
            {
                if (await page.DisplayAlert("Cancel Appointment", "You are about to cancel this pending appointment. Are you sure?", "YES", "NO"))
                {
                    // Routing through the cancel command means the IsBusy check inside
                    // ExecuteCancelAppointmentCommand applies. The Id is boxed here and unboxed by
                    // the cast in that method.
                    CancelAppointmentCommand.Execute(tappedUCApptDetails.Id);
                }
            }
            else
                await page.DisplayAlert("Cannot Cancel", "Unfortunately, this appointment cannot be canceled at this time!", "OK");
        }

        #endregion

        #region Sorting
        /// <summary>
        /// Keeps only appointments whose DTTM, converted to UTC, is now or later, orders them
        /// latest first and groups them by AppointmentId. GroupBy keeps first-appearance order, so
        /// the group holding the latest appointment comes first. ToUniversalTime treats an
        /// Unspecified DTTM as local time and leaves a Utc one unchanged.
        /// </summary>
        private void Sort()
        {
            UrgentCareAppointmentsGrouped.Clear();
            foreach (
                var group in
                    UrgentCareAppointments.Where(appointment => appointment.DTTM.ToUniversalTime() >= DateTime.UtcNow)
                                    .OrderByDescending(appointment => appointment.DTTM)
                                    .GroupBy(appointment => appointment.AppointmentId)
                                    .Select(appointmentsGroup => new Grouping<string, AppointmentDetails>(appointmentsGroup.Key, appointmentsGroup)))
            {
                UrgentCareAppointmentsGrouped.Add(group);
            }
        }
        #endregion
    }

}

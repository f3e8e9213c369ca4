/*
 * Shows urgent-care appointment slots that are passed in at construction, sorted by time, and
 * books the slot the user picks. Booking calls the data store and shows a confirmation alert,
 * which offers a calendar event when permission is held. It then pops two pages off the main
 * navigation stack and sends a MessagingCenter message so a listener can switch to the appointment
 * tab. Message holds the busy text: "Scheduling..." during a booking, back to "Loading..."
 * afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using Xamarin;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class CCCheckInSlotViewModel : BaseViewModel, ITabNavigation
    {
        private IDataStore dataStore;

        // Commands
        private Command scheduleCheckInCommand;

        public ObservableCollection<UrgentCareAppointmentSlot> CheckInSlots { get; set; }
        public ObservableCollection<UrgentCareAppointmentSlot> CheckInSlotsOrdered { get; set; }

        private string message = "Loading...";
        public CCCheckInSlotViewModel(Page page, GroupedUrgentCareAppointmentSlots checkinSlots) : base(page)
        {
            Title = "Reserve Appointment";

            // Dependency Services
            dataStore = DependencyService.Get<IDataStore>(DependencyFetchTarget.GlobalInstance);

            //// CheckInLocationSlot
            LoadCheckInSlots(checkinSlots);

            // The slots were already loaded synchronously above, so the view model starts in the
            // not-busy state.
            IsNotBusy = true;
        }

        private void NavigateToAppointmentTabPage()
        {
            // The sender type is ITabNavigation, so a subscriber only receives this if it
            // subscribes with that type and this exact message string.
            MessagingCenter.Send<ITabNavigation>(this, "CCNavigateToAppointmentTabPage");
        }

        /// <summary>
        /// The parameter is cast directly to UrgentCareAppointmentSlot inside the try, so an object
        /// of any other type ends up in the generic error path.
        /// </summary>
        public Command ScheduleCheckInCommand =>
            scheduleCheckInCommand ?? (scheduleCheckInCommand = new Command(async slot => await ExecuteScheduleCheckInCommand(slot), slot => { return !IsBusy; }));

        async Task ExecuteScheduleCheckInCommand(object slot)
        {
            Message = "Scheduling...";
            if (IsBusy)
                return;

            IsBusy = true;
            IsNotBusy = false;
            ScheduleCheckInCommand.ChangeCanExecute();

            try
            {
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                Appointment appointment = await dataStore.ScheduleConvenientCareAppointmentAsync((UrgentCareAppointmentSlot)slot);
                
                // With permission, the alert has two buttons and returns true for "Add to
                // Calendar"; without permission, a single-button alert is shown.
                if (PermissionsHelper.CalendarPermission)
                {
                    if (await page.DisplayAlert("Appointment confirmed", "Thank you for using Urgent Care Home Waiting Room. Your appointment time has been confirmed, and a confirmation e-mail has been sent to you. \n\nPlan to arrive 10 minutes prior to your appointment time. When you arrive, go to the front desk, wait your turn, and tell the front desk staff that you have scheduled online. Please bring your insurance card and a picture ID to your appointment. Thank you!", "Add to Calendar", "OK"))
                    {
                        await AddEventToCalendar(appointment);
                    }
                }
                else
                {
                    await page.DisplayAlert("Appointment confirmed", "Thank you for using Urgent Care Home Waiting Room. Your appointment time has been confirmed, and a confirmation e-mail has been sent to you. \n\nPlan to arrive 10 minutes prior to your appointment time. When you arrive, go to the front desk, wait your turn, and tell the front desk staff that you have scheduled online. Please bring your insurance card and a picture ID to your appointment. Thank you!", "OK");
                }

                // Written to the app-wide Properties dictionary, not to this view model's IsBusy,
                // so the value outlives this page.
                Application.Current.Properties["isBusy"] = true;

                // Both pops complete before the tab message is sent, so the listener acts on the
                // stack as it is after they finish.
                await Application.Current.MainPage.Navigation.PopAsync();
                await Application.Current.MainPage.Navigation.PopAsync();

                NavigateToAppointmentTabPage();
            }
            catch (Exception ex)
            {
                // Exact NotFoundException: HandleException gets a label and flags first, and a
                // not-found alert is the fallback. The return skips the generic handler below.
                if (ex.GetType().Equals(typeof(NotFoundException)))
                {
                    if (!await HandleException(ex, true, false, "convenient care appointment"))
                    {
                        await page.DisplayAlert("Sorry", "No convenient care appointment found at this time.", "OK");
                        Insights.Report(ex);
                    }
                    return;
                }

                if (!await HandleException(ex))
                {
                    await page.DisplayAlert("Sorry", $"We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                    Insights.Report(ex);
                }
            }
            finally
            {
                IsBusy = false;
                IsNotBusy = true;
                ScheduleCheckInCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }

        /// <summary>
        /// Unlike the appointment-list version, the start and end come straight from StartDate and
        /// EndDate, both converted to UTC; without calendar permission it returns false.
        /// </summary>
        private async Task<bool> AddEventToCalendar(Appointment appointment)
        {
            var eventSuccess = false;

            var startTime = appointment.StartDate.ToUniversalTime();
            var endTime = appointment.EndDate.ToUniversalTime();
            var title = appointment.Title;
            var location = appointment.Location;
            var notes = $"Provider: \n{appointment.ProviderName}\n\nDepartment: \n{appointment.DepartmentName}\n\nReason: \n{appointment.Reason}";
            var alarm = 60;

            if (PermissionsHelper.CalendarPermission)
            {
                eventSuccess = CalendarHelper.AddReminder(startTime, endTime, title, location, notes, alarm);
            }
            return eventSuccess;
        }

        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        /// <summary>
        /// Builds a new CheckInSlotsOrdered with UrgentCareTimes sorted ascending by
        /// AppointmentDTTM. This runs inside the constructor, before any binding, so replacing the
        /// collection raises no notification concerns.
        /// </summary>
        private void LoadCheckInSlots(GroupedUrgentCareAppointmentSlots checkinSlots)
        {
            IsBusy = true;
            CheckInSlots = new ObservableCollection<UrgentCareAppointmentSlot>();

           var sortedSlots = from slot in checkinSlots.UrgentCareTimes
                             orderby slot.AppointmentDTTM
                             select slot;

            CheckInSlotsOrdered = new ObservableCollection<UrgentCareAppointmentSlot>();
            foreach (var slot in sortedSlots)
            {
                CheckInSlotsOrdered.Add(slot);
            }
            IsBusy = false;
        }
    }
}

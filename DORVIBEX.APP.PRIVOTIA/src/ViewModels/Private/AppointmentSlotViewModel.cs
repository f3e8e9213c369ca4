/*
 * Shows the slots returned by a search and books the one the user picks. The constructor flattens
 * the grouped input into AppointmentSlots, then rebuilds AppointmentSlotsGrouped by sorting on
 * DTTM and grouping on Provider, so the incoming grouping is not kept. ScheduleAppointmentCommand
 * uses IsBusy both as its reentrancy guard and its can-execute test. It calls the data store,
 * offers a calendar reminder when calendar permission is already held, and then navigates back.
 * Failures go to HandleException first, with an alert and an Insights report only when it returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin;
using Xamarin.Forms;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using System.Collections.ObjectModel;
using DORVIBEX.APP.PRIVOTIA.Helpers;

using Plugin.Connectivity;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    /// <summary>
    /// ITabNavigation is the type this instance is cast to when it sends the
    /// "ANavigateToMainTabPage" message.
    /// </summary>
    public class AppointmentSlotViewModel : BaseViewModel, ITabNavigation
    {
        IDataStore dataStore;

        string message = "Loading...";

        /// <summary>
        /// Both collections are built once in the constructor; their auto-properties raise no
        /// change notification.
        /// </summary>
        public ObservableCollection<AppointmentSlot> AppointmentSlots { get; set; }
        public ObservableCollection<Grouping<string, AppointmentSlot>> AppointmentSlotsGrouped { get; set; }

        /// <summary>
        /// apptSlots must not be null, because LINQ's SelectMany throws ArgumentNullException on a
        /// null source.
        /// </summary>
        public AppointmentSlotViewModel(Page page, IEnumerable<GroupedAppointmentSlots> apptSlots) : base(page)
        {
            Title = "Schedule Appointment";
            dataStore = DependencyService.Get<IDataStore>();

            LoadAppointmentSlots(apptSlots);
        }

        async Task NavigateToMainTabPage()
        {
            MessagingCenter.Send((ITabNavigation)this, "ANavigateToMainTabPage");
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        Command scheduleAppointmentCommand;
        public Command ScheduleAppointmentCommand
        {
            get
            {
                // The parameter is the slot chosen in the view, cast to AppointmentSlot. Any other
                // argument makes the cast throw, and the generic catch branch handles it.
                return scheduleAppointmentCommand ?? (scheduleAppointmentCommand = new Command<object>(async (slot) => await ExecuteScheduleAppointmentCommand(slot), (slot) => { return !IsBusy; }));
            }
        }

        async Task ExecuteScheduleAppointmentCommand(object slot)
        {
            Message = "Scheduling...";

            if (IsBusy) return;

            IsBusy = true;
            ScheduleAppointmentCommand.ChangeCanExecute();

            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await page.DisplayAlert("Offline", "Please check your internet connection and try again.", "OK");
                    return;
                }

                var appointment = await dataStore.ScheduleAppointmentAsync((AppointmentSlot)slot, "");
                // The reminder is offered only when permission is already held. The two-button
                // alert returns true when "Add to Calendar" is chosen.
                if (PermissionsHelper.CalendarPermission)
                {
                    if (await page.DisplayAlert("Appointment scheduled", "Desert Valley Care Group asks that if you cannot make your appointment(s), please cancel 24 hours in advance. Failure to cancel your appointment may result in a $20 fee.\n\nPlease bring your insurance card and a picture ID to your appointment.", "Add to Calendar", "OK"))
                    {
                        // The Boolean result of AddEventToCalendar is not used here.
                        await AddEventToCalendar(appointment);
                    }
                }
                else
                {
                    await page.DisplayAlert("Appointment scheduled", "Desert Valley Care Group asks that if you cannot make your appointment(s), please cancel 24 hours in advance. Failure to cancel your appointment may result in a $20 fee.\n\nPlease bring your insurance card and a picture ID to your appointment.", "OK");
                }

                Xamarin.Forms.Application.Current.Properties["isBusy"] = true;

                // Together with the pop inside NavigateToMainTabPage, this removes two pages from
                // the main navigation stack.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();

                await NavigateToMainTabPage();
            }
            catch (Exception ex)
            {
                // Exact type comparison, so subclasses of NotFoundException go to the else branch.
                if (ex.GetType() == typeof(NotFoundException))
                {
                    if (!await HandleException(ex, true, false, "appointment")) //handleExceptionWithToken, showSecondaryMessage, resource
                    {
                        await page.DisplayAlert("Sorry", string.Format("No {0} found at this time.", "appointment"), "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }

                }
                else
                {
                    // HandleException will handle the exception if it's a ForbiddenException
                    if (!await HandleException(ex)) // couldn't handle expired token
                    {
                        await page.DisplayAlert("Sorry", "We are experiencing issues at the moment. Please wait a few minutes and try again.", "OK");
                        Insights.Report(ex, Insights.Severity.Warning);
                    }
                }
            }
            finally
            {
                IsBusy = false;
                ScheduleAppointmentCommand.ChangeCanExecute();
                Message = "Loading...";
            }
        }

        /// <summary>
        /// Converts the appointment times to UTC and builds the notes text, for example "Provider:
        /// \nName\n\nDepartment: \n...". It then asks CalendarHelper for a reminder 60 minutes
        /// before the start. Returns false without permission or when AddReminder returns false.
        /// </summary>
        async Task<bool> AddEventToCalendar(Appointment appointment)
        {
            bool addedToCalendar = false;

            DateTime startDate = appointment.StartDate.ToUniversalTime();
            DateTime endDate = appointment.EndDate.ToUniversalTime();
            string title = appointment.Title;
            string location = appointment.Location;
            string notes = String.Format("Provider: \n{0}\n\nDepartment: \n{1}\n\nReason: \n{2}", appointment.ProviderName, appointment.DepartmentName, appointment.Reason);
            int alarmBefore = 60; //15, 30, 60 minutes
            
            // Permission is checked again here, so the method adds nothing when called without it.
            if (PermissionsHelper.CalendarPermission)
            {
                addedToCalendar = CalendarHelper.AddReminder(startDate, endDate, title, location, notes, alarmBefore);
            }

            return addedToCalendar;
        }

        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        /// <summary>
        /// Runs synchronously from the constructor, so IsBusy is true only while the slots are
        /// being copied.
        /// </summary>
        void LoadAppointmentSlots(IEnumerable<GroupedAppointmentSlots> appointmentSlots)
        {
            IsBusy = true;
            AppointmentSlots = new ObservableCollection<AppointmentSlot>();

            foreach (var item in appointmentSlots.SelectMany(
                                        groupItems => groupItems.Items,
                                        (groupItems, item) => item
                                    )
                    )
            {
                AppointmentSlots.Add(item);
            }

            Sort();
            IsBusy = false;
        }

        /// <summary>
        /// Sorting before GroupBy leaves each group's slots in ascending DTTM order. Groups are
        /// ordered by each provider's earliest slot, because GroupBy keeps first-occurrence order.
        /// For example, A 9:00, B 8:00 and A 8:30 become B[8:00] then A[8:30, 9:00].
        /// </summary>
        private void Sort()
        {
            AppointmentSlotsGrouped = new ObservableCollection<Grouping<string, AppointmentSlot>>();

            foreach (var appointmentSlotGroup in AppointmentSlots.OrderBy(appointmentSlot => appointmentSlot.DTTM).GroupBy(appointmentSlot => appointmentSlot.Provider))
            {
                AppointmentSlotsGrouped.Add(new Grouping<string, AppointmentSlot>(appointmentSlotGroup.Key, appointmentSlotGroup));
            }
        }
    }
}

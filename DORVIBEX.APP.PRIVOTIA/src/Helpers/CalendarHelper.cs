/*
 * Builds a calendar Event from local start and end times converted to UTC, hands it to the
 * platform ICalendar service, and shows a toast with the outcome.
 */
using System;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    public static class CalendarHelper
    {
        public static bool AddReminder(DateTime startDate, DateTime endDate, string title, string location, string notes, int reminderMinutes)
        {
            var addedToCalendar = false;

            var deviceReminder = DependencyService.Get<ICalendar>();
        
            // Without a registered platform implementation the method returns false and no toast
            // is shown.
            if (deviceReminder == null) return addedToCalendar;
            
            var eventUtc = new Event
            {
                StartDate = startDate.ToUniversalTime(),
                EndDate = endDate.ToUniversalTime(),
                Title = title,
                Location = location,
                Notes = notes,
                ReminderMinutes = reminderMinutes
            };

            // The callback stores success and shows a five-second toast; the method returns
            // whatever the flag holds at the moment AddReminder returns.
            deviceReminder.AddReminder(eventUtc, success =>
            {
                addedToCalendar = success;
                var message = success ? "Added to your calendar" : "Not added to your calendar";

                DependencyService.Get<IHud>().ShowToast(message, true, 5000);
            });

            return addedToCalendar;
        }
    }
}

/*
 * Bridges the shared ICalendar interface to the Android calendar in two ways. AddEvent hands the
 * event to the device's calendar app through an insert intent, leaving the user to confirm it.
 * AddReminder writes the event and an alert reminder straight into the calendar provider, with no
 * screen shown. Both turn the event's DateTime values into epoch milliseconds through
 * GetDateTimeMS. AddReminder reaches the content resolver through Utils.Context, which
 * MainActivity sets.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using DORVIBEX.APP.PRIVOTIA.Droid;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using DORVIBEX.APP.PRIVOTIA.Models;
using Xamarin.Forms;
using Java.Util;

[assembly: Dependency(typeof(CalendarHelper))]
namespace DORVIBEX.APP.PRIVOTIA.Droid
{
    public class CalendarHelper : ICalendar
    {
        /// <summary>
        /// Returns true once the insert screen has been started, which says nothing about whether
        /// the user saves the event; any exception while building or starting the intent gives
        /// false.
        /// </summary>
        public bool AddEvent(Event e)
        {
            try
            {
                Intent intent = new Intent(Intent.ActionInsert);
                intent.PutExtra("title", e.Title);
                intent.PutExtra("eventLocation", e.Location);
                intent.PutExtra("description", e.Notes);
                intent.PutExtra("dtstart", GetDateTimeMS(e.StartDate));
                intent.PutExtra("dtend", GetDateTimeMS(e.EndDate));
                // beginTime and endTime are the extra names the calendar insert screen reads for
                // its prefilled range, so the same times go in under both pairs of names.
                intent.PutExtra("beginTime", GetDateTimeMS(e.StartDate));
                intent.PutExtra("endTime", GetDateTimeMS(e.EndDate));
                intent.PutExtra("eventTimezone", e.EventTimeZone);
                intent.PutExtra("eventEndTimezone", e.EventTimeZone);
                //Para añadir los eventos no es necesario un calendario específico de un usuario
                intent.SetData(Android.Provider.CalendarContract.Events.ContentUri);
                ((Android.App.Activity)Forms.Context).StartActivity(intent);
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }

        /// <summary>
        /// Reports through the callback on the calling thread rather than through a return value:
        /// false when no calendar is found, the new row id cannot be read or an insert throws, and
        /// true otherwise.
        /// </summary>
        public void AddReminder(Event e, Action<bool> callback)
        {
            int calId = GetCalendarId();
            if (calId == -1)
            {
                callback(false);
                return;
            }
            var eventValues = new ContentValues();
            eventValues.Put("calendar_id", calId);
            eventValues.Put("title", e.Title);
            eventValues.Put("eventLocation", e.Location);
            eventValues.Put("allDay", false);
            eventValues.Put("description", e.Notes);
            eventValues.Put("dtstart", GetDateTimeMS(e.StartDate));
            eventValues.Put("dtend", GetDateTimeMS(e.EndDate));
            // Unlike AddEvent, the time zone here is fixed rather than taken from the event.
            eventValues.Put("eventTimezone", "US/Pacific");
            eventValues.Put("eventEndTimezone", "US/Pacific");

            try
            {
                var eventUri = Utils.Context.ContentResolver.Insert(CalendarContract.Events.ContentUri, eventValues);
                long eventID;
                // The provider returns the new event's URI, whose last path segment is its row id;
                // the reminder row needs that id to attach to the event.
                if (!long.TryParse(eventUri.LastPathSegment, out eventID))
                {
                    callback(false);
                    return;
                }

                var reminderValues = new ContentValues();
                reminderValues.Put("minutes", e.ReminderMinutes);
                reminderValues.Put("event_id", eventID);
                // Method 1 makes the reminder an alert, which fires the given number of minutes
                // before dtstart.
                reminderValues.Put("method", 1); // METHOD_ALERT
                Utils.Context.ContentResolver.Insert(CalendarContract.Reminders.ContentUri, reminderValues);
            }
            catch (Exception ex)
            {
                callback(false);
                return;
            }
            callback(true);
        }

        /// <summary>
        /// Gives the _id of the first row the calendar provider returns, in whatever order it lists
        /// them; -1 when no activity is set or no calendar exists.
        /// </summary>
        private int GetCalendarId()
        {
            var local = CalendarContract.Calendars.ContentUri;
            string[] projection = new string[] { "_id", "calendar_displayName", "account_name" };

            if ( Utils.Context == null)
            {
                return -1;
            }

            ICursor calCursor = Utils.Context.ManagedQuery(local, projection, null, null, null);

            if (calCursor.Count == 0)
            {
                return -1;
            }

            calCursor.MoveToPosition(0);

            return calCursor.GetInt(calCursor.GetColumnIndex(projection[0]));
        }

        static string[] INSTANCE_PROJECTION = new string[] {
            "event_id",
            "begin",
            "title"
        };

        private long GetDateTimeMS(DateTime date)
        {
            // Each field of the DateTime is written into a UTC calendar, so its wall-clock value
            // is read as UTC whatever its Kind, giving milliseconds since the epoch.
            Calendar c = Calendar.GetInstance(Java.Util.TimeZone.GetTimeZone("UTC"));
            c.Set(CalendarField.DayOfMonth, date.Day);
            c.Set(CalendarField.HourOfDay, date.Hour);
            c.Set(CalendarField.Minute, date.Minute);
            c.Set(CalendarField.Second, date.Second);
            c.Set(CalendarField.Millisecond, date.Millisecond);
            // Java months count from 0, so a DateTime month of 3 (March) is stored as 2.
            c.Set(CalendarField.Month, date.Month - 1);
            c.Set(CalendarField.Year, date.Year);
            return c.TimeInMillis;
        }
    }

}

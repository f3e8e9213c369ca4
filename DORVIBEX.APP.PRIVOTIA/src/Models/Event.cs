/*
 * Plain event record with title, location, notes, start and end times, whose constructor defaults
 * EventTimeZone to "UTC".
 */
using System;
using Plugin.LocalNotifications;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class Event
    {
        public Event()
        {
            EventTimeZone = "UTC";
        }

        public string Title { get; set; }
        public string Location { get; set; }
        public string Notes { get; set; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string EventTimeZone { get; set; }

        /// <summary>
        /// Only code in the same assembly can set this; other code can only read it.
        /// </summary>
        public int ReminderMinutes { get; internal set; }
    }
}

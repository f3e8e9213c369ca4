using System;
using DORVIBEX.APP.PRIVOTIA.Models;

namespace DORVIBEX.APP.PRIVOTIA.Interfaces
{
    /// <summary>
    /// The phone's calendar: AddReminder stores the event with its reminder and reports success
    /// through the callback; AddEvent hands the event to the calendar app.
    /// </summary>
    public interface ICalendar
    {
        void AddReminder(Event e, Action<bool> callback);
        bool AddEvent(Event e);
    }
}

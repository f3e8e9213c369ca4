// Stand-in for Java.Util.Calendar, CalendarField and TimeZone (Mono.Android's Java binding): a
// Gregorian calendar in a time zone. It starts at the current time; fields set are combined
// when the time is read, and values out of range roll over, as Java's lenient calendar does.
using System;

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12,
        Second = 13,
        Millisecond = 14
    }

    public class TimeZone
    {
        internal TimeZoneInfo Info { get; }

        TimeZone(TimeZoneInfo info)
        {
            Info = info;
        }

        /// <summary>Java answers an unknown id with GMT.</summary>
        public static TimeZone GetTimeZone(string id)
        {
            return new TimeZone(TimeZoneInfo.TryFindSystemTimeZoneById(id, out var info) ? info : TimeZoneInfo.Utc);
        }
    }

    public class Calendar
    {
        readonly TimeZone _zone;
        int _year, _month, _day, _hour, _minute, _second, _millisecond;

        Calendar(TimeZone zone)
        {
            _zone = zone;
            var now = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, zone.Info);
            _year = now.Year;
            _month = now.Month - 1;
            _day = now.Day;
            _hour = now.Hour;
            _minute = now.Minute;
            _second = now.Second;
            _millisecond = now.Millisecond;
        }

        public static Calendar GetInstance(TimeZone zone) => new Calendar(zone);

        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year: _year = value; break;
                case CalendarField.Month: _month = value; break;
                case CalendarField.DayOfMonth: _day = value; break;
                case CalendarField.HourOfDay: _hour = value; break;
                case CalendarField.Minute: _minute = value; break;
                case CalendarField.Second: _second = value; break;
                case CalendarField.Millisecond: _millisecond = value; break;
            }
        }

        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long TimeInMillis
        {
            get
            {
                var local = new DateTime(_year, 1, 1).AddMonths(_month).AddDays(_day - 1)
                    .AddHours(_hour).AddMinutes(_minute).AddSeconds(_second).AddMilliseconds(_millisecond);
                var utc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), _zone.Info);
                return new DateTimeOffset(utc).ToUnixTimeMilliseconds();
            }
        }
    }
}

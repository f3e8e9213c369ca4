// Stand-in for the phone's calendar provider (Android's CalendarProvider app): its tables
// "calendars", "events" and "reminders" kept in calendar.json in the phone's storage. The phone
// has one calendar; inserted events and reminders get the next free _id.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Phone;

namespace Android.Provider
{
    class CalendarProvider
    {
        public static readonly CalendarProvider Instance = new CalendarProvider();

        const string File = "calendar";
        readonly object _gate = new object();

        Dictionary<string, List<Dictionary<string, object>>> Load()
        {
            var tables = DeviceState.Load<List<Dictionary<string, object>>>(File);
            if (!tables.ContainsKey("calendars"))
                tables["calendars"] = new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { ["_id"] = 1L, ["calendar_displayName"] = "Phone", ["account_name"] = "Phone" }
                };
            foreach (var table in new[] { "events", "reminders" })
                if (!tables.ContainsKey(table))
                    tables[table] = new List<Dictionary<string, object>>();
            return tables;
        }

        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            long id;
            lock (_gate)
            {
                var tables = Load();
                var rows = Table(tables, uri);
                id = rows.Count == 0 ? 1 : rows.Max(r => Convert.ToInt64(r["_id"])) + 1;
                // No column is checked here; Android's provider rejects an event lacking
                // calendar_id, dtstart or eventTimezone.
                var row = new Dictionary<string, object>(values.Values) { ["_id"] = id };
                rows.Add(row);
                DeviceState.Save(File, tables);
            }
            if (uri.LastPathSegment == "events")
                DeviceState.Report("calendar event " + id + " added: " + values.Values["title"] + ", " +
                    DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(values.Values["dtstart"])).UtcDateTime.ToString("yyyy-MM-dd HH:mm") + " UTC");
            else if (uri.LastPathSegment == "reminders")
                DeviceState.Report("calendar reminder " + id + " added: " + values.Values["minutes"] + " minutes before event " + values.Values["event_id"]);
            return Android.Net.Uri.Parse(uri + "/" + id);
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection)
        {
            lock (_gate)
            {
                var rows = Table(Load(), uri);
                return new RowCursor(projection, rows.Select(r => projection.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray()).ToList());
            }
        }

        static List<Dictionary<string, object>> Table(Dictionary<string, List<Dictionary<string, object>>> tables, Android.Net.Uri uri)
        {
            if (!tables.TryGetValue(uri.LastPathSegment, out var rows))
                throw new ArgumentException("Unknown URL " + uri);
            return rows;
        }
    }
}

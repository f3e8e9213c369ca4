// Stand-in for Android.Provider.CalendarContract (Mono.Android): the content URIs of the calendar
// provider's tables.
namespace Android.Provider
{
    public static class CalendarContract
    {
        public const string Authority = "com.android.calendar";

        public static class Calendars
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://" + Authority + "/calendars");
        }

        public static class Events
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://" + Authority + "/events");
        }

        public static class Reminders
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://" + Authority + "/reminders");
        }
    }
}

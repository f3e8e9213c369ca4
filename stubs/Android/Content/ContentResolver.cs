// Stand-in for Android.Content.ContentResolver (Mono.Android): hands inserts and queries to the
// content provider of the URI's authority. The phone has one: the calendar provider.
using System;
using Android.Database;
using Android.Provider;

namespace Android.Content
{
    public class ContentResolver
    {
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            return Provider(url).Insert(url, values);
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return Provider(uri).Query(uri, projection);
        }

        static CalendarProvider Provider(Android.Net.Uri uri)
        {
            if (uri.Authority != CalendarContract.Authority)
                throw new ArgumentException("Unknown URL " + uri);
            return CalendarProvider.Instance;
        }
    }
}

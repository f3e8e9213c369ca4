// Stand-in for Android.Content.ContentValues (Mono.Android): the column values of a row to insert.
using System.Collections.Generic;

namespace Android.Content
{
    public class ContentValues
    {
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, int value) => Values[key] = (long)value;
        public void Put(string key, long value) => Values[key] = value;
        public void Put(string key, bool value) => Values[key] = value;
    }
}

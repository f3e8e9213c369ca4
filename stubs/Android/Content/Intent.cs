// Stand-in for Android.Content.Intent and ActivityFlags (Mono.Android): a request to the system
// to start an activity: its action, data, type, extras, flags and target package.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearWhenTaskReset = 0x80000,
        NewTask = 0x10000000
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionInsert = "android.intent.action.INSERT";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; private set; }
        internal List<KeyValuePair<string, object>> Extras { get; } = new List<KeyValuePair<string, object>>();

        public Intent PutExtra(string name, string value)
        {
            // Extras are kept in a list, so putting the same name twice keeps both entries.
            // Android's Intent replaces the earlier value.
            Extras.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Extras.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public override string ToString()
        {
            return "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "") + " }";
        }
    }
}

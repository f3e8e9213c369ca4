// Stand-in for Xamarin.Insights: crash and event reports are written to "insights.log" in the
// phone's storage instead of being sent to the Insights service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Phone;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error,
            Critical
        }

        static readonly object Gate = new object();

        /// <summary>context is the Android context (the activity).</summary>
        public static void Initialize(string apiKey, object context)
        {
            // Here the context is ignored and only a log line with the key is written; the real
            // call starts Insights for the app.
            Write("initialized with key " + apiKey);
        }

        public static void Report(Exception exception)
        {
            Report(exception, null, Severity.Error);
        }

        public static void Report(Exception exception, Severity warningLevel)
        {
            Report(exception, null, warningLevel);
        }

        public static void Report(Exception exception, IDictionary<string, string> extraData, Severity warningLevel)
        {
            Write(warningLevel + ": " + exception + Format(extraData));
        }

        public static void Track(string trackIdentifier, IDictionary<string, string> table)
        {
            Write("track " + trackIdentifier + Format(table));
        }

        static string Format(IDictionary<string, string> data)
        {
            return data == null || data.Count == 0 ? "" : " {" + string.Join(", ", data.Select(d => d.Key + "=" + d.Value)) + "}";
        }

        static void Write(string entry)
        {
            lock (Gate)
                File.AppendAllText(Path.Combine(DeviceState.DataDir, "insights.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + entry + Environment.NewLine);
        }
    }
}

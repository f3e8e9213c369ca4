// Stand-in for Plugin.Settings: the app's settings store, a file on the phone's storage
// ("settings.json"). Values are kept as strings and read fresh on every call, so values written
// before the app starts (the phone's --setting KEY=VALUE) are seen.
using System;
using System.Globalization;
using Phone;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsStandIn();
    }

    public class SettingsStandIn : ISettings
    {
        const string FileName = "settings";
        static readonly object Gate = new object();

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            string text;
            lock (Gate)
                if (!DeviceState.Load<string>(FileName).TryGetValue(key, out text) || text == null)
                    return defaultValue;

            if (typeof(T) == typeof(DateTime))
                return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Stores the value; true when it changed what was stored.</summary>
        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var text = value is DateTime time
                ? time.ToString("o", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            lock (Gate)
            {
                var values = DeviceState.Load<string>(FileName);
                string old;
                if (values.TryGetValue(key, out old) && old == text)
                    return false;
                values[key] = text;
                DeviceState.Save(FileName, values);
                return true;
            }
        }
    }
}

// Stand-in for Android.Content.ISharedPreferences and ISharedPreferencesEditor (Mono.Android): an
// app's named key-value store in its private storage, kept in the phone's storage folder.
using System.Collections.Generic;
using Phone;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    class SharedPreferences : ISharedPreferences
    {
        readonly string _file;

        public SharedPreferences(string name)
        {
            _file = "shared_prefs_" + name;
        }

        public bool Contains(string key) => DeviceState.Load<string>(_file).ContainsKey(key);

        public string GetString(string key, string defValue) =>
            DeviceState.Load<string>(_file).TryGetValue(key, out var value) ? value : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(_file);

        class Editor : ISharedPreferencesEditor
        {
            readonly string _file;
            readonly Dictionary<string, string> _puts = new Dictionary<string, string>();
            readonly List<string> _removes = new List<string>();

            public Editor(string file)
            {
                _file = file;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                // A null value is stored under its key here, so Contains stays true. Android's
                // putString with null removes the key instead.
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _removes.Add(key);
                return this;
            }

            public bool Commit()
            {
                var values = DeviceState.Load<string>(_file);
                foreach (var key in _removes)
                    values.Remove(key);
                foreach (var put in _puts)
                    values[put.Key] = put.Value;
                DeviceState.Save(_file, values);
                return true;
            }
        }
    }
}

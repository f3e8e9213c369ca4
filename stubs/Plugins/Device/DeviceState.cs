// Stand-in: the state of the one phone that every device stand-in (the Plugin.* packages, the
// Android stand-in and the phone in stubs/Phone) acts on. It is the single place that holds
// connectivity, location, permissions, the fingerprint sensor, notifications, the calendar
// provider, storage and the dialogs shown on top of the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Phone
{
    public static class DeviceState
    {
        static string _dataDir;

        /// <summary>The phone's storage: settings, shared preferences, the app's files and cache, calendar.</summary>
        public static string DataDir
        {
            get
            {
                if (_dataDir == null)
                    DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".privotia-phone");
                return _dataDir;
            }
            set { _dataDir = value; Directory.CreateDirectory(value); }
        }

        public static bool IsConnected { get; set; } = true;

        /// <summary>The phone's location; null when it has none.</summary>
        public static double? Latitude { get; set; }
        public static double? Longitude { get; set; }

        public static bool FingerprintEnrolled { get; set; }

        /// <summary>Permissions are granted when asked, like a user tapping Allow.</summary>
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        /// <summary>Device actions (dialled number, opened URL, toast, ...): each is shown as "[device] ...".</summary>
        public static List<string> Actions { get; } = new List<string>();
        public static event Action<string> ActionReported;

        public static void Report(string action)
        {
            lock (Actions) Actions.Add(action);
            ActionReported?.Invoke(action);
        }

        // ---- dialogs shown on top of the screen until answered ----
        public class Dialog
        {
            public string Title;
            public string Message;
            public string[] Buttons;
            internal TaskCompletionSource<string> Answer = new TaskCompletionSource<string>();
        }

        public static List<Dialog> Dialogs { get; } = new List<Dialog>();

        /// <summary>Shows a dialog on top of the screen; the task ends with the button answered.</summary>
        public static Task<string> ShowDialog(string title, string message, params string[] buttons)
        {
            var dialog = new Dialog { Title = title, Message = message, Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray() };
            lock (Dialogs) Dialogs.Add(dialog);
            return dialog.Answer.Task;
        }

        /// <summary>Answers the top dialog with the button of that text (case-insensitive). False when there is none.</summary>
        public static bool Answer(string button)
        {
            Dialog dialog;
            lock (Dialogs)
            {
                dialog = Dialogs.LastOrDefault();
                var match = dialog?.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
                if (match == null) return false;
                Dialogs.Remove(dialog);
                button = match;
            }
            dialog.Answer.SetResult(button);
            return true;
        }

        // ---- local notifications ----
        public class Notification
        {
            public int Id;
            public string Title;
            public string Body;
            public DateTime When;
        }

        public static Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        // ---- stored files: settings, shared preferences, the calendar provider ----
        public static Dictionary<string, T> Load<T>(string name)
        {
            var path = Path.Combine(DataDir, name + ".json");
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, T>>(File.ReadAllText(path)) ?? new Dictionary<string, T>()
                : new Dictionary<string, T>();
        }

        public static void Save<T>(string name, Dictionary<string, T> values)
        {
            File.WriteAllText(Path.Combine(DataDir, name + ".json"), JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}

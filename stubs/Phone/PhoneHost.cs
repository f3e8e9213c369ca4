// Stand-in for the phone itself: sets up its state from the options, starts the app on the UI
// thread the way Android starts an activity, and then takes one command a line, printing the
// screen each time the app has settled, followed by the prompt line "> ".
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Phone
{
    public static class PhoneHost
    {
        static readonly object OutputLock = new object();
        static readonly bool Interactive = !Console.IsInputRedirected;
        static bool _atPrompt;
        static UiThread _ui;
        static Timer _notificationTimer;

        /// <summary>Runs the phone. startApp runs on the UI thread and returns what stops the app.</summary>
        public static int Run(string[] args, Func<Action> startApp)
        {
            var error = ApplyOptions(args);
            if (error != null)
            {
                Console.Error.WriteLine(error);
                Console.Error.WriteLine("usage: Phone [--data DIR] [--setting KEY=VALUE]... [--location LAT,LON] [--fingerprint none|enrolled]");
                return 2;
            }

            Console.OutputEncoding = new UTF8Encoding(false);
            HttpWatch.Start();
            DeviceState.ActionReported += action => Print("[device] " + action);

            _ui = new UiThread();
            _ui.Crashed = e =>
            {
                Print("[app error] " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            };
            _ui.Drained = Pages.Update;
            _ui.Start();

            Action stop = null;
            var started = _ui.Invoke(() => stop = startApp());
            string startError = null;
            try { started.Wait(); }
            catch (AggregateException e)
            {
                startError = "the app failed to start: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
                Console.Error.WriteLine(e.InnerException);
            }
            ShowWhenIdle(startError);

            _notificationTimer = new Timer(_ => ShowDueNotifications(), null, 1000, 1000);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                _atPrompt = false;
                line = line.Trim();
                if (line.Length == 0)
                {
                    Prompt();
                    continue;
                }
                if (line == "quit")
                    break;

                var run = _ui.Invoke(() => Commands.Run(line));
                string message;
                try
                {
                    // The app gets twenty seconds to answer before the command is given up and the
                    // next line is read. Android shows its not-responding dialog after about five
                    // seconds without input being handled.
                    message = run.Wait(20000) ? run.Result : "(the app is not responding)";
                }
                catch (AggregateException e)
                {
                    message = "[app error] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
                    Console.Error.WriteLine(e.InnerException);
                }
                ShowWhenIdle(message);
            }

            _notificationTimer.Dispose();
            if (stop != null)
                _ui.Invoke(() => { stop(); return true; }).Wait(5000);
            Console.Out.Flush();
            return 0;
        }

        static string ApplyOptions(string[] args)
        {
            var settings = new System.Collections.Generic.List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data" when value != null:
                        DeviceState.DataDir = Path.GetFullPath(value);
                        break;
                    case "--setting" when value != null && value.Contains('='):
                        settings.Add(value);
                        break;
                    case "--location" when value != null:
                        var parts = value.Split(',');
                        if (parts.Length != 2
                            || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                            || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                            return "--location takes LAT,LON";
                        DeviceState.Latitude = lat;
                        DeviceState.Longitude = lon;
                        break;
                    case "--fingerprint" when value == "none" || value == "enrolled":
                        DeviceState.FingerprintEnrolled = value == "enrolled";
                        break;
                    default:
                        return "bad option: " + args[i];
                }
                i++;
            }

            // The app's settings store, written as a device profile would before the app starts.
            if (settings.Count > 0)
            {
                var store = DeviceState.Load<string>("settings");
                foreach (var setting in settings)
                {
                    var at = setting.IndexOf('=');
                    store[setting.Substring(0, at)] = setting.Substring(at + 1);
                }
                DeviceState.Save("settings", store);
            }
            return null;
        }

        /// <summary>Waits until the app has settled, then prints the screen and the prompt.</summary>
        static void ShowWhenIdle(string message)
        {
            var settled = _ui.WaitIdle();
            // A page still busy may be between two steps that the idle check can't see (work before
            // its next request): unless it waits on a dialog, it gets a few more seconds to finish.
            for (var i = 0; settled && i < 12 && DeviceState.Dialogs.Count == 0 && _ui.Invoke(() => Screen.Chain().Any(p => p.IsBusy)).Result; i++)
            {
                System.Threading.Thread.Sleep(250);
                settled = _ui.WaitIdle();
            }
            ShowDueNotifications();
            var render = _ui.Invoke(() => Screen.Render().Text);
            string text;
            try
            {
                text = render.Wait(10000) ? render.Result : "(the app is not responding)\n";
            }
            catch (AggregateException e)
            {
                text = "(the screen could not be shown: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + ")\n";
                Console.Error.WriteLine(e.InnerException);
            }

            lock (OutputLock)
            {
                if (message != null)
                    Console.Out.WriteLine("! " + message);
                if (!settled)
                    Console.Out.WriteLine("(still busy)");
                Console.Out.Write(text);
                Prompt();
            }
        }

        static void Prompt()
        {
            lock (OutputLock)
            {
                if (Interactive)
                    Console.Out.Write("> ");
                else
                    Console.Out.WriteLine("> ");
                Console.Out.Flush();
                _atPrompt = true;
            }
        }

        /// <summary>A line printed as it occurs (device actions, app errors).</summary>
        static void Print(string line)
        {
            lock (OutputLock)
            {
                if (Interactive && _atPrompt)
                {
                    Console.Out.WriteLine();
                    Console.Out.WriteLine(line);
                    Console.Out.Write("> ");
                }
                else
                    Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        /// <summary>Local notifications whose time has come are shown once and removed.</summary>
        static void ShowDueNotifications()
        {
            DeviceState.Notification[] due;
            lock (DeviceState.Notifications)
            {
                // Due notifications are looked for once a second and before each screen. They are
                // only printed as a [device] line, and nothing on them can be tapped. On Android,
                // a notification shows in the shade at its time and can open the app.
                due = DeviceState.Notifications.Values
                    .Where(n => n.When.ToUniversalTime() <= DateTime.UtcNow)
                    .OrderBy(n => n.When)
                    .ToArray();
                foreach (var n in due)
                    DeviceState.Notifications.Remove(n.Id);
            }
            foreach (var n in due)
                DeviceState.Report($"notification: {n.Title}: {n.Body}");
        }
    }
}

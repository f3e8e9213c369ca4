// Stand-in for a person at the phone, for tests: starts the phone as its own process
// (`dotnet Phone.dll ARGS`), sends it commands and reads back each screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Phone
{
    public sealed class PhoneDriver : IDisposable
    {
        static readonly TimeSpan ScreenTimeout = TimeSpan.FromSeconds(60);

        readonly Process _process;
        readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        readonly StringBuilder _errors = new StringBuilder();

        /// <summary>The last screen the phone printed, with any [device] lines before it.</summary>
        public string Screen { get; private set; }

        PhoneDriver(Process process)
        {
            _process = process;
        }

        public static PhoneDriver Start(params string[] args)
        {
            var dll = Path.Combine(Path.GetDirectoryName(typeof(PhoneDriver).Assembly.Location), "Phone.dll");
            var info = new ProcessStartInfo("dotnet")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = new UTF8Encoding(false),
                StandardErrorEncoding = new UTF8Encoding(false),
            };
            info.ArgumentList.Add(dll);
            foreach (var arg in args)
                info.ArgumentList.Add(arg);

            var driver = new PhoneDriver(Process.Start(info));
            driver._process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (driver._errors) driver._errors.AppendLine(e.Data); };
            driver._process.BeginErrorReadLine();
            var reader = new System.Threading.Thread(driver.ReadOutput) { IsBackground = true };
            reader.Start();
            driver.Screen = driver.ReadScreen();
            return driver;
        }

        void ReadOutput()
        {
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null)
                _lines.Add(line);
            _lines.CompleteAdding();
        }

        /// <summary>Reads up to the prompt line "> ".</summary>
        string ReadScreen()
        {
            var text = new StringBuilder();
            while (true)
            {
                string line;
                try
                {
                    if (!_lines.TryTake(out line, ScreenTimeout))
                        throw new TimeoutException("the phone printed no screen in time:\n" + text + Errors());
                }
                catch (InvalidOperationException)
                {
                    throw new InvalidOperationException("the phone stopped:\n" + text + Errors());
                }
                if (line == "> ")
                    return text.ToString();
                text.Append(line).Append('\n');
            }
        }

        string Errors()
        {
            lock (_errors)
                return _errors.Length == 0 ? "" : "\nstderr:\n" + _errors;
        }

        /// <summary>Sends one command and returns the next complete screen.</summary>
        public string Send(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            return Screen = ReadScreen();
        }

        public void Dispose()
        {
            try
            {
                _process.StandardInput.WriteLine("quit");
                _process.StandardInput.Close();
            }
            catch (IOException)
            {
            }
            if (!_process.WaitForExit(10000))
                _process.Kill(true);
            _process.Dispose();
        }
    }
}

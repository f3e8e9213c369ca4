// Stand-in for the Android platform services of Xamarin.Forms (Xamarin.Forms, Android platform):
// the main thread is the phone's UI thread, timers post to it, sizes are Android's defaults, a
// URI opens through the system, and the phone's screen is phone sized.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Phone;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        readonly Thread _mainThread;
        readonly SynchronizationContext _main;
        readonly Activity _activity;
        readonly HashSet<Timer> _timers = new HashSet<Timer>();

        public AndroidPlatformServices(Thread mainThread, SynchronizationContext main, Activity activity)
        {
            _mainThread = mainThread;
            _main = main;
            _activity = activity;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _mainThread;

        /// <summary>
        /// Fixed at Light here. Xamarin.Forms on Android follows the system's dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(_ => action(), null);

        public Ticker CreateTicker() => new MainThreadTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var text = new StringBuilder();
                foreach (var b in hash)
                    text.Append(b.ToString("x2"));
                return text.ToString();
            }
        }

        /// <summary>Android's text sizes in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(Path.Combine(DeviceState.DataDir, "files"));

        /// <summary>As on Android: a VIEW intent for the URI.</summary>
        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString()));
            intent.SetFlags(ActivityFlags.NewTask);
            _activity.StartActivity(intent);
        }

        /// <summary>Runs the callback on the main thread after each interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (_timers)
                    {
                        _timers.Remove(timer);
                        timer.Dispose();
                    }
            }));
            lock (_timers)
                _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>The activity finishes: it stops.</summary>
        public void QuitApplication() => _activity.PerformStop();

        /// <summary>No native view measures an element here.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>Animation frames (about 60 a second) on the main thread.</summary>
        class MainThreadTicker : Ticker
        {
            readonly AndroidPlatformServices _services;
            Timer _timer;
            int _pending;

            public MainThreadTicker(AndroidPlatformServices services)
            {
                _services = services;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ =>
                {
                    if (Interlocked.Exchange(ref _pending, 1) == 0)
                        _services.BeginInvokeOnMainThread(() =>
                        {
                            _pending = 0;
                            SendSignals();
                        });
                }, null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>A phone-sized screen: 1080 x 1920 pixels at 420 dpi, portrait.</summary>
    class PhoneDeviceInfo : DeviceInfo
    {
        const double Density = 2.625;

        public PhoneDeviceInfo()
        {
            // The orientation never changes in this stub. On Android, Xamarin.Forms updates it
            // when the device rotates.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / Density, 1920 / Density);
        public override double ScalingFactor => Density;
    }

    /// <summary>Android's system resources: the app uses none of its system styles.</summary>
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty here, so styles looked up by Device.Styles keys find nothing. Xamarin.Forms on
        /// Android fills those keys from system styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's private files folder on the phone.</summary>
    class AppStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public AppStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}

// Stand-in for Android's main (UI) thread and its Looper: one thread pumping a queue of posted
// work, installed as that thread's SynchronizationContext so Forms.Init takes it as the main
// thread. It also tells when the app is idle: queue empty, no HTTP request in flight, quiet.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Phone
{
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        Thread _thread;
        int _pending;
        long _lastActivity;

        /// <summary>Runs on the UI thread each time the queue has drained.</summary>
        public Action Drained;

        /// <summary>An exception thrown by posted work (an async void handler, a timer, ...).</summary>
        public Action<Exception> Crashed;

        public void Start()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                Execute(item.Callback, item.State);
                // The drained hook runs while this item still counts as pending, so the app is never
                // seen idle before it has run.
                if (Volatile.Read(ref _pending) == 1 && Drained != null)
                    Execute(_ => Drained(), null);
                Touch();
                Interlocked.Decrement(ref _pending);
            }
        }

        void Execute(SendOrPostCallback callback, object state)
        {
            try
            {
                callback(state);
            }
            catch (Exception e)
            {
                Crashed?.Invoke(e);
            }
        }

        void Touch() => Interlocked.Exchange(ref _lastActivity, _clock.ElapsedMilliseconds);

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            Touch();
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
                Invoke(() => { d(state); return true; }).GetAwaiter().GetResult();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the UI thread; the task ends with its result.</summary>
        public Task<T> Invoke<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task;
        }

        /// <summary>Idle: nothing queued or running, no HTTP request in flight, and nothing posted for the quiet period.</summary>
        public bool IsIdle(int quietMs)
        {
            return Volatile.Read(ref _pending) == 0
                && HttpWatch.InFlight == 0
                && HttpWatch.SinceLastStop >= quietMs
                && _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastActivity) >= quietMs;
        }

        /// <summary>Waits until the app is idle or the cap has passed; false when the cap was reached.</summary>
        public bool WaitIdle(int quietMs = 250, int capMs = 20000)
        {
            var start = _clock.ElapsedMilliseconds;
            while (!IsIdle(quietMs))
            {
                if (_clock.ElapsedMilliseconds - start > capMs)
                    return false;
                Thread.Sleep(25);
            }
            return true;
        }
    }

    /// <summary>Counts the HTTP requests in flight from HttpClient's diagnostic events.</summary>
    public sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _inFlight;
        static IDisposable _subscription;
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static long _lastStop;

        public static int InFlight => Volatile.Read(ref _inFlight);

        /// <summary>Time since a request last got its reply headers: its body and the code awaiting it may still be on the way.</summary>
        public static long SinceLastStop => _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastStop);

        public static void Start()
        {
            _subscription = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Exchange(ref _lastStop, _clock.ElapsedMilliseconds);
                Interlocked.Decrement(ref _inFlight);
            }
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}

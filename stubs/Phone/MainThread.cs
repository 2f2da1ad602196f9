// Stand-in for the Android platform's main (UI) thread and its looper: one thread runs all posted work in order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LanleRa.Phone
{
    /// <summary>
    /// The phone's main thread with its single-threaded SynchronizationContext. Work posted by a timer does not
    /// count as activity when the phone waits for the app to become idle, so a repeating timer cannot keep it busy.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        private readonly object _gate = new object();
        private readonly Queue<(SendOrPostCallback Callback, object State, bool Timer)> _queue = new Queue<(SendOrPostCallback, object, bool)>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly Thread _thread;
        private TimeSpan _lastWork;
        private bool _busy;
        private int _operations;
        private bool _stopped;
        private readonly DelayWatch _delays;
        private readonly NetworkWatch _network;

        public MainThread()
        {
            _delays = new DelayWatch(this);
            _network = new NetworkWatch(this);
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>Exceptions that escaped posted work (an Android app would crash on them).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

        public void PostTimer(Action action) => Enqueue(_ => action(), null, true);

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return true; });

        public override SynchronizationContext CreateCopy() => this;

        // Called by async void methods: the phone waits for them while they run (e.g. through an HTTP call).
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            lock (_gate)
            {
                _lastWork = _clock.Elapsed;
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
            {
                return function();
            }
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            // Android would report the app as not responding; the phone gives up after a minute.
            if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(1)))
            {
                throw new TimeoutException("The app's main thread has been blocked for a minute.");
            }
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until nothing but timer work is queued, nothing runs, no async void method is pending (unless the app
        /// waits for the user), no task or delay that the main thread began is pending and no work has come for the settle
        /// time; gives up at the deadline.
        /// </summary>
        public void WaitIdle(TimeSpan settle, TimeSpan deadline, Func<bool> waitsForUser)
        {
            lock (_gate)
            {
                while (_clock.Elapsed < deadline)
                {
                    bool quiet = !_busy && (Volatile.Read(ref _operations) <= 0 || waitsForUser()) && _queue.All(item => item.Timer)
                        && !_delays.Pending(_clock.Elapsed) && _network.InFlight == 0;
                    if (quiet && _clock.Elapsed - _lastWork >= settle)
                    {
                        return;
                    }
                    Monitor.Wait(_gate, 20);
                }
            }
        }

        public TimeSpan Now => _clock.Elapsed;

        public void Stop()
        {
            lock (_gate)
            {
                _stopped = true;
                Monitor.PulseAll(_gate);
            }
            _delays.Dispose();
            _network.Dispose();
        }

        private void Enqueue(SendOrPostCallback callback, object state, bool timer)
        {
            lock (_gate)
            {
                _queue.Enqueue((callback, state, timer));
                if (!timer)
                {
                    _lastWork = _clock.Elapsed;
                }
                Monitor.PulseAll(_gate);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            DelayWatch.Origin.Value = this;
            while (true)
            {
                (SendOrPostCallback Callback, object State, bool Timer) item;
                lock (_gate)
                {
                    while (_queue.Count == 0 && !_stopped)
                    {
                        Monitor.Wait(_gate);
                    }
                    if (_stopped)
                    {
                        return;
                    }
                    item = _queue.Dequeue();
                    _busy = true;
                }
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception e)
                {
                    lock (Errors)
                    {
                        Errors.Add(e);
                    }
                }
                finally
                {
                    lock (_gate)
                    {
                        _busy = false;
                        if (!item.Timer)
                        {
                            _lastWork = _clock.Elapsed;
                        }
                        Monitor.PulseAll(_gate);
                    }
                }
            }
        }

        /// <summary>
        /// The HTTP requests in flight: the app shows what they bring when it comes (e.g. a list page loaded by a task nobody
        /// awaits), so the phone is not idle while one is on its way.
        /// </summary>
        private sealed class NetworkWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            private readonly MainThread _owner;
            private readonly List<IDisposable> _subscriptions = new List<IDisposable>();
            private int _inFlight;

            public NetworkWatch(MainThread owner)
            {
                _owner = owner;
                _subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
            }

            public int InFlight => Volatile.Read(ref _inFlight);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    lock (_subscriptions)
                    {
                        _subscriptions.Add(listener.Subscribe(this));
                    }
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref _inFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref _inFlight);
                    lock (_owner._gate)
                    {
                        _owner._lastWork = _owner._clock.Elapsed;
                        Monitor.PulseAll(_owner._gate);
                    }
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void Dispose()
            {
                lock (_subscriptions)
                {
                    _subscriptions.ForEach(subscription => subscription.Dispose());
                }
            }
        }

        /// <summary>
        /// The tasks (Task.Run) and Task.Delay waits begun by work that flows from this main thread, as a handler's Task.Run that
        /// waits, then posts back: the phone waits for them, as a real phone shows what they post when it comes. The runtime
        /// reports them as task events; a cancelled delay is never reported as ended, so one counts for ten seconds at most.
        /// </summary>
        private sealed class DelayWatch : EventListener
        {
            public static readonly AsyncLocal<MainThread> Origin = new AsyncLocal<MainThread>();
            private static readonly TimeSpan Longest = TimeSpan.FromSeconds(10);
            private readonly ConcurrentDictionary<int, TimeSpan> _begun = new ConcurrentDictionary<int, TimeSpan>();
            private readonly MainThread _owner;

            public DelayWatch(MainThread owner)
            {
                _owner = owner;
            }

            public bool Pending(TimeSpan now) => _begun.Values.Any(begun => now - begun < Longest);

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Threading.Tasks.TplEventSource")
                {
                    EnableEvents(source, EventLevel.Informational, (EventKeywords)8); // AsyncCausalityOperation
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (_owner == null || e.Payload == null || e.Payload.Count < 2 || !(e.Payload[0] is int task))
                {
                    return;
                }
                if (e.EventName == "TraceOperationBegin" && e.Payload[1] is string name && (name == "Task.Delay" || name.StartsWith("Task: "))
                    && Origin.Value == _owner)
                {
                    _begun[task] = _owner._clock.Elapsed;
                }
                else if (e.EventName == "TraceOperationEnd" && _begun.TryRemove(task, out _))
                {
                    lock (_owner._gate)
                    {
                        _owner._lastWork = _owner._clock.Elapsed;
                        Monitor.PulseAll(_owner._gate);
                    }
                }
            }
        }
    }
}

// Stand-in for the Android platform's main (UI) thread and its looper: one thread runs all posted work in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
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

        public MainThread()
        {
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
        /// waits for the user) and no work has come for the settle time; gives up at the deadline.
        /// </summary>
        public void WaitIdle(TimeSpan settle, TimeSpan deadline, Func<bool> waitsForUser)
        {
            lock (_gate)
            {
                while (_clock.Elapsed < deadline)
                {
                    bool quiet = !_busy && (Volatile.Read(ref _operations) <= 0 || waitsForUser()) && _queue.All(item => item.Timer);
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
    }
}

// Stand-in for the Android main (UI) thread: one thread runs the posted work in order and is the
// SynchronizationContext there, so awaits and Device.BeginInvokeOnMainThread continue on it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FormsHost
{
    /// <summary>
    /// The main thread and its queue of work.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        long _lastWork = Environment.TickCount64;
        volatile bool _running;
        int _operations;
        Exception _error;

        public MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>
        /// True on the main thread.
        /// </summary>
        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>
        /// Milliseconds since the loop last ran work; 0 while it runs or has work waiting.
        /// </summary>
        public long QuietFor => _running || _queue.Count > 0 ? 0 : Environment.TickCount64 - Interlocked.Read(ref _lastWork);

        /// <summary>
        /// Async void methods (event handlers, commands) started on the loop and not yet finished.
        /// </summary>
        public int Operations => Volatile.Read(ref _operations);

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override void Post(SendOrPostCallback d, object state) => Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Add(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Throws the first exception that work on the loop let escape since the last call, as an
        /// unhandled exception would end the app on a phone.
        /// </summary>
        public void ThrowError()
        {
            var error = Interlocked.Exchange(ref _error, null);
            if (error != null)
                throw new InvalidOperationException("Unhandled on the main thread: " + error.Message, error);
        }

        void Add(Action work)
        {
            Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
            _queue.Add(work);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                _running = true;
                try { work(); }
                catch (Exception e) { Interlocked.CompareExchange(ref _error, e, null); }
                Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
                _running = false;
            }
        }
    }
}

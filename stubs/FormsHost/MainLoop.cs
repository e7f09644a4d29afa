// Stands in for the device and the Xamarin.Forms Android platform: the UI thread (Android's main looper),
// with its SynchronizationContext and the timers of Device.StartTimer.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FormsHost
{
    sealed class MainLoop : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Timer> timers = new List<Timer>();
        readonly Thread thread;
        bool running = true, executing, dirty;
        int shortTimers;

        /// <summary>Called on the loop when its queue runs empty after work (the platform's frame).</summary>
        public Action Frame;
        /// <summary>Where an exception that escapes the work on the loop is told (one line).</summary>
        public Action<string> Error;

        public MainLoop()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>True while work is queued or running, or a short one-shot timer has not fired yet.</summary>
        public bool Busy { get { lock (queue) return queue.Count > 0 || executing || Volatile.Read(ref shortTimers) > 0; } }

        public bool Post(Action action)
        {
            lock (queue)
            {
                if (!running) return false;
                queue.Enqueue(action);
                Monitor.Pulse(queue);
                return true;
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the loop and waits for it; exceptions come back to the caller.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (!Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }))
                throw new InvalidOperationException("the app has stopped");
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>Device.StartTimer: calls back on the loop every interval while the callback answers true.
        /// A timer of 2 s or less keeps the app busy until it first fires; a repeating one no longer does.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var counted = interval <= TimeSpan.FromSeconds(2);
            if (counted) Interlocked.Increment(ref shortTimers);
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                var again = false;
                try { again = callback(); }
                finally
                {
                    if (counted) { counted = false; Interlocked.Decrement(ref shortTimers); }
                    if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else lock (timers) { timers.Remove(timer); timer.Dispose(); }
                }
            }));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            lock (timers) { foreach (var t in timers) t.Dispose(); timers.Clear(); }
            lock (queue) { running = false; queue.Clear(); Monitor.Pulse(queue); }
            if (!IsMainThread) thread.Join(2000);
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    executing = false;
                    while (running && queue.Count == 0)
                    {
                        if (dirty && Frame != null)
                        {
                            dirty = false;
                            next = Frame;
                            goto run;
                        }
                        Monitor.Wait(queue);
                    }
                    if (!running) return;
                    next = queue.Dequeue();
                    dirty = true;
                run:
                    executing = true;
                }
                try { next(); }
                catch (Exception e) { Error?.Invoke(e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message); }
            }
        }
    }
}

// Stand-in for Android.OS.Looper (the main thread's message queue): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// The phone's main-thread queue. There is one looper, <see cref="MainLooper"/>; anyone may post to it from any
    /// thread, and the thread that owns it (the device program's main thread, or a test's thread) runs what is queued
    /// through <see cref="RunOnce"/>, <see cref="RunUntilIdle"/> or <see cref="RunUntil"/>.
    /// <see cref="PrepareMainLooper"/> makes the calling thread the owner and installs on it a
    /// <see cref="SynchronizationContext"/> that posts to this queue, so awaits of the app come back to the main thread.
    /// An exception thrown by a queued message comes out of the Run method (as a crash would on a phone); the message
    /// is gone from the queue, so calling Run again goes on with the rest.
    /// </summary>
    public sealed class Looper
    {
        sealed class Message
        {
            public long Due, Seq;
            public Action Action;
            public bool Timer;   // posted with a delay: runs when due, but is not work that keeps the app busy
        }

        static readonly Looper main = new Looper();

        readonly object gate = new object();
        readonly List<Message> queue = new List<Message>();   // ordered by Due, then Seq
        LooperSynchronizationContext context;
        long seq;
        Thread owner;

        Looper() { context = new LooperSynchronizationContext(this); }

        /// <summary>The main looper. It exists from the start; posts made before any thread owns it wait in the queue.</summary>
        public static Looper MainLooper => main;

        /// <summary>The main looper when called on its thread, else null.</summary>
        public static Looper MyLooper() => main.IsCurrentThread ? main : null;

        /// <summary>
        /// Makes the calling thread the main thread: it owns the queue from now on (taking it over from any earlier
        /// thread, e.g. the thread of an earlier test; queued messages are kept) and gets the looper's
        /// SynchronizationContext. Activity.PerformCreate calls it.
        /// </summary>
        public static void PrepareMainLooper()
        {
            lock (main.gate)
                main.owner = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(main.context);
        }

        /// <summary>True on the thread that owns this looper.</summary>
        public bool IsCurrentThread => owner == Thread.CurrentThread;

        /// <summary>Drops every queued message (timers included), e.g. between tests.</summary>
        public void Clear()
        {
            lock (gate)
                queue.Clear();
        }

        /// <summary>The process ends (Process.KillProcess): the queue is dropped, and what the app's awaits and timers would post later is lost.</summary>
        internal void Kill()
        {
            lock (gate)
            {
                queue.Clear();
                context = new LooperSynchronizationContext(this);
                owner = null;
            }
        }

        internal void Enqueue(Action action, long delayMillis, bool timer)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (gate)
            {
                var m = new Message { Due = Now + Math.Max(0, delayMillis), Seq = seq++, Action = action, Timer = timer };
                int i = queue.Count;
                while (i > 0 && queue[i - 1].Due > m.Due)
                    i--;
                queue.Insert(i, m);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs, one by one, the messages that are due at the time of the call; returns whether any ran.</summary>
        public bool RunOnce()
        {
            EnsureOwner();
            long now = Now, limit;
            lock (gate)
                limit = seq;
            bool ran = false;
            while (true)
            {
                Message m;
                lock (gate)
                    m = TakeDue(now, limit);
                if (m == null)
                    return ran;
                Run(m);
                ran = true;
            }
        }

        /// <summary>
        /// Runs due messages one by one on the calling thread until the app is idle: nothing is due and no work
        /// (a message posted without delay, e.g. an await continuation) has been posted or run for <paramref name="quiet"/>.
        /// Delayed messages (timers) run when they fall due but do not count as work. Returns true when idle,
        /// false when <paramref name="max"/> has passed first.
        /// </summary>
        public bool RunUntilIdle(TimeSpan quiet, TimeSpan max)
        {
            EnsureOwner();
            long start = Now, end = Deadline(start, max), quietMs = (long)Math.Max(0, quiet.TotalMilliseconds);
            long lastWork = start;
            while (true)
            {
                Message m;
                lock (gate)
                {
                    long now = Now;
                    if (now >= end)
                        return false;
                    m = TakeDue(now, long.MaxValue);
                    if (m == null)
                    {
                        long wake = Math.Min(end, lastWork + quietMs);
                        if (now >= lastWork + quietMs)
                            return true;
                        if (queue.Count > 0)
                            wake = Math.Min(wake, queue[0].Due);
                        Monitor.Wait(gate, (int)Math.Min(int.MaxValue, Math.Max(1, wake - now)));
                        continue;
                    }
                }
                Run(m);
                if (!m.Timer)
                    lastWork = Now;
            }
        }

        /// <summary>
        /// Runs messages as they fall due until <paramref name="condition"/> (checked on this thread before and after
        /// each message, and at least every 20 ms) is true; returns false if <paramref name="timeout"/> passes first.
        /// </summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            if (condition == null)
                throw new ArgumentNullException(nameof(condition));
            EnsureOwner();
            long end = Deadline(Now, timeout);
            while (true)
            {
                if (condition())
                    return true;
                Message m;
                lock (gate)
                {
                    long now = Now;
                    if (now >= end)
                        return false;
                    m = TakeDue(now, long.MaxValue);
                    if (m == null)
                    {
                        long wake = Math.Min(end, now + 20);
                        if (queue.Count > 0)
                            wake = Math.Min(wake, queue[0].Due);
                        Monitor.Wait(gate, (int)Math.Min(int.MaxValue, Math.Max(1, wake - now)));
                        continue;
                    }
                }
                Run(m);
            }
        }

        static long Now => Environment.TickCount64;

        // A negative or huge span (Timeout.InfiniteTimeSpan, TimeSpan.MaxValue) means no limit.
        static long Deadline(long from, TimeSpan span)
            => span < TimeSpan.Zero || span.TotalMilliseconds >= long.MaxValue / 4 ? long.MaxValue / 2 : from + (long)span.TotalMilliseconds;

        Message TakeDue(long now, long seqLimit)
        {
            for (int i = 0; i < queue.Count && queue[i].Due <= now; i++)
            {
                if (queue[i].Seq < seqLimit)
                {
                    var m = queue[i];
                    queue.RemoveAt(i);
                    return m;
                }
            }
            return null;
        }

        void Run(Message m)
        {
            if (SynchronizationContext.Current != context)
                SynchronizationContext.SetSynchronizationContext(context);
            m.Action();
        }

        void EnsureOwner()
        {
            if (owner == null)
                PrepareMainLooper();
            else if (!IsCurrentThread)
                throw new InvalidOperationException(
                    "The main looper belongs to another thread: call Looper.PrepareMainLooper() on this thread first.");
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper) { this.looper = looper; }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (looper.context == this) // else it belongs to a process that was killed
                    looper.Enqueue(() => d(state), 0, false);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    looper.Enqueue(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    }, 0, false);
                    done.Wait();
                }
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

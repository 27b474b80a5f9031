// Stand-in for Android.OS.Handler: written for this app's calls; not the maker's code.
using System;

namespace Android.OS
{
    /// <summary>Posts work to a looper's queue (in practice the main looper).</summary>
    public class Handler
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        /// <summary>Queues <paramref name="action"/> to run on the looper's thread; counts as pending work.</summary>
        public bool Post(Action action)
        {
            looper.Enqueue(action, 0, false);
            return true;
        }

        /// <summary>Queues <paramref name="action"/> to run after <paramref name="delayMillis"/> ms, as a timer (not pending work).</summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.Enqueue(action, delayMillis, true);
            return true;
        }
    }
}

// Stand-in for Android.App.PendingIntent: written for this app's calls; not the maker's code.
using System;
using Android.Content;

namespace Android.App
{
    public sealed class PendingIntent
    {
        readonly object gate = new object();
        bool canceled;

        PendingIntent(Intent intent, int requestCode, PendingIntentFlags flags)
        {
            Intent = intent;
            RequestCode = requestCode;
            Flags = flags;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent(intent, requestCode, flags);

        /// <summary>The intent it will send (for the device to show).</summary>
        public Intent Intent { get; }
        public int RequestCode { get; }
        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// Delivers the intent, on the main thread (posted to the main looper), to the running activity of its class
        /// through OnNewIntent (as a singleTop activity gets it; one in the background is brought back first), or
        /// launches that activity with it when none runs. A OneShot intent can be sent once; then CanceledException.
        /// </summary>
        public void Send()
        {
            lock (gate)
            {
                if (canceled)
                    throw new CanceledException();
                if ((Flags & PendingIntentFlags.OneShot) != 0)
                    canceled = true;
            }
            Activity.Deliver(Intent);
        }

        public class CanceledException : Exception
        {
            public CanceledException() : base("The pending intent was canceled.") { }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }
}

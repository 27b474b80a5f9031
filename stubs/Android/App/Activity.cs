// Stand-in for Android.App.Activity and its lifecycle: written for this app's calls; not the maker's code.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>Where an activity is in its lifecycle. Stopped = in the background.</summary>
    public enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    /// <summary>
    /// An activity. The app overrides the On* callbacks; the device (or a test) drives the lifecycle through the
    /// public Perform* methods, as Android's system would, on the main thread. A Perform* call out of order
    /// throws InvalidOperationException; <see cref="Launch"/>, <see cref="MoveToBackground"/> and
    /// <see cref="MoveToForeground"/> make the right sequence.
    /// </summary>
    public class Activity : Context
    {
        public Activity()
        {
            Application.Attach(this);
        }

        /// <summary>The intent that started the activity (OnNewIntent does not change it, as on Android).</summary>
        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public ActivityState State { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>Default: the activity moves to the background (pause, stop), as a root activity does on Android 12+.</summary>
        public virtual void OnBackPressed() => MoveToBackground();

        /// <summary>Marks the activity finishing and destroys it from the main looper (pausing and stopping it first).</summary>
        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            new Handler(Looper.MainLooper).Post(PerformDestroy);
        }

        // ---- entry points of the device ----

        /// <summary>Makes the calling thread the main thread (Looper.PrepareMainLooper), registers the activity as
        /// Application.CurrentActivity, gives it an Intent for its own class if it has none, then calls OnCreate.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            Require(ActivityState.Initialized);
            Looper.PrepareMainLooper();
            Application.CurrentActivity = this;
            if (Intent == null)
                Intent = new Intent(this, GetType());
            State = ActivityState.Created;
            OnCreate(savedInstanceState);
        }

        /// <summary>Created → Started: OnStart.</summary>
        public void PerformStart()
        {
            Require(ActivityState.Created);
            State = ActivityState.Started;
            OnStart();
        }

        /// <summary>Stopped → Started: OnRestart, then OnStart.</summary>
        public void PerformRestart()
        {
            Require(ActivityState.Stopped);
            OnRestart();
            State = ActivityState.Started;
            OnStart();
        }

        /// <summary>Started or Paused → Resumed: OnResume.</summary>
        public void PerformResume()
        {
            Require(ActivityState.Started, ActivityState.Paused);
            State = ActivityState.Resumed;
            OnResume();
        }

        /// <summary>Resumed → Paused: OnPause.</summary>
        public void PerformPause()
        {
            Require(ActivityState.Resumed);
            State = ActivityState.Paused;
            OnPause();
        }

        /// <summary>Started or Paused → Stopped: OnStop.</summary>
        public void PerformStop()
        {
            Require(ActivityState.Started, ActivityState.Paused);
            State = ActivityState.Stopped;
            OnStop();
        }

        /// <summary>Pauses and stops the activity if needed, then OnDestroy; no-op when already destroyed.</summary>
        public void PerformDestroy()
        {
            if (State == ActivityState.Destroyed)
                return;
            MoveToBackground();
            State = ActivityState.Destroyed;
            OnDestroy();
            if (Application.CurrentActivity == this)
                Application.CurrentActivity = null;
        }

        /// <summary>OnNewIntent(intent), for a living activity.</summary>
        public void PerformNewIntent(Intent intent)
        {
            if (State == ActivityState.Initialized || State == ActivityState.Destroyed)
                throw new InvalidOperationException("OnNewIntent needs a created, not destroyed activity; it is " + State + ".");
            OnNewIntent(intent);
        }

        /// <summary>The back key: OnBackPressed.</summary>
        public void PerformBackPressed() => OnBackPressed();

        /// <summary>Into the background: pause if resumed, then stop if started or paused; no-op otherwise.</summary>
        public void MoveToBackground()
        {
            if (State == ActivityState.Resumed)
                PerformPause();
            if (State == ActivityState.Started || State == ActivityState.Paused)
                PerformStop();
        }

        /// <summary>Back to the foreground: restart if stopped, then resume if started or paused; no-op otherwise.</summary>
        public void MoveToForeground()
        {
            if (State == ActivityState.Stopped)
                PerformRestart();
            if (State == ActivityState.Started || State == ActivityState.Paused)
                PerformResume();
        }

        /// <summary>Creates an activity of <typeparamref name="TActivity"/> with <paramref name="intent"/> (default: one naming
        /// its class), then PerformCreate(null), PerformStart, PerformResume, on the calling thread, which becomes the main thread.</summary>
        public static TActivity Launch<TActivity>(Intent intent = null) where TActivity : Activity
            => (TActivity)Launch(typeof(TActivity), intent);

        /// <summary>As <see cref="Launch{TActivity}"/>, for an activity class given as a Type.</summary>
        public static Activity Launch(Type activityType, Intent intent = null)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(activity, activityType);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }

        /// <summary>Posts to the main looper the delivery of an intent naming an activity class (see PendingIntent.Send).</summary>
        internal static void Deliver(Intent intent)
        {
            var type = intent.Component;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
                return;
            new Handler(Looper.MainLooper).Post(() =>
            {
                var current = Application.CurrentActivity;
                if (current != null && type.IsInstanceOfType(current) && !current.IsFinishing
                    && current.State != ActivityState.Initialized && current.State != ActivityState.Destroyed)
                {
                    if (current.State == ActivityState.Stopped)
                        current.PerformRestart();
                    current.PerformNewIntent(intent);
                    current.MoveToForeground();
                }
                else
                {
                    current?.MoveToBackground();
                    Launch(type, intent);
                }
            });
        }

        void Require(params ActivityState[] states)
        {
            if (Array.IndexOf(states, State) < 0)
                throw new InvalidOperationException(
                    "Activity is " + State + "; this step needs " + string.Join(" or ", states) + ".");
        }
    }
}

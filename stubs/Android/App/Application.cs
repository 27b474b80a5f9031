// Stand-in for Android.App.Application (the application context): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        static Application context;

        /// <summary>
        /// Private here, so only Attach makes one; Android's Application has public constructors.
        /// </summary>
        Application() { }

        /// <summary>The application context; null until the first activity is constructed.</summary>
        public static Context Context => context;

        /// <summary>The activity created last (by PerformCreate) and not yet destroyed, or null.</summary>
        public static Activity CurrentActivity { get; internal set; }

        /// <summary>Every intent passed to StartActivity, oldest first (e.g. the ACTION_VIEW intents of opened links). Lock it to read it from another thread.</summary>
        public static List<Intent> StartedIntents { get; } = new List<Intent>();

        /// <summary>The device's data folder: $DRAROTOR_DEVICE_DIR, else "drarotor-device" under the system temp folder (read on every call).</summary>
        public static string DeviceDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DRAROTOR_DEVICE_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "drarotor-device") : dir;
            }
        }

        internal static Assembly AppAssembly { get; private set; }

        /// <summary>Called by each Activity's constructor: the first one sets up the application context.</summary>
        internal static void Attach(Activity activity)
        {
            if (context != null)
                return;
            AppAssembly = activity.GetType().Assembly;
            context = new Application();
        }
    }
}

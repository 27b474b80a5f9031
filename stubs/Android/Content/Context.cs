// Stand-in for Android.Content.Context: written for this app's calls; not the maker's code.
using System.IO;
using Android.Content.PM;

namespace Android.Content
{
    /// <summary>What the app asks of its context: package, files folder, package manager, starting activities.</summary>
    public abstract class Context
    {
        /// <summary>The <c>package</c> of the app's AndroidManifest.xml.</summary>
        public virtual string PackageName => AppManifest.Current.PackageName;

        /// <summary>The app's private files folder: &lt;device dir&gt;/files (created on first use).</summary>
        public virtual Java.IO.File FilesDir
        {
            get
            {
                var path = Path.Combine(Android.App.Application.DeviceDirectory, "files");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public virtual PackageManager PackageManager => new PackageManager();

        /// <summary>
        /// Records the intent in <see cref="Android.App.Application.StartedIntents"/> (what the device shows as opened).
        /// An intent naming an activity class is also delivered to it on the main thread, as PendingIntent.Send does.
        /// A view intent whose scheme no app on the phone handles throws ActivityNotFoundException; one that an installed
        /// app handles (<see cref="PackageManager.InstalledSchemes"/>) opens that app, which sends the current activity to the background.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            var scheme = intent.Component == null && intent.Action == Intent.ActionView ? intent.Data?.Scheme : null;
            if (scheme != null && !PackageManager.Handles(scheme))
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
            lock (Android.App.Application.StartedIntents)
                Android.App.Application.StartedIntents.Add(intent);
            if (intent.Component != null)
                Android.App.Activity.Deliver(intent);
            else if (scheme != null && PackageManager.InstalledSchemes.Contains(scheme))
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Android.App.Application.CurrentActivity?.MoveToBackground());
        }
    }

    public class ActivityNotFoundException : System.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}

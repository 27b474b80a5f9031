// Stand-in for Xamarin.Forms.Forms.Init of Xamarin.Forms.Platform.Android and its platform services: written for this app's calls; not the maker's code.
using System;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Sets Device.PlatformServices to the Android services (main looper, timers, links, files folder).</summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new global::Xamarin.Forms.Platform.Android.AndroidPlatformServices(activity);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : global::Xamarin.Forms.Internals.IPlatformServices
    {
        readonly global::Android.OS.Handler handler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper);
        readonly global::Android.Content.Context activity;

        public AndroidPlatformServices(global::Android.Content.Context activity) { this.activity = activity; }

        global::Android.Content.Context Context => global::Android.App.Application.Context ?? activity;

        public string RuntimePlatform => "Android";

        public void BeginInvokeOnMainThread(Action action) => handler.Post(action);

        /// <summary>Runs the callback on the main thread every interval (a looper timer) while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            long ms = (long)interval.TotalMilliseconds;
            Action tick = null;
            tick = () =>
            {
                if (callback())
                    handler.PostDelayed(tick, ms);
            };
            handler.PostDelayed(tick, ms);
        }

        /// <summary>StartActivity(new Intent(Intent.ActionView, uri)): recorded in Application.StartedIntents.</summary>
        public void OpenUriAction(Uri uri)
        {
            var text = uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
            Context.StartActivity(new global::Android.Content.Intent(
                global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(text)));
        }

        public string GetStorageDirectory() => Context.FilesDir.AbsolutePath;
    }
}

/*
 * Android implementation of the device service: a persistent device id, the app version, a store
 * link and a notification-click event raised by the activity.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using drarotor.pawn.Services;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;

namespace drarotor.pawn.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        private const string DEVICE_ID_FILE = "device.id";

        public event EventHandler NotificationClicked;

        /// <summary>
        /// The first call writes a new GUID to device.id in the app's files directory. Later calls
        /// read it back, trimmed, so the id survives restarts.
        /// </summary>
        public string GetDeviceGuid()
        {
            string path = Path.Combine(Application.Context.FilesDir.AbsolutePath, DEVICE_ID_FILE);
            if (!File.Exists(path))
                File.WriteAllText(path, Guid.NewGuid().ToString());

            return File.ReadAllText(path).Trim();
        }

        public Task<string> GetPushToken()
        {
            return Task.FromResult(string.Empty);
        }

        public void OnNotificationClicked()
        {
            NotificationClicked?.Invoke(this, EventArgs.Empty);
        }

        public Version GetVersion()
        {
            var context = Application.Context;
            // The Version(string) constructor throws if VersionName is not in a form like 1.2 or
            // 1.2.3.
            return new Version(context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName);
        }

        public void OpenAppStore()
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + Application.Context.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}

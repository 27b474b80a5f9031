// Stand-in for Xamarin.Essentials (Browser, Launcher, Email, PhoneDialer, DeviceInfo, DevicePlatform, Permissions, FeatureNotSupportedException): openers go through Device.PlatformServices.OpenUriAction; written for this app's calls; not the maker's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
        public FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }

    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);
        public static Task OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        /// <summary>
        /// The launch mode is ignored and the result is always true, while Xamarin.Essentials
        /// honours SystemPreferred with an in-app browser and reports whether the page opened.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            Launcher.Open(uri);
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        /// <summary>Hands the URI to the platform (the phone opens it).</summary>
        internal static void Open(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            Device.PlatformServices?.OpenUriAction(uri);
        }

        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));
        /// <summary>
        /// Always reports true without asking the platform, whereas Xamarin.Essentials checks
        /// whether any installed app can handle the URI.
        /// </summary>
        public static Task<bool> CanOpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            return Task.FromResult(true);
        }

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));
        public static Task OpenAsync(Uri uri)
        {
            Open(uri);
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(string uri) => TryOpenAsync(new Uri(uri));
        /// <summary>
        /// Always returns true once the URI is handed on, while Xamarin.Essentials returns false
        /// when no app can open it.
        /// </summary>
        public static Task<bool> TryOpenAsync(Uri uri)
        {
            Open(uri);
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// This message has no BodyFormat or Attachments, both of which the Xamarin.Essentials
    /// EmailMessage has.
    /// </summary>
    public class EmailMessage
    {
        public EmailMessage() { }
        public EmailMessage(string subject, string body, params string[] to)
        {
            Subject = subject;
            Body = body;
            To = to?.ToList() ?? new List<string>();
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
        public List<string> Bcc { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync() => ComposeAsync(new EmailMessage());
        public static Task ComposeAsync(string subject, string body, params string[] to) => ComposeAsync(new EmailMessage(subject, body, to));

        /// <summary>Opens a mailto: URI with the recipients, subject and body.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            // No platform mail composer is shown, and no FeatureNotSupportedException is thrown
            // when the device has no mail app, unlike Xamarin.Essentials.
            message ??= new EmailMessage();
            var parts = new List<string>();
            if (message.Cc?.Count > 0) parts.Add("cc=" + Uri.EscapeDataString(string.Join(",", message.Cc)));
            if (message.Bcc?.Count > 0) parts.Add("bcc=" + Uri.EscapeDataString(string.Join(",", message.Bcc)));
            if (!string.IsNullOrEmpty(message.Subject)) parts.Add("subject=" + Uri.EscapeDataString(message.Subject));
            if (!string.IsNullOrEmpty(message.Body)) parts.Add("body=" + Uri.EscapeDataString(message.Body));
            var to = string.Join(",", message.To ?? new List<string>());
            var uri = "mailto:" + to + (parts.Count > 0 ? "?" + string.Join("&", parts) : "");
            Launcher.Open(new Uri(uri));
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>Opens a tel: URI with the number.</summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            // The blank-number check matches Xamarin.Essentials, but this stub never throws
            // FeatureNotSupportedException on a device that cannot dial.
            Launcher.Open(new Uri("tel:" + number.Trim()));
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _platform;
        DevicePlatform(string platform) => _platform = platform;

        /// <summary>
        /// Only four platforms exist here; Xamarin.Essentials also defines macOS, tvOS, watchOS and
        /// Tizen.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public static DevicePlatform Create(string platform) => new DevicePlatform(platform);

        public bool Equals(DevicePlatform other) => string.Equals(_platform, other._platform, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => _platform?.GetHashCode() ?? 0;
        public override string ToString() => _platform ?? string.Empty;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Create(Device.RuntimePlatform);
        /// <summary>
        /// Model, Name and Version are fixed values here, where Xamarin.Essentials reads them from
        /// the device.
        /// </summary>
        public static string Model => "Headless";
        public static string Name => "device";
        public static Version Version => new Version(13, 0);
    }

    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    public static partial class Permissions
    {
        static readonly ConcurrentDictionary<Type, PermissionStatus> _statuses = new ConcurrentDictionary<Type, PermissionStatus>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => new TPermission().ShouldShowRationale();

        /// <summary>Sets the status a permission type reports (for tests; a request still grants it).</summary>
        public static void SetStatus<TPermission>(PermissionStatus status) where TPermission : BasePermission => _statuses[typeof(TPermission)] = status;

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract void EnsureDeclared();
            public abstract bool ShouldShowRationale();
        }

        /// <summary>A permission as the platform keeps it: unknown until requested, then granted.</summary>
        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => Array.Empty<(string, bool)>();

            /// <summary>
            /// The status comes only from SetStatus or an earlier request, never from the platform,
            /// so a fresh permission type reads Unknown.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync()
                => Task.FromResult(_statuses.TryGetValue(GetType(), out var s) ? s : PermissionStatus.Unknown);

            /// <summary>
            /// No permission dialog is shown and the result is never Denied, unlike
            /// Xamarin.Essentials.
            /// </summary>
            public override Task<PermissionStatus> RequestAsync()
            {
                _statuses[GetType()] = PermissionStatus.Granted;
                return Task.FromResult(PermissionStatus.Granted);
            }

            /// <summary>
            /// Does nothing, while Xamarin.Essentials throws a PermissionException when a required
            /// permission is missing from the app manifest; ShouldShowRationale below is always
            /// false.
            /// </summary>
            public override void EnsureDeclared() { }
            public override bool ShouldShowRationale() => false;
        }
    }
}

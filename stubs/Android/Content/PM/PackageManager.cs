// Stand-in for Android.Content.PM (PackageManager, PackageInfo and the flags the app's attributes use): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.PM
{
    /// <summary>Answers about the app's own package only, from its AndroidManifest.xml.</summary>
    public class PackageManager
    {
        internal PackageManager() { }

        /// <summary>The address schemes of the other apps installed on the phone (the device's --apps), e.g. a bank's "bank100000000111".</summary>
        public static ISet<string> InstalledSchemes { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Whether an app on the phone opens addresses of that scheme: the browser, dialer, mail and store every phone has, or an installed one.</summary>
        internal static bool Handles(string scheme)
            => new[] { "http", "https", "tel", "mailto", "market" }.Contains(scheme, StringComparer.OrdinalIgnoreCase) || InstalledSchemes.Contains(scheme);

        /// <summary>The package, version name and version code of the manifest; NameNotFoundException for another package.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var m = AppManifest.Current;
            if (packageName != m.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = m.PackageName,
                VersionName = m.VersionName,
                LongVersionCode = m.VersionCode,
                VersionCode = (int)m.VersionCode,
            };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
        public long LongVersionCode { get; internal set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 4,
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    /// <summary>
    /// The app's AndroidManifest.xml, read from the embedded resource named "AndroidManifest.xml" (or ending in
    /// ".AndroidManifest.xml") of the assembly of the first activity created. Without one: the assembly's name,
    /// version "1.0", code 1.
    /// </summary>
    internal sealed class AppManifest
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static AppManifest current;
        static Assembly currentAssembly;

        public string PackageName, VersionName;
        public long VersionCode;

        public static AppManifest Current
        {
            get
            {
                var asm = Android.App.Application.AppAssembly ?? Assembly.GetEntryAssembly();
                if (current == null || currentAssembly != asm)
                {
                    current = Read(asm);
                    currentAssembly = asm;
                }
                return current;
            }
        }

        static AppManifest Read(Assembly asm)
        {
            var m = new AppManifest { PackageName = asm?.GetName().Name ?? "app", VersionName = "1.0", VersionCode = 1 };
            var names = asm?.GetManifestResourceNames() ?? new string[0];
            var name = names.FirstOrDefault(n => n == "AndroidManifest.xml")
                       ?? names.FirstOrDefault(n => n.EndsWith(".AndroidManifest.xml", StringComparison.Ordinal));
            if (name == null)
                return m;
            using (var stream = asm.GetManifestResourceStream(name))
            {
                var root = XDocument.Load(stream).Root;
                m.PackageName = (string)root.Attribute("package") ?? m.PackageName;
                m.VersionName = (string)root.Attribute(XName.Get("versionName", AndroidNs)) ?? m.VersionName;
                if (long.TryParse((string)root.Attribute(XName.Get("versionCode", AndroidNs)), out var code))
                    m.VersionCode = code;
            }
            return m;
        }
    }
}

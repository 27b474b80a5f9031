// Stand-in for Android.App.ActivityAttribute: written for this app's calls; not the maker's code.
using System;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>Stores what the activity declares; nothing reads it here.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }
}

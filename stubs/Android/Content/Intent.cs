// Stand-in for Android.Content.Intent, ActivityFlags and IntentUriType: written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Text;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Holds an action, data URI, categories, flags, an activity class and string extras, and
    /// writes them as one intent URI. ToString gives that URI, where Android gives a bracketed
    /// "Intent { ... }" summary.
    /// </summary>
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly List<string> categories = new List<string>();
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent() { }

        /// <summary>An explicit intent for the activity class <paramref name="type"/>.</summary>
        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        /// <summary>The activity class the intent names, or null.</summary>
        public Type Component { get; private set; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>The categories, or null when there are none (as on Android).</summary>
        public ICollection<string> Categories => categories.Count == 0 ? null : new List<string>(categories);

        /// <summary>A copy of the extras, or null when there are none (as on Android).</summary>
        public Bundle Extras => extras.Count == 0 ? null : new Bundle(extras);

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!categories.Contains(category))
                categories.Add(category);
            return this;
        }

        public bool HasCategory(string category) => categories.Contains(category);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => name != null && extras.TryGetValue(name, out var v) ? v : null;

        public bool HasExtra(string name) => name != null && extras.ContainsKey(name);

        /// <summary>The intent written as one URI: "intent:#Intent;action=..;category=..;launchFlags=0x..;component=..;S.key=value;end".</summary>
        public string ToUri(IntentUriType flags)
        {
            // The flags argument is ignored, so both values give this form with the data URI ahead
            // of #Intent. Android's scheme form instead moves the data's scheme into a scheme=
            // entry and names the component by package and class.
            var sb = new StringBuilder(Data?.ToString() ?? "intent:").Append("#Intent;");
            if (Action != null)
                sb.Append("action=").Append(Uri.EscapeDataString(Action)).Append(';');
            foreach (var c in categories)
                sb.Append("category=").Append(Uri.EscapeDataString(c)).Append(';');
            if (Flags != 0)
                sb.Append("launchFlags=0x").Append(((int)Flags).ToString("x")).Append(';');
            if (Component != null)
                sb.Append("component=").Append(Uri.EscapeDataString(Component.FullName)).Append(';');
            foreach (var e in extras)
                sb.Append("S.").Append(Uri.EscapeDataString(e.Key)).Append('=').Append(Uri.EscapeDataString(e.Value ?? "")).Append(';');
            return sb.Append("end").ToString();
        }

        public override string ToString() => ToUri(IntentUriType.Scheme);
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public enum IntentUriType
    {
        None = 0,
        Scheme = 1,
    }
}

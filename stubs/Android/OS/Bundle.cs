// Stand-in for Android.OS.Bundle: written for this app's calls; not the maker's code.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>A string map: the saved state passed to OnCreate (null here) and the extras of an intent.</summary>
    public class Bundle
    {
        readonly Dictionary<string, string> values;

        public Bundle() { values = new Dictionary<string, string>(); }

        internal Bundle(IDictionary<string, string> values) { this.values = new Dictionary<string, string>(values); }

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => key != null && values.TryGetValue(key, out var v) ? v : null;

        public bool ContainsKey(string key) => key != null && values.ContainsKey(key);

        public ICollection<string> KeySet() => new List<string>(values.Keys);
    }
}

// Stand-in for Android.Net.Uri: written for this app's calls; not the maker's code.
using System;

namespace Android.Net
{
    public sealed class Uri
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        /// <summary>The part before the first ':' ("https", "tel", a bank app's "bank100000000111"), or null.</summary>
        public string Scheme => text.IndexOf(':') > 0 ? text.Substring(0, text.IndexOf(':')) : null;

        public override string ToString() => text;
    }
}

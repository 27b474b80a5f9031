// Stand-in for Android.Net.Uri: written for this app's calls; not the maker's code.
using System;

namespace Android.Net
{
    public sealed class Uri
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public override string ToString() => text;
    }
}

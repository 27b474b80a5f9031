// Stand-in for Xamarin.Forms (ResourceDictionary, IResourcesProvider, resource lookup up the tree): written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public interface IResourcesProvider
    {
        bool IsResourcesCreated { get; }
        ResourceDictionary Resources { get; set; }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, this stub has no MergedDictionaries or Source property. Merged
    /// dictionaries come only through Add(ResourceDictionary), and nothing can read them back.
    /// </summary>
    public class ResourceDictionary : IDictionary<string, object>
    {
        internal const string StyleClassPrefix = "Xamarin.Forms.StyleClass.";

        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();

        public ResourceDictionary()
        {
            _merged.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (ResourceDictionary d in e.OldItems) d.ValuesChanged -= OnMergedChanged;
                if (e.NewItems != null) foreach (ResourceDictionary d in e.NewItems) d.ValuesChanged += OnMergedChanged;
                RaiseChanged();
            };
        }

        /// <summary>Raised when a value is added, replaced or removed here or in a merged dictionary.</summary>
        internal event EventHandler ValuesChanged;

        void OnMergedChanged(object sender, EventArgs e) => RaiseChanged();
        void RaiseChanged() => ValuesChanged?.Invoke(this, EventArgs.Empty);

        public void Add(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (_inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            _inner.Add(key, value);
            RaiseChanged();
        }

        public void Add(Style style)
        {
            if (style == null) throw new ArgumentNullException(nameof(style));
            if (string.IsNullOrEmpty(style.Class))
            {
                // An implicit style: the last one added for a type wins.
                _inner[style.TargetType.FullName] = style;
            }
            else
            {
                var key = StyleClassPrefix + style.Class;
                if (!(_inner.TryGetValue(key, out var list) && list is List<Style> styles))
                    _inner[key] = styles = new List<Style>();
                styles.Add(style);
            }
            RaiseChanged();
        }

        public void Add(ResourceDictionary mergedResourceDictionary) => _merged.Add(mergedResourceDictionary);

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set
            {
                _inner[key] = value;
                RaiseChanged();
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            if (key != null && _inner.TryGetValue(key, out value)) return true;
            foreach (var d in _merged.Reverse())
                if (d.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        /// <summary>Class styles kept here or in merged dictionaries for a class name.</summary>
        internal IEnumerable<Style> GetClassStyles(string styleClass)
        {
            foreach (var d in _merged)
                foreach (var s in d.GetClassStyles(styleClass))
                    yield return s;
            if (_inner.TryGetValue(StyleClassPrefix + styleClass, out var v) && v is List<Style> list)
                foreach (var s in list.ToArray())
                    yield return s;
        }

        public bool ContainsKey(string key) => TryGetValue(key, out _);

        public bool Remove(string key)
        {
            var r = _inner.Remove(key);
            if (r) RaiseChanged();
            return r;
        }

        public void Clear()
        {
            _inner.Clear();
            RaiseChanged();
        }

        public ICollection<string> Keys => _inner.Keys;
        public ICollection<object> Values => _inner.Values;
        public int Count => _inner.Count;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Resource lookup: up the element tree, then the application's resources.</summary>
    static class ResourceLookup
    {
        internal static IEnumerable<ResourceDictionary> Chain(Element start)
        {
            bool sawApp = false;
            for (var e = start; e != null; e = e.Parent)
            {
                if (e is IResourcesProvider p && p.IsResourcesCreated)
                    yield return p.Resources;
                if (e is Application) sawApp = true;
            }
            var app = Application.Current;
            if (!sawApp && app != null && ((IResourcesProvider)app).IsResourcesCreated)
                yield return app.Resources;
        }

        internal static bool TryFind(Element start, string key, out object value)
        {
            foreach (var rd in Chain(start))
                if (rd.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }
    }
}

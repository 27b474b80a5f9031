// Stand-in for Xamarin.Forms (BindingBase, Binding, RelativeBindingSource, IValueConverter and the binding engine): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public static readonly object DoNothing = new object();

        internal BindingBase() { }

        /// <summary>
        /// This setter has no checks. Xamarin.Forms throws ArgumentException for a value outside
        /// BindingMode and throws InvalidOperationException once the binding is in use.
        /// </summary>
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding() { }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            // A null or blank path is accepted here and binds to the source itself. The
            // Xamarin.Forms constructor throws for a null or whitespace path.
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        /// <summary>
        /// This property is stored but never read in this stub. Xamarin.Forms listens for the named
        /// event to update the source.
        /// </summary>
        public string UpdateSourceEventName { get; set; }
    }

    public enum RelativeBindingSourceMode
    {
        TemplatedParent,
        Self,
        FindAncestor,
        FindAncestorBindingContext,
    }

    public sealed class RelativeBindingSource
    {
        public RelativeBindingSource(RelativeBindingSourceMode mode, Type ancestorType = null, int ancestorLevel = 1)
        {
            // Nothing here checks that the FindAncestor modes get an AncestorType, where
            // Xamarin.Forms throws InvalidOperationException. With a null type, ResolveSourceRoot
            // counts every ancestor as a match.
            Mode = mode;
            AncestorType = ancestorType;
            AncestorLevel = ancestorLevel;
        }

        public RelativeBindingSourceMode Mode { get; }
        public Type AncestorType { get; }
        public int AncestorLevel { get; }

        public static RelativeBindingSource Self { get; } = new RelativeBindingSource(RelativeBindingSourceMode.Self);
        public static RelativeBindingSource TemplatedParent { get; } = new RelativeBindingSource(RelativeBindingSourceMode.TemplatedParent);
    }

    /// <summary>One binding applied to one property of one object.</summary>
    sealed class BindingExpression
    {
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> _subscriptions =
            new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        readonly string[] _parts;
        object _leafOwner;
        PropertyInfo _leafProperty;
        bool _applying;
        bool _detached;
        bool _oneTimeDone;

        public BindingExpression(BindingBase binding, BindableObject target, BindableProperty property)
        {
            Binding = binding;
            Target = target;
            Property = property;
            Mode = binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;
            var path = (binding as Binding)?.Path;
            _parts = ParsePath(path);
        }

        public BindingBase Binding { get; }
        public BindableObject Target { get; }
        public BindableProperty Property { get; }
        public BindingMode Mode { get; }
        /// <summary>Element used to resolve RelativeSource (defaults to the target).</summary>
        public Element RelativeElement { get; set; }

        object Source => (Binding as Binding)?.Source;
        public bool UsesBindingContext => Source == null;
        public bool DependsOnTree => Source is RelativeBindingSource;

        /// <summary>
        /// Indexer syntax such as Items[0] is not parsed here, so that part finds no property and
        /// the binding falls back. Xamarin.Forms supports indexer paths.
        /// </summary>
        static string[] ParsePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return Array.Empty<string>();
            path = path.Trim();
            if (path == ".") return Array.Empty<string>();
            var list = new List<string>();
            foreach (var raw in path.Split('.'))
            {
                var p = raw.Trim();
                if (p.Length == 0) continue;
                list.Add(p);
            }
            return list.ToArray();
        }

        public void Detach()
        {
            _detached = true;
            Unsubscribe();
        }

        void Unsubscribe()
        {
            foreach (var s in _subscriptions) s.Key.PropertyChanged -= s.Value;
            _subscriptions.Clear();
        }

        object ResolveSourceRoot(out bool resolved)
        {
            resolved = true;
            var src = Source;
            if (src is RelativeBindingSource rel)
            {
                var element = RelativeElement ?? Target as Element;
                switch (rel.Mode)
                {
                    case RelativeBindingSourceMode.Self:
                        return element ?? (object)Target;
                    case RelativeBindingSourceMode.FindAncestor:
                    case RelativeBindingSourceMode.FindAncestorBindingContext:
                        {
                            int level = Math.Max(1, rel.AncestorLevel);
                            for (var e = element?.Parent; e != null; e = e.Parent)
                            {
                                if (rel.AncestorType == null || rel.AncestorType.IsInstanceOfType(e))
                                {
                                    if (--level == 0)
                                        return rel.Mode == RelativeBindingSourceMode.FindAncestor ? e : e.BindingContext;
                                }
                            }
                            resolved = false;
                            return null;
                        }
                    // This stub never resolves TemplatedParent, so such bindings get FallbackValue
                    // or the property default. Xamarin.Forms binds them to the control whose
                    // ControlTemplate holds the element.
                    default:
                        resolved = false;
                        return null;
                }
            }
            if (src != null) return src;
            if (Property == BindableObject.BindingContextProperty)
                return Target.InheritedBindingContext;
            return Target.BindingContext;
        }

        public void Apply()
        {
            if (_detached) return;
            if (Mode == BindingMode.OneTime && _oneTimeDone && !UsesBindingContext) return;
            Unsubscribe();
            _leafOwner = null;
            _leafProperty = null;

            var current = ResolveSourceRoot(out bool resolved);
            bool subscribe = Mode == BindingMode.OneWay || Mode == BindingMode.TwoWay;
            if (resolved && current == null && _parts.Length > 0) resolved = false;

            for (int i = 0; resolved && i < _parts.Length; i++)
            {
                var part = _parts[i];
                if (subscribe && current is INotifyPropertyChanged npc)
                {
                    PropertyChangedEventHandler h = (s, e) => OnSourcePropertyChanged(part, e);
                    npc.PropertyChanged += h;
                    _subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(npc, h));
                }
                var pi = FindProperty(current.GetType(), part);
                if (pi == null)
                {
                    resolved = false;
                    break;
                }
                if (i == _parts.Length - 1)
                {
                    _leafOwner = current;
                    _leafProperty = pi;
                }
                try { current = pi.GetValue(current); }
                catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
                if (current == null && i < _parts.Length - 1)
                    resolved = false;
            }

            if (Mode == BindingMode.OneWayToSource)
            {
                if (resolved) OnTargetChanged();
                return;
            }

            _oneTimeDone = true;
            object value;
            if (!resolved)
                value = Binding.FallbackValue ?? Property.DefaultValue;
            else
                value = ConvertToTarget(current);
            if (value == BindableProperty.UnsetValue || value == BindingBase.DoNothing) return;
            SetTarget(value);
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
            }
            foreach (var itf in type.GetInterfaces())
            {
                var pi = itf.GetProperty(name);
                if (pi != null) return pi;
            }
            return null;
        }

        object ConvertToTarget(object value)
        {
            var b = Binding as Binding;
            if (b?.Converter != null)
                value = b.Converter.Convert(value, Property.ReturnType, b.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == BindableProperty.UnsetValue || value == BindingBase.DoNothing) return value;
            if (value == null && Binding.TargetNullValue != null) value = Binding.TargetNullValue;
            if (Binding.StringFormat != null && (Property.ReturnType == typeof(string) || Property.ReturnType == typeof(object)))
                value = string.Format(CultureInfo.CurrentUICulture, Binding.StringFormat, value);
            if (value == null) return Property.DefaultValue;
            if (Property.ReturnType.IsInstanceOfType(value)) return value;
            return TypeConversion.TryConvertValue(value, Property.ReturnType, out var converted) ? converted : BindableProperty.UnsetValue;
        }

        void SetTarget(object value)
        {
            _applying = true;
            try { Target.SetLocal(Property, value, fromBinding: true); }
            finally { _applying = false; }
        }

        void OnSourcePropertyChanged(string part, PropertyChangedEventArgs e)
        {
            if (_detached) return;
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != part && !e.PropertyName.EndsWith("[]", StringComparison.Ordinal))
                return;
            // Apply runs on whichever thread raised PropertyChanged. Xamarin.Forms moves such
            // updates to the main thread.
            Apply();
        }

        /// <summary>The target's value changed by hand: write it back for TwoWay and OneWayToSource.</summary>
        public void OnTargetChanged()
        {
            if (_applying || _detached) return;
            if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) return;
            if (_leafProperty == null)
            {
                // Re-resolve the path without subscribing, to find the property to write.
                var cur = ResolveSourceRoot(out bool ok);
                if (!ok || cur == null || _parts.Length == 0) return;
                for (int i = 0; i < _parts.Length - 1 && cur != null; i++)
                    cur = FindProperty(cur.GetType(), _parts[i])?.GetValue(cur);
                if (cur == null) return;
                _leafOwner = cur;
                _leafProperty = FindProperty(cur.GetType(), _parts[_parts.Length - 1]);
                if (_leafProperty == null) return;
            }
            if (!_leafProperty.CanWrite || _leafProperty.SetMethod == null || !_leafProperty.SetMethod.IsPublic) return;
            object value = Target.GetValue(Property);
            var b = Binding as Binding;
            if (b?.Converter != null)
                value = b.Converter.ConvertBack(value, _leafProperty.PropertyType, b.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == BindableProperty.UnsetValue || value == BindingBase.DoNothing) return;
            if (value != null && !_leafProperty.PropertyType.IsInstanceOfType(value))
            {
                if (!TypeConversion.TryConvertValue(value, _leafProperty.PropertyType, out var converted)) return;
                value = converted;
            }
            if (value == null && _leafProperty.PropertyType.IsValueType && Nullable.GetUnderlyingType(_leafProperty.PropertyType) == null)
                return;
            var current = _leafProperty.GetValue(_leafOwner);
            if (Equals(current, value)) return;
            try { _leafProperty.SetValue(_leafOwner, value); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
        }
    }
}

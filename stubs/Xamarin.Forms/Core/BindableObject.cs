// Stand-in for Xamarin.Forms (BindableObject, its value layers, BindingContext inheritance, IDispatcher): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public interface IDispatcher
    {
        void BeginInvokeOnMainThread(Action action);
        bool IsInvokeRequired { get; }
    }

    sealed class DeviceDispatcher : IDispatcher
    {
        public static readonly DeviceDispatcher Instance = new DeviceDispatcher();
        public void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
        public bool IsInvokeRequired => Device.IsInvokeRequired;
    }

    /// <summary>
    /// The value of one property on one object. Layers, lowest first: default, inherited (BindingContext only),
    /// style, local (code, XAML, bindings), overrides (triggers and visual states; the last one applied wins).
    /// </summary>
    sealed class PropertySlot
    {
        public readonly BindableProperty Property;
        public object Default;
        public bool HasInherited; public object Inherited;
        public bool HasStyle; public object StyleValue;
        public bool HasLocal; public object Local;
        public List<KeyValuePair<object, object>> Overrides;
        public BindingExpression Binding;
        public object Effective;

        public PropertySlot(BindableProperty property, object defaultValue)
        {
            Property = property;
            Default = defaultValue;
            Effective = defaultValue;
        }

        public object Compute()
        {
            if (Overrides != null && Overrides.Count > 0) return Overrides[Overrides.Count - 1].Value;
            if (HasLocal) return Local;
            if (HasStyle) return StyleValue;
            if (HasInherited) return Inherited;
            return Default;
        }
    }

    enum ValueLayer { Inherited, Style, Local, Binding }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null);

        readonly Dictionary<BindableProperty, PropertySlot> _slots = new Dictionary<BindableProperty, PropertySlot>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public IDispatcher Dispatcher => DeviceDispatcher.Instance;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        PropertySlot GetSlot(BindableProperty property, bool create)
        {
            if (_slots.TryGetValue(property, out var slot)) return slot;
            if (!create) return null;
            var def = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
            slot = new PropertySlot(property, def);
            _slots[property] = slot;
            return slot;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (_slots.TryGetValue(property, out var slot)) return slot.Effective;
            if (property.DefaultValueCreator != null) return GetSlot(property, true).Effective;
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            return slot != null && (slot.HasLocal || slot.HasStyle || (slot.Overrides?.Count ?? 0) > 0);
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetLocal(property, value, fromBinding: false);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null) throw new ArgumentNullException(nameof(propertyKey));
            SetLocal(propertyKey.BindableProperty, value, fromBinding: false);
        }

        public void ClearValue(BindableProperty property)
        {
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            var slot = GetSlot(property, false);
            if (slot == null) return;
            slot.HasLocal = false;
            slot.Local = null;
            Recompute(slot);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValue(propertyKey.BindableProperty);

        internal object Prepare(BindableProperty property, object value, bool throwOnMismatch)
        {
            if (value == null)
            {
                // In this stub, a null for a non-nullable value type becomes the property's
                // DefaultValue. Xamarin.Forms instead rejects that null, logs a warning and leaves
                // the property unchanged.
                if (property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null)
                    value = property.DefaultValue;
            }
            else if (!property.ReturnType.IsInstanceOfType(value))
            {
                if (TypeConversion.TryConvertValue(value, property.ReturnType, out var converted))
                    value = converted;
                else if (throwOnMismatch)
                    throw new ArgumentException($"Value of type {value.GetType().FullName} can not be assigned to {property} ({property.ReturnType.FullName})");
                else
                    return BindableProperty.UnsetValue;
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                if (throwOnMismatch) throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
                return BindableProperty.UnsetValue;
            }
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);
            return value;
        }

        internal void SetLocal(BindableProperty property, object value, bool fromBinding)
        {
            value = Prepare(property, value, throwOnMismatch: !fromBinding);
            if (value == BindableProperty.UnsetValue) return;
            var slot = GetSlot(property, true);
            var binding = slot.Binding;
            if (!fromBinding && binding != null && (binding.Mode == BindingMode.OneWay || binding.Mode == BindingMode.OneTime))
            {
                // A value set by hand replaces a one-way binding.
                binding.Detach();
                slot.Binding = null;
                binding = null;
            }
            slot.HasLocal = true;
            slot.Local = value;
            Recompute(slot);
            if (!fromBinding && binding != null)
                binding.OnTargetChanged();
        }

        internal void SetStyleValue(BindableProperty property, object value)
        {
            value = Prepare(property, value, throwOnMismatch: true);
            var slot = GetSlot(property, true);
            slot.HasStyle = true;
            slot.StyleValue = value;
            Recompute(slot);
        }

        internal void ClearStyleValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot == null || !slot.HasStyle) return;
            slot.HasStyle = false;
            slot.StyleValue = null;
            Recompute(slot);
        }

        internal void SetOverride(BindableProperty property, object owner, object value)
        {
            value = Prepare(property, value, throwOnMismatch: true);
            var slot = GetSlot(property, true);
            slot.Overrides ??= new List<KeyValuePair<object, object>>();
            slot.Overrides.RemoveAll(p => ReferenceEquals(p.Key, owner));
            slot.Overrides.Add(new KeyValuePair<object, object>(owner, value));
            Recompute(slot);
        }

        internal void ClearOverride(BindableProperty property, object owner)
        {
            var slot = GetSlot(property, false);
            if (slot?.Overrides == null) return;
            if (slot.Overrides.RemoveAll(p => ReferenceEquals(p.Key, owner)) > 0)
                Recompute(slot);
        }

        internal void SetInheritedBindingContext(object context)
        {
            var slot = GetSlot(BindingContextProperty, true);
            slot.HasInherited = true;
            slot.Inherited = context;
            Recompute(slot);
            if (slot.Binding != null) slot.Binding.Apply();
        }

        internal object InheritedBindingContext => GetSlot(BindingContextProperty, false)?.Inherited;

        void Recompute(PropertySlot slot)
        {
            var old = slot.Effective;
            var now = slot.Compute();
            if (Equals(old, now) && (old == null || old.GetType() == now?.GetType()))
            {
                slot.Effective = now;
                return;
            }
            var property = slot.Property;
            OnPropertyChanging(property.PropertyName);
            property.PropertyChanging?.Invoke(this, old, now);
            slot.Effective = now;
            if (property == BindingContextProperty)
                BindingContextChangedCore();
            property.PropertyChanged?.Invoke(this, old, now);
            OnPropertyChanged(property.PropertyName);
        }

        void BindingContextChangedCore()
        {
            // Bindings of this object follow the new context, then the context flows down, then listeners hear of it.
            foreach (var slot in new List<PropertySlot>(_slots.Values))
            {
                var b = slot.Binding;
                if (b != null && slot.Property != BindingContextProperty && b.UsesBindingContext)
                    b.Apply();
            }
            var context = BindingContext;
            foreach (var child in GetBindingChildren())
                child?.SetInheritedBindingContext(context);
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Objects that take this object's BindingContext when they have none of their own.</summary>
        internal virtual IEnumerable<BindableObject> GetBindingChildren() => Array.Empty<BindableObject>();

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var slot = GetSlot(targetProperty, true);
            slot.Binding?.Detach();
            var expr = new BindingExpression(binding, this, targetProperty);
            slot.Binding = expr;
            expr.Apply();
        }

        internal void SetBinding(BindableProperty targetProperty, BindingBase binding, Element relativeTo)
        {
            var slot = GetSlot(targetProperty, true);
            slot.Binding?.Detach();
            var expr = new BindingExpression(binding, this, targetProperty) { RelativeElement = relativeTo };
            slot.Binding = expr;
            expr.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            slot.Binding.Detach();
            slot.Binding = null;
        }

        /// <summary>Re-resolves bindings whose source is found through the element tree (RelativeSource ancestors).</summary>
        internal void ReapplyTreeBindings()
        {
            foreach (var slot in new List<PropertySlot>(_slots.Values))
                if (slot.Binding != null && slot.Binding.DependsOnTree)
                    slot.Binding.Apply();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
            => bindable?.SetInheritedBindingContext(value);
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }
    }
}

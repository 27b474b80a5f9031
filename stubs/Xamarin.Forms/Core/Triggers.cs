// Stand-in for Xamarin.Forms (TriggerBase, DataTrigger, TriggerAction, Behavior, IAttachedObject): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class TriggerBase : BindableObject, IAttachedObject
    {
        internal TriggerBase(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        /// <summary>
        /// In Xamarin.Forms these lists become read-only once the trigger is sealed, and adding to
        /// them then throws; here they are plain lists that still accept changes after IsSealed
        /// turns true.
        /// </summary>
        public IList<TriggerAction> EnterActions { get; } = new List<TriggerAction>();
        public IList<TriggerAction> ExitActions { get; } = new List<TriggerAction>();
        public bool IsSealed { get; private set; }

        void IAttachedObject.AttachTo(BindableObject bindable)
        {
            IsSealed = true;
            if (bindable is VisualElement ve) OnAttached(ve);
        }

        void IAttachedObject.DetachFrom(BindableObject bindable)
        {
            if (bindable is VisualElement ve) OnDetached(ve);
        }

        internal abstract void OnAttached(VisualElement element);
        internal abstract void OnDetached(VisualElement element);
    }

    [ContentProperty(nameof(Setters))]
    public sealed class DataTrigger : TriggerBase
    {
        readonly Dictionary<VisualElement, Watcher> _watchers = new Dictionary<VisualElement, Watcher>();

        public DataTrigger(Type targetType) : base(targetType) { }

        public BindingBase Binding { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public object Value { get; set; }

        internal override void OnAttached(VisualElement element)
        {
            if (_watchers.ContainsKey(element) || Binding == null) return;
            var w = new Watcher(this, element);
            _watchers[element] = w;
            element.AddHelper(w);
            w.SetBinding(Watcher.ValueProperty, Binding, element);
            w.Evaluate();
        }

        internal override void OnDetached(VisualElement element)
        {
            if (!_watchers.TryGetValue(element, out var w)) return;
            _watchers.Remove(element);
            w.RemoveBinding(Watcher.ValueProperty);
            w.Deactivate();
            element.RemoveHelper(w);
        }

        internal static bool Matches(object bound, object expected)
        {
            if (bound == null) return expected == null;
            if (expected == null) return false;
            if (Equals(bound, expected)) return true;
            if (expected is string s && !(bound is string))
            {
                try
                {
                    var converted = TypeConversion.ConvertFromString(s, bound.GetType());
                    return Equals(bound, converted);
                }
                catch (Exception) { return false; }
            }
            if (bound is string bs) return bs == expected.ToString();
            return TypeConversion.TryConvertValue(expected, bound.GetType(), out var c) && Equals(bound, c);
        }

        sealed class Watcher : BindableObject
        {
            internal static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(Watcher), null,
                propertyChanged: (b, o, n) => ((Watcher)b).Evaluate());

            readonly DataTrigger _trigger;
            readonly VisualElement _element;
            bool _active;

            public Watcher(DataTrigger trigger, VisualElement element)
            {
                _trigger = trigger;
                _element = element;
            }

            public void Evaluate()
            {
                bool match = Matches(GetValue(ValueProperty), _trigger.Value);
                if (match == _active) return;
                _active = match;
                if (match)
                {
                    foreach (var s in _trigger.Setters)
                        if (s.Property != null) _element.SetOverride(s.Property, this, s.Value);
                    foreach (var a in _trigger.EnterActions) a.DoInvoke(_element);
                }
                else
                {
                    foreach (var s in _trigger.Setters)
                        if (s.Property != null) _element.ClearOverride(s.Property, this);
                    foreach (var a in _trigger.ExitActions) a.DoInvoke(_element);
                }
            }

            public void Deactivate()
            {
                if (!_active) return;
                _active = false;
                foreach (var s in _trigger.Setters)
                    if (s.Property != null) _element.ClearOverride(s.Property, this);
            }
        }
    }

    public abstract class TriggerAction
    {
        internal TriggerAction(Type associatedType) => AssociatedType = associatedType;
        protected Type AssociatedType { get; }
        protected abstract void Invoke(object sender);
        internal void DoInvoke(object sender) => Invoke(sender);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : BindableObject
    {
        protected TriggerAction() : base(typeof(T)) { }
        protected override void Invoke(object sender) => Invoke((T)sender);
        protected abstract void Invoke(T sender);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        internal Behavior(Type associatedType) => AssociatedType = associatedType;

        protected Type AssociatedType { get; }

        void IAttachedObject.AttachTo(BindableObject bindable)
        {
            if (bindable == null) throw new ArgumentNullException(nameof(bindable));
            if (!AssociatedType.IsInstanceOfType(bindable))
                throw new InvalidOperationException($"bindable not an instance of AssociatedType ({AssociatedType.Name})");
            OnAttachedTo(bindable);
        }

        void IAttachedObject.DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);

        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable) { }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable) { }
    }
}

// Stand-in for Xamarin.Forms (Element, the logical tree, name scopes: INameScope, NameScope, NameScopeExtensions): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) => Element = element;
        public Element Element { get; }
    }

    public abstract class Element : BindableObject
    {
        public static readonly BindableProperty ClassIdProperty =
            BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);
        public static readonly BindableProperty AutomationIdProperty =
            BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element), null);

        readonly List<Element> _logicalChildren = new List<Element>();
        readonly List<BindableObject> _helpers = new List<BindableObject>();
        ReadOnlyCollection<Element> _logicalView;
        Element _parent;
        Dictionary<BindableProperty, string> _dynamicResources;

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;
        public event EventHandler ParentSet;

        /// <summary>
        /// A plain auto-property in this stub, so setting it raises no PropertyChanging or
        /// PropertyChanged; in Xamarin.Forms, StyleId raises both when its value changes.
        /// </summary>
        public string StyleId { get; set; }

        public string ClassId
        {
            get => (string)GetValue(ClassIdProperty);
            set => SetValue(ClassIdProperty, value);
        }

        public string AutomationId
        {
            get => (string)GetValue(AutomationIdProperty);
            set => SetValue(AutomationIdProperty, value);
        }

        /// <summary>
        /// The children a screen reader would walk: Content of content views and pages, Children of layouts,
        /// the realized item views of item views and bindable layouts, the pins of a map, the current page of a NavigationPage.
        /// </summary>
        public IReadOnlyList<Element> LogicalChildren => _logicalView ??= new ReadOnlyCollection<Element>(_logicalChildren);

        public Element Parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(_parent, value)) return;
                OnPropertyChanging(nameof(Parent));
                _parent = value;
                SetInheritedBindingContext(value?.BindingContext);
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
                PropagateAncestryChanged();
            }
        }

        protected virtual void OnParentSet() => ParentSet?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Here these two methods only raise ChildAdded or ChildRemoved. Parent is set or cleared
        /// by InsertLogicalChild and RemoveLogicalChild, so an override that skips base still gets
        /// it. In Xamarin.Forms, OnChildAdded itself sets the child's Parent and raises
        /// DescendantAdded, and OnChildRemoved clears Parent and raises DescendantRemoved. This
        /// stub has no descendant events.
        /// </summary>
        protected virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));
        protected virtual void OnChildRemoved(Element child) => ChildRemoved?.Invoke(this, new ElementEventArgs(child));

        internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null) return;
            if (index < 0 || index > _logicalChildren.Count) index = _logicalChildren.Count;
            _logicalChildren.Insert(index, child);
            child.Parent = this;
            OnChildAdded(child);
        }

        ResourceDictionary _resources;

        // The resources of VisualElement and Application (both IResourcesProvider): created on first use; a change restyles.
        internal bool IsResourcesCreated => _resources != null;

        internal ResourceDictionary GetResources()
        {
            if (_resources == null)
            {
                _resources = new ResourceDictionary();
                _resources.ValuesChanged += OnResourcesValuesChanged;
            }
            return _resources;
        }

        internal void SetResources(ResourceDictionary value)
        {
            if (ReferenceEquals(_resources, value)) return;
            if (_resources != null) _resources.ValuesChanged -= OnResourcesValuesChanged;
            _resources = value;
            if (_resources != null) _resources.ValuesChanged += OnResourcesValuesChanged;
            OnResourcesChanged();
        }

        void OnResourcesValuesChanged(object sender, EventArgs e) => OnResourcesChanged();

        internal virtual void OnResourcesChanged() { }

        internal void AddLogicalChild(Element child) => InsertLogicalChild(_logicalChildren.Count, child);

        /// <summary>A Content property's change: the old view leaves the logical children, the new one joins them.</summary>
        internal static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var element = (Element)bindable;
            element.RemoveLogicalChild(oldValue as Element);
            if (newValue is Element content) element.AddLogicalChild(content);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null) return;
            if (!_logicalChildren.Remove(child)) return;
            if (ReferenceEquals(child.Parent, this)) child.Parent = null;
            OnChildRemoved(child);
        }

        internal void MoveLogicalChild(int from, int to)
        {
            var c = _logicalChildren[from];
            _logicalChildren.RemoveAt(from);
            _logicalChildren.Insert(to, c);
        }

        /// <summary>Adds an object that is not a logical child but follows this element's BindingContext (gesture recognizers, behaviors, triggers, formatted text).</summary>
        internal void AddHelper(BindableObject helper)
        {
            if (helper == null || _helpers.Contains(helper)) return;
            _helpers.Add(helper);
            if (helper is Element e && e.Parent == null)
                e.Parent = this;
            else
                helper.SetInheritedBindingContext(BindingContext);
        }

        internal void RemoveHelper(BindableObject helper)
        {
            if (helper == null || !_helpers.Remove(helper)) return;
            if (helper is Element e && ReferenceEquals(e.Parent, this)) e.Parent = null;
        }

        internal override IEnumerable<BindableObject> GetBindingChildren()
        {
            foreach (var c in _logicalChildren.ToArray()) yield return c;
            foreach (var h in _helpers.ToArray()) yield return h;
        }

        /// <summary>Called on this element and all below it when its chain of parents changed.</summary>
        internal void PropagateAncestryChanged()
        {
            OnAncestryChanged();
            foreach (var c in _logicalChildren.ToArray())
                if (ReferenceEquals(c.Parent, this)) c.PropagateAncestryChanged();
            foreach (var h in _helpers.ToArray())
            {
                if (h is Element e) { if (ReferenceEquals(e.Parent, this)) e.PropagateAncestryChanged(); }
                else h.ReapplyTreeBindings();
            }
        }

        internal virtual void OnAncestryChanged()
        {
            ReapplyTreeBindings();
            if (_dynamicResources != null)
                foreach (var kv in _dynamicResources)
                    if (ResourceLookup.TryFind(this, kv.Value, out var v))
                        SetValue(kv.Key, v);
        }

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            // With no name scope on this element or any ancestor, this stub returns null.
            // Xamarin.Forms throws InvalidOperationException when the element is not in a name
            // scope.
            return null;
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            _dynamicResources ??= new Dictionary<BindableProperty, string>();
            _dynamicResources[property] = key;
            if (ResourceLookup.TryFind(this, key, out var v))
                SetValue(property, v);
        }

        protected override void OnPropertyChanged(string propertyName = null) => base.OnPropertyChanged(propertyName);
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            var o = element.FindByName(name);
            return o is T t ? t : default;
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty =
            BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        /// <summary>Scope searched when a name is not found here (a template's content looks into the page that holds the template).</summary>
        internal INameScope Outer { get; set; }

        public object FindByName(string name)
        {
            if (name != null && _names.TryGetValue(name, out var o)) return o;
            return null;
        }

        internal object FindByNameInChain(string name)
        {
            for (INameScope s = this; s != null; s = (s as NameScope)?.Outer)
            {
                var o = s.FindByName(name);
                if (o != null) return o;
            }
            return null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            if (_names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope", nameof(name));
            _names[name] = scopedElement;
        }

        public void UnregisterName(string name) => _names.Remove(name);

        internal IEnumerable<KeyValuePair<string, object>> Names => _names;

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }
}

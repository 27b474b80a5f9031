// Stand-in for Xamarin.Forms (ElementTemplate, DataTemplate, DataTemplateSelector, Cell, ViewCell, BindableLayout) and the item realization shared by item views: written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        internal ElementTemplate() { }

        internal ElementTemplate(Func<object> loadTemplate) => LoadTemplate = loadTemplate;

        internal ElementTemplate(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            LoadTemplate = () => Activator.CreateInstance(type);
        }

        internal Func<object> LoadTemplate { get; set; }

        /// <summary>
        /// Here this returns null when no loader is set. Xamarin.Forms throws
        /// InvalidOperationException in that case.
        /// </summary>
        public virtual object CreateContent() => LoadTemplate?.Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate))) { }

        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
        public void SetValue(BindableProperty property, object value) => Values[property] = value;

        public override object CreateContent()
        {
            var content = base.CreateContent();
            if (content is BindableObject bo)
            {
                foreach (var kv in Values) bo.SetValue(kv.Key, kv.Value);
                foreach (var kv in Bindings) bo.SetBinding(kv.Key, kv.Value);
            }
            return content;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            if (t is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return t;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);

        public override object CreateContent() => throw new InvalidOperationException("A DataTemplateSelector can not create content: call SelectTemplate first");
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;

        /// <summary>A tap on the cell.</summary>
        public void SendTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        internal void SendAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        internal void SendDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (ReferenceEquals(_view, value)) return;
                OnPropertyChanging();
                RemoveLogicalChild(_view);
                _view = value;
                if (value != null) AddLogicalChild(value);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
    }

    /// <summary>
    /// Realizes one element per item of a source (by template) and keeps them in step with the source:
    /// elements of items still present are kept, new items get new elements, removed ones are dropped.
    /// </summary>
    sealed class ItemRealizer
    {
        readonly Func<object, Element> _create;
        readonly Action _changed;
        IEnumerable _source;
        readonly List<INotifyCollectionChanged> _watched = new List<INotifyCollectionChanged>();
        List<KeyValuePair<object, Element>> _realized = new List<KeyValuePair<object, Element>>();

        public ItemRealizer(Func<object, Element> create, Action changed)
        {
            _create = create;
            _changed = changed;
        }

        public IReadOnlyList<KeyValuePair<object, Element>> Realized => _realized;

        public Func<object, IEnumerable> GroupItems { get; set; }
        public Func<object, Element> CreateGroupHeader { get; set; }

        public void SetSource(IEnumerable source)
        {
            Unwatch();
            _source = source;
            Refresh();
        }

        void Unwatch()
        {
            foreach (var w in _watched) w.CollectionChanged -= OnCollectionChanged;
            _watched.Clear();
        }

        void Watch(object o)
        {
            if (o is INotifyCollectionChanged n && !_watched.Contains(n))
            {
                n.CollectionChanged += OnCollectionChanged;
                _watched.Add(n);
            }
        }

        /// <summary>
        /// Any change, whatever its kind, re-reads the whole source and keeps old elements whose
        /// items match by reference (by Equals for value types and strings). Xamarin.Forms'
        /// BindableLayout applies each Add, Remove, Move or Replace to the children in place.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        sealed class GroupHeaderKey
        {
            public readonly object Group;
            public GroupHeaderKey(object group) => Group = group;
            public override bool Equals(object obj) => obj is GroupHeaderKey k && ReferenceEquals(k.Group, Group);
            public override int GetHashCode() => Group == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Group);
        }

        static bool Same(object a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is GroupHeaderKey ka && b is GroupHeaderKey kb) return ka.Equals(kb);
            if (a == null || b == null) return false;
            return a.GetType().IsValueType || a is string ? a.Equals(b) : false;
        }

        public void Refresh()
        {
            Unwatch();
            Watch(_source);
            var wanted = new List<object>();
            if (_source != null)
            {
                foreach (var item in _source.Cast<object>().ToList())
                {
                    if (GroupItems != null)
                    {
                        Watch(item);
                        wanted.Add(new GroupHeaderKey(item));
                        var inner = GroupItems(item);
                        if (inner != null)
                            foreach (var sub in inner.Cast<object>().ToList()) wanted.Add(sub);
                    }
                    else
                        wanted.Add(item);
                }
            }

            var old = _realized;
            var next = new List<KeyValuePair<object, Element>>();
            var used = new bool[old.Count];
            foreach (var item in wanted)
            {
                int found = -1;
                for (int i = 0; i < old.Count; i++)
                    if (!used[i] && Same(old[i].Key, item)) { found = i; break; }
                if (found >= 0)
                {
                    used[found] = true;
                    next.Add(old[found]);
                }
                else
                {
                    Element e = item is GroupHeaderKey gk ? CreateGroupHeader?.Invoke(gk.Group) : _create(item);
                    next.Add(new KeyValuePair<object, Element>(item, e));
                }
            }
            _realized = next;
            _changed?.Invoke();
        }

        public static object ItemOf(object key) => key is GroupHeaderKey gk ? gk.Group : key;
        public static bool IsGroupHeader(object key) => key is GroupHeaderKey;
    }

    static class TemplateHelper
    {
        /// <summary>Creates the content for an item from a template or selector; null when the template makes nothing.</summary>
        internal static object CreateFor(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);
            return template?.CreateContent();
        }

        internal static View CreateView(DataTemplate template, object item, BindableObject container)
        {
            object content;
            if (template == null)
                content = new Label { Text = item?.ToString() };
            else
                content = CreateFor(template, item, container);
            var view = content is ViewCell vc ? vc.View : content as View;
            if (view != null)
            {
                if (content is ViewCell cell) cell.View = null;
                view.BindingContext = item;
            }
            return view;
        }
    }

    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => GetController(b)?.SetSource((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => GetController(b)?.Rebuild());
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => GetController(b)?.Rebuild());
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => GetController(b)?.Sync());
        public static readonly BindableProperty EmptyViewTemplateProperty = BindableProperty.CreateAttached("EmptyViewTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => GetController(b)?.Sync());
        static readonly BindableProperty ControllerProperty = BindableProperty.CreateAttached("BindableLayoutController", typeof(Controller), typeof(Layout<View>), null);

        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static DataTemplateSelector GetItemTemplateSelector(BindableObject b) => (DataTemplateSelector)b.GetValue(ItemTemplateSelectorProperty);
        public static object GetEmptyView(BindableObject b) => b.GetValue(EmptyViewProperty);
        public static DataTemplate GetEmptyViewTemplate(BindableObject b) => (DataTemplate)b.GetValue(EmptyViewTemplateProperty);

        static Controller GetController(BindableObject b)
        {
            if (!(b is Layout<View> layout)) return null;
            var c = (Controller)b.GetValue(ControllerProperty);
            if (c == null)
            {
                c = new Controller(layout);
                b.SetValue(ControllerProperty, c);
                c.SetSource(GetItemsSource(b));
            }
            return c;
        }

        sealed class Controller
        {
            readonly Layout<View> _layout;
            readonly ItemRealizer _realizer;
            View _empty;

            public Controller(Layout<View> layout)
            {
                _layout = layout;
                _realizer = new ItemRealizer(CreateItem, Sync);
            }

            Element CreateItem(object item)
            {
                var selector = GetItemTemplateSelector(_layout);
                DataTemplate template = selector ?? GetItemTemplate(_layout);
                return TemplateHelper.CreateView(template, item, _layout);
            }

            public void SetSource(IEnumerable source) => _realizer.SetSource(source);

            public void Rebuild()
            {
                // A new template: every item gets a new view.
                _layout.Children.Clear();
                _realizer.SetSource(null);
                _realizer.SetSource(GetItemsSource(_layout));
            }

            public void Sync()
            {
                var views = _realizer.Realized.Select(kv => kv.Value as View).Where(v => v != null).ToList();
                if (views.Count == 0 && GetItemsSource(_layout) != null)
                {
                    _empty ??= MakeEmptyView();
                    if (_empty != null) views.Add(_empty);
                }
                var children = _layout.Children;
                for (int i = children.Count - 1; i >= 0; i--)
                    if (!views.Contains(children[i])) children.RemoveAt(i);
                for (int i = 0; i < views.Count; i++)
                {
                    var v = views[i];
                    var at = children.IndexOf(v);
                    if (at == i) continue;
                    if (at < 0) children.Insert(i, v);
                    else ((System.Collections.ObjectModel.ObservableCollection<View>)children).Move(at, i);
                }
            }

            View MakeEmptyView()
            {
                var empty = GetEmptyView(_layout);
                var template = GetEmptyViewTemplate(_layout);
                if (template != null) return TemplateHelper.CreateView(template, empty, _layout);
                if (empty is View v) return v;
                if (empty != null) return new Label { Text = empty.ToString() };
                return null;
            }
        }
    }
}

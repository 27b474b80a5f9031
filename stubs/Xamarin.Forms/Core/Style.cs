// Stand-in for Xamarin.Forms (Style, Setter, implicit/class/explicit style merging, VisualStateManager and its groups): written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// Unlike the Xamarin.Forms Style, this one has no Triggers, Behaviors, BasedOnResource or
    /// CanCascade members, so a style here carries only setters.
    /// </summary>
    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public string Class { get; set; }

        internal IEnumerable<Setter> AllSetters()
        {
            if (BasedOn != null)
                foreach (var s in BasedOn.AllSetters()) yield return s;
            foreach (var s in Setters.ToArray()) yield return s;
        }
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        /// <summary>
        /// This Setter has no TargetName, which the Xamarin.Forms Setter offers for aiming a
        /// visual-state setter at a named child element.
        /// </summary>
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Keeps the style values of one element: implicit style, then class styles, then the explicit Style.</summary>
    sealed class StyleState
    {
        readonly NavigableElement _owner;
        Dictionary<BindableProperty, object> _applied = new Dictionary<BindableProperty, object>();

        public StyleState(NavigableElement owner) => _owner = owner;

        public void Update()
        {
            var setters = new List<Setter>();
            var implicitStyle = FindImplicitStyle();
            if (implicitStyle != null) setters.AddRange(implicitStyle.AllSetters());
            foreach (var s in FindClassStyles()) setters.AddRange(s.AllSetters());
            var explicitStyle = _owner.Style;
            if (explicitStyle != null) setters.AddRange(explicitStyle.AllSetters());

            var next = new Dictionary<BindableProperty, object>();
            foreach (var s in setters)
                if (s.Property != null) next[s.Property] = s.Value;

            foreach (var old in _applied.Keys)
                if (!next.ContainsKey(old)) _owner.ClearStyleValue(old);
            foreach (var kv in next)
            {
                if (_applied.TryGetValue(kv.Key, out var prev) && ReferenceEquals(prev, kv.Value)) continue;
                _owner.SetStyleValue(kv.Key, kv.Value);
            }
            _applied = next;
        }

        Style FindImplicitStyle()
        {
            var chain = ResourceLookup.Chain(_owner).ToList();
            for (var t = _owner.GetType(); t != null && t != typeof(BindableObject); t = t.BaseType)
            {
                foreach (var rd in chain)
                {
                    if (rd.TryGetValue(t.FullName, out var v) && v is Style style)
                    {
                        if (t == _owner.GetType() || style.ApplyToDerivedTypes) return style;
                        break;
                    }
                }
            }
            return null;
        }

        IEnumerable<Style> FindClassStyles()
        {
            var classes = _owner.StyleClass;
            if (classes == null || classes.Count == 0) yield break;
            var chain = ResourceLookup.Chain(_owner).Reverse().ToList(); // farthest first, nearest last
            var type = _owner.GetType();
            foreach (var cls in classes.ToArray())
            {
                if (string.IsNullOrWhiteSpace(cls)) continue;
                foreach (var rd in chain)
                {
                    var styles = rd.GetClassStyles(cls.Trim()).Where(s => s.TargetType.IsAssignableFrom(type)).ToList();
                    // Less derived target types first, so the most specific style wins.
                    foreach (var s in styles.OrderBy(s => Depth(s.TargetType)))
                        yield return s;
                }
            }
        }

        static int Depth(Type t)
        {
            int d = 0;
            for (; t != null; t = t.BaseType) d++;
            return d;
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Type TargetType { get; set; }
    }

    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        /// <summary>
        /// Unlike Xamarin.Forms, the group has no CurrentState property; the active state of each
        /// group is kept in the element's CurrentStates map instead.
        /// </summary>
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    /// <summary>
    /// This list accepts several groups with the same Name, where the Xamarin.Forms list throws an
    /// InvalidOperationException for repeated group names.
    /// </summary>
    public class VisualStateGroupList : IList<VisualStateGroup>
    {
        readonly List<VisualStateGroup> _groups = new List<VisualStateGroup>();

        public VisualStateGroup this[int index] { get => _groups[index]; set => _groups[index] = value; }
        public int Count => _groups.Count;
        public bool IsReadOnly => false;
        public void Add(VisualStateGroup item) => _groups.Add(item);
        public void Clear() => _groups.Clear();
        public bool Contains(VisualStateGroup item) => _groups.Contains(item);
        public void CopyTo(VisualStateGroup[] array, int arrayIndex) => _groups.CopyTo(array, arrayIndex);
        public IEnumerator<VisualStateGroup> GetEnumerator() => _groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int IndexOf(VisualStateGroup item) => _groups.IndexOf(item);
        public void Insert(int index, VisualStateGroup item) => _groups.Insert(index, item);
        public bool Remove(VisualStateGroup item) => _groups.Remove(item);
        public void RemoveAt(int index) => _groups.RemoveAt(index);
    }

    public static class VisualStateManager
    {
        public class CommonStates
        {
            public const string Normal = "Normal";
            public const string Disabled = "Disabled";
            public const string Focused = "Focused";
            public const string Selected = "Selected";
        }

        public static readonly BindableProperty VisualStateGroupsProperty =
            BindableProperty.CreateAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualElement), null,
                propertyChanged: OnGroupsChanged,
                defaultValueCreator: b => new VisualStateGroupList());

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement)
            => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);

        static void OnGroupsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is VisualElement ve)) return;
            if (oldValue is IList<VisualStateGroup> oldGroups)
            {
                foreach (var g in oldGroups)
                    if (ve.CurrentStates.TryGetValue(g, out var st))
                        foreach (var s in st.Setters) if (s.Property != null) ve.ClearOverride(s.Property, g);
            }
            ve.CurrentStates.Clear();
            ve.ChangeVisualStateInternal();
        }

        public static bool GoToState(VisualElement visualElement, string name)
        {
            if (visualElement == null || !visualElement.IsSet(VisualStateGroupsProperty)) return false;
            var groups = GetVisualStateGroups(visualElement);
            if (groups == null) return false;
            bool found = false;
            foreach (var group in groups.ToArray())
            {
                var target = group.States.FirstOrDefault(s => s.Name == name);
                if (target == null) continue;
                found = true;
                visualElement.CurrentStates.TryGetValue(group, out var current);
                if (ReferenceEquals(current, target)) continue;
                if (current != null)
                    foreach (var s in current.Setters)
                        if (s.Property != null) visualElement.ClearOverride(s.Property, group);
                visualElement.CurrentStates[group] = target;
                foreach (var s in target.Setters)
                    if (s.Property != null) visualElement.SetOverride(s.Property, group, s.Value);
            }
            return found;
        }
    }
}

// Stand-in for Xamarin.Forms (ItemsView, StructuredItemsView, SelectableItemsView, GroupableItemsView, CollectionView, items layouts, ListView and their event args): items are realized one view per item; written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IItemsLayout { }

    public abstract class ItemsLayout : BindableObject, IItemsLayout
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation) => Orientation = orientation;
        public ItemsLayoutOrientation Orientation { get; }
    }

    public class LinearItemsLayout : ItemsLayout
    {
        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public static readonly IItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly IItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
    }

    public class GridItemsLayout : ItemsLayout
    {
        public GridItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public GridItemsLayout(int span, ItemsLayoutOrientation orientation) : base(orientation) => Span = span;
        public GridItemsLayout() : base(ItemsLayoutOrientation.Vertical) { }
        public int Span { get; set; } = 1;
        public double VerticalItemSpacing { get; set; }
    }

    public class ItemsViewScrolledEventArgs : EventArgs
    {
        public double VerticalOffset { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object previousSelection, object currentSelection)
        {
            PreviousSelection = previousSelection == null ? Array.Empty<object>() : new[] { previousSelection };
            CurrentSelection = currentSelection == null ? Array.Empty<object>() : new[] { currentSelection };
        }

        public SelectionChangedEventArgs(IList<object> previousSelection, IList<object> currentSelection)
        {
            PreviousSelection = previousSelection.ToList();
            CurrentSelection = currentSelection.ToList();
        }

        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    public abstract class ItemsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).Realizer.SetSource((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).OnEmptyViewChanged());
        public static readonly BindableProperty EmptyViewTemplateProperty = BindableProperty.Create(nameof(EmptyViewTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).OnEmptyViewChanged());
        public static readonly BindableProperty RemainingItemsThresholdProperty = BindableProperty.Create(nameof(RemainingItemsThreshold), typeof(int), typeof(ItemsView), -1);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);

        ItemRealizer _realizer;
        View _emptyView;

        internal ItemRealizer Realizer => _realizer ??= CreateRealizer();

        public event EventHandler<ItemsViewScrolledEventArgs> Scrolled;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public DataTemplate EmptyViewTemplate { get => (DataTemplate)GetValue(EmptyViewTemplateProperty); set => SetValue(EmptyViewTemplateProperty, value); }
        public int RemainingItemsThreshold { get => (int)GetValue(RemainingItemsThresholdProperty); set => SetValue(RemainingItemsThresholdProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        /// <summary>
        /// Both ScrollTo overloads do nothing in this stub. In Xamarin.Forms they raise
        /// ScrollToRequested so that the platform renderer scrolls the items.
        /// </summary>
        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) { }
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) { }

        /// <summary>Item and the view realized for it, in order (group headers included when grouped).</summary>
        public IReadOnlyList<KeyValuePair<object, View>> RealizedItems
            => Realizer.Realized.Where(kv => !ItemRealizer.IsGroupHeader(kv.Key) && kv.Value is View)
                .Select(kv => new KeyValuePair<object, View>(kv.Key, (View)kv.Value)).ToList();

        internal virtual ItemRealizer CreateRealizer() => new ItemRealizer(CreateItemView, SyncChildren);

        internal virtual Element CreateItemView(object item) => TemplateHelper.CreateView(ItemTemplate, item, this);

        void Rebuild()
        {
            var source = ItemsSource;
            Realizer.SetSource(null);
            Realizer.SetSource(source);
        }

        void OnEmptyViewChanged()
        {
            if (_emptyView != null) RemoveLogicalChild(_emptyView);
            _emptyView = null;
            SyncChildren();
        }

        internal void SyncChildren()
        {
            var wanted = Realizer.Realized.Select(kv => kv.Value).Where(e => e != null).ToList();
            if (wanted.Count == 0)
            {
                _emptyView ??= MakeEmptyView();
                if (_emptyView != null) wanted.Add(_emptyView);
            }
            foreach (var c in LogicalChildren.ToArray())
                if (!wanted.Contains(c)) RemoveLogicalChild(c);
            for (int i = 0; i < wanted.Count; i++)
            {
                var e = wanted[i];
                var at = IndexOfChild(e);
                if (at == i) continue;
                if (at < 0) InsertLogicalChild(i, e);
                else MoveLogicalChild(at, i);
            }
            OnItemsSynced();
        }

        int IndexOfChild(Element e)
        {
            var list = LogicalChildren;
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], e)) return i;
            return -1;
        }

        internal virtual void OnItemsSynced() { }

        View MakeEmptyView()
        {
            var empty = EmptyView;
            if (EmptyViewTemplate != null) return TemplateHelper.CreateView(EmptyViewTemplate, empty, this);
            if (empty is View v) return v;
            if (empty != null) return new Label { Text = empty.ToString() };
            return null;
        }

        public void SendScrolled(ItemsViewScrolledEventArgs e) => Scrolled?.Invoke(this, e);
    }

    public class StructuredItemsView : ItemsView
    {
        /// <summary>
        /// Header and Footer are only stored in this stub and are never realized into views.
        /// Xamarin.Forms shows them before and after the items.
        /// </summary>
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView), null);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView), null);
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(IItemsLayout), typeof(StructuredItemsView), null,
            defaultValueCreator: b => new LinearItemsLayout(ItemsLayoutOrientation.Vertical));
        public static readonly BindableProperty ItemSizingStrategyProperty = BindableProperty.Create(nameof(ItemSizingStrategy), typeof(ItemSizingStrategy), typeof(StructuredItemsView), ItemSizingStrategy.MeasureAllItems);

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public ItemSizingStrategy ItemSizingStrategy { get => (ItemSizingStrategy)GetValue(ItemSizingStrategyProperty); set => SetValue(ItemSizingStrategyProperty, value); }
    }

    public class SelectableItemsView : StructuredItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectableItemsView)b).OnSelectedItemChanged(o, n));
        /// <summary>
        /// SelectedItems is a plain list here with no change handler, so changing it raises no
        /// SelectionChanged and runs no SelectionChangedCommand. Xamarin.Forms raises both when the
        /// multiple selection changes.
        /// </summary>
        public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList<object>), typeof(SelectableItemsView), null,
            defaultValueCreator: b => new List<object>());
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView), null);
        public static readonly BindableProperty SelectionChangedCommandParameterProperty = BindableProperty.Create(nameof(SelectionChangedCommandParameter), typeof(object), typeof(SelectableItemsView), null);

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList<object> SelectedItems { get => (IList<object>)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public object SelectionChangedCommandParameter { get => GetValue(SelectionChangedCommandParameterProperty); set => SetValue(SelectionChangedCommandParameterProperty, value); }

        void OnSelectedItemChanged(object oldValue, object newValue)
        {
            UpdateSelectedStates();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(oldValue, newValue));
            var cmd = SelectionChangedCommand;
            var p = SelectionChangedCommandParameter;
            if (cmd != null && cmd.CanExecute(p)) cmd.Execute(p);
        }

        internal override void OnItemsSynced() => UpdateSelectedStates();

        void UpdateSelectedStates()
        {
            var selected = SelectedItem;
            foreach (var kv in Realizer.Realized)
                if (kv.Value is VisualElement ve)
                    ve.IsSelectedItem = selected != null && Equals(ItemRealizer.ItemOf(kv.Key), selected) && !ItemRealizer.IsGroupHeader(kv.Key);
        }
    }

    public class GroupableItemsView : SelectableItemsView
    {
        public static readonly BindableProperty IsGroupedProperty = BindableProperty.Create(nameof(IsGrouped), typeof(bool), typeof(GroupableItemsView), false,
            propertyChanged: (b, o, n) => ((GroupableItemsView)b).ConfigureGrouping());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(GroupableItemsView), null);
        /// <summary>
        /// GroupFooterTemplate is never read, so grouped items get no footer views in this stub.
        /// Xamarin.Forms shows one footer per group when the template is set.
        /// </summary>
        public static readonly BindableProperty GroupFooterTemplateProperty = BindableProperty.Create(nameof(GroupFooterTemplate), typeof(DataTemplate), typeof(GroupableItemsView), null);

        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public DataTemplate GroupFooterTemplate { get => (DataTemplate)GetValue(GroupFooterTemplateProperty); set => SetValue(GroupFooterTemplateProperty, value); }

        void ConfigureGrouping()
        {
            if (IsGrouped)
            {
                Realizer.GroupItems = g => g as IEnumerable;
                Realizer.CreateGroupHeader = g => GroupHeaderTemplate == null ? null : TemplateHelper.CreateView(GroupHeaderTemplate, g, this);
            }
            else
            {
                Realizer.GroupItems = null;
                Realizer.CreateGroupHeader = null;
            }
            Realizer.Refresh();
        }
    }

    public class CollectionView : GroupableItemsView
    {
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnTemplateChanged());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        internal abstract void OnItemsSourceChanged(IEnumerable source);
        internal abstract void OnTemplateChanged();
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public enum SeparatorVisibility { Default, None }

    /// <summary>A list of cells: one cell per item (and per group header when grouped), each with the item as BindingContext.</summary>
    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false,
            propertyChanged: (b, o, n) => ((ListView)b).ConfigureGrouping());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).OnTemplateChanged());
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);
        /// <summary>
        /// As with CollectionView here, the ListView Header and Footer are stored but never
        /// realized into views, unlike Xamarin.Forms.
        /// </summary>
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);

        readonly ItemRealizer _realizer;

        public ListView()
        {
            _realizer = new ItemRealizer(CreateCell, Sync);
        }

        public ListView(ListViewCachingStrategy cachingStrategy) : this() => CachingStrategy = cachingStrategy;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler Refreshing;
        /// <summary>
        /// Nothing in this stub raises Scrolled. In Xamarin.Forms the ListView raises it from
        /// SendScrolled.
        /// </summary>
        public event EventHandler<ScrolledEventArgs> Scrolled;

        public ListViewCachingStrategy CachingStrategy { get; set; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        /// <summary>Items with their cells, in order; group headers have IsGroupHeader set.</summary>
        public IReadOnlyList<(object Item, Cell Cell, bool IsGroupHeader)> RealizedCells
            => _realizer.Realized.Where(kv => kv.Value is Cell)
                .Select(kv => (ItemRealizer.ItemOf(kv.Key), (Cell)kv.Value, ItemRealizer.IsGroupHeader(kv.Key))).ToList();

        internal override void OnItemsSourceChanged(IEnumerable source) => _realizer.SetSource(source);

        internal override void OnTemplateChanged()
        {
            _realizer.SetSource(null);
            _realizer.SetSource(ItemsSource);
        }

        void ConfigureGrouping()
        {
            if (IsGroupingEnabled)
            {
                _realizer.GroupItems = g => g as IEnumerable;
                _realizer.CreateGroupHeader = g => MakeCell(GroupHeaderTemplate, g, header: true);
            }
            else
            {
                _realizer.GroupItems = null;
                _realizer.CreateGroupHeader = null;
            }
            _realizer.Refresh();
        }

        Element CreateCell(object item) => MakeCell(ItemTemplate, item, header: false);

        Cell MakeCell(DataTemplate template, object item, bool header)
        {
            object content = template == null ? new TextCell { Text = item?.ToString() } : TemplateHelper.CreateFor(template, item, this);
            Cell cell = content as Cell;
            // This stub wraps a View made by the template in a ViewCell. Xamarin.Forms expects a
            // ListView item template to create a Cell.
            if (cell == null && content is View v) cell = new ViewCell { View = v };
            if (cell == null) return null;
            cell.BindingContext = item;
            return cell;
        }

        void Sync()
        {
            var wanted = _realizer.Realized.Select(kv => kv.Value).Where(e => e != null).ToList();
            foreach (var c in LogicalChildren.ToArray())
                if (!wanted.Contains(c)) RemoveLogicalChild(c);
            for (int i = 0; i < wanted.Count; i++)
            {
                var e = wanted[i];
                int at = -1;
                for (int j = 0; j < LogicalChildren.Count; j++) if (ReferenceEquals(LogicalChildren[j], e)) { at = j; break; }
                if (at == i) continue;
                if (at < 0) InsertLogicalChild(i, e);
                else MoveLogicalChild(at, i);
            }
        }

        void OnSelectedItemChanged(object item)
        {
            int index = -1, i = 0;
            foreach (var kv in _realizer.Realized)
            {
                if (ItemRealizer.IsGroupHeader(kv.Key)) continue;
                if (Equals(kv.Key, item)) { index = i; break; }
                i++;
            }
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        /// <summary>A tap on an item's row: selects it (unless selection is off) and raises ItemTapped.</summary>
        public void SendItemTapped(object item)
        {
            object group = null;
            int index = -1, i = 0;
            foreach (var kv in _realizer.Realized)
            {
                if (ItemRealizer.IsGroupHeader(kv.Key)) { group = ItemRealizer.ItemOf(kv.Key); i = 0; continue; }
                if (Equals(kv.Key, item)) { index = i; break; }
                i++;
            }
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(group, item, index));
        }

        /// <summary>The user pulled the list to refresh.</summary>
        public void SendRefreshing()
        {
            if (!IsPullToRefreshEnabled) return;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
            var cmd = RefreshCommand;
            if (cmd != null && cmd.CanExecute(null)) cmd.Execute(null);
        }

        /// <summary>
        /// Both ListView ScrollTo overloads do nothing here. In Xamarin.Forms they raise
        /// ScrollToRequested for the renderer.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) { }
    }
}

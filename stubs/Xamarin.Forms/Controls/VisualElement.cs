// Stand-in for Xamarin.Forms (NavigableElement, VisualElement, View, FocusEventArgs and the collections that attach triggers, behaviors and gesture recognizers): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>An observable list that reports each added and removed item (Clear included).</summary>
    class AttachingCollection<T> : ObservableCollection<T>
    {
        readonly Action<T> _added;
        readonly Action<T> _removed;

        public AttachingCollection(Action<T> added, Action<T> removed)
        {
            _added = added;
            _removed = removed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _added?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            _removed?.Invoke(item);
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            _removed?.Invoke(old);
            _added?.Invoke(item);
        }

        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            foreach (var o in old) _removed?.Invoke(o);
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty =
            BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
                propertyChanged: (b, o, n) => ((NavigableElement)b).Styles.Update());

        public static readonly BindableProperty StyleClassProperty =
            BindableProperty.Create(nameof(StyleClass), typeof(IList<string>), typeof(NavigableElement), null,
                propertyChanged: (b, o, n) => ((NavigableElement)b).Styles.Update());

        StyleState _styles;
        INavigation _navigation;

        internal StyleState Styles => _styles ??= new StyleState(this);

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> StyleClass
        {
            get => (IList<string>)GetValue(StyleClassProperty);
            set => SetValue(StyleClassProperty, value);
        }

        public IList<string> @class
        {
            get => StyleClass;
            set => StyleClass = value;
        }

        public INavigation Navigation => _navigation ??= new NavigationImpl(this);

        internal override void OnAncestryChanged()
        {
            base.OnAncestryChanged();
            Styles.Update();
        }

        /// <summary>Re-reads implicit and class styles here and below (resources changed).</summary>
        internal static void RefreshStyles(Element root)
        {
            if (root is NavigableElement ne) ne.Styles.Update();
            foreach (var c in root.LogicalChildren.ToArray())
                RefreshStyles(c);
        }
    }

    public sealed class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => TypeConversion.SplitList(value).ToList();
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public bool IsFocused { get; }
        public VisualElement VisualElement { get; }
    }

    public class VisualElement : NavigableElement, IAnimatable, IResourcesProvider
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true,
            propertyChanged: (b, o, n) => ((VisualElement)b).ChangeVisualStateInternal());
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement), null);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleXProperty = BindableProperty.Create(nameof(ScaleX), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty ScaleYProperty = BindableProperty.Create(nameof(ScaleY), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationXProperty = BindableProperty.Create(nameof(RotationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationYProperty = BindableProperty.Create(nameof(RotationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), 0.5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), 0.5d);

        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false,
            propertyChanged: (b, o, n) => ((VisualElement)b).ChangeVisualStateInternal());
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;
        static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;

        static WeakReference<VisualElement> _focusedElement;

        AttachingCollection<Behavior> _behaviors;
        AttachingCollection<TriggerBase> _triggers;
        internal readonly Dictionary<VisualStateGroup, VisualState> CurrentStates = new Dictionary<VisualStateGroup, VisualState>();
        bool _isSelectedItem;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler<FocusRequestArgs> FocusChangeRequested;
        public event EventHandler SizeChanged;

        public class FocusRequestArgs : EventArgs
        {
            public bool Focus { get; set; }
            public bool Result { get; set; }
        }

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        /// <summary>
        /// X and Y are fixed at 0 in this stub, unlike Xamarin.Forms, where layout sets them to the
        /// element's position within its parent.
        /// </summary>
        public double X => 0;
        public double Y => 0;

        public ResourceDictionary Resources { get => GetResources(); set => SetResources(value); }

        bool IResourcesProvider.IsResourcesCreated => IsResourcesCreated;

        internal override void OnResourcesChanged() => RefreshStyles(this);

        public IList<Behavior> Behaviors => _behaviors ??= new AttachingCollection<Behavior>(
            b => { AddHelper(b); ((IAttachedObject)b).AttachTo(this); },
            b => { ((IAttachedObject)b).DetachFrom(this); RemoveHelper(b); });

        public IList<TriggerBase> Triggers => _triggers ??= new AttachingCollection<TriggerBase>(
            t => ((IAttachedObject)t).AttachTo(this),
            t => ((IAttachedObject)t).DetachFrom(this));

        /// <summary>
        /// Both do nothing here; Xamarin.Forms counts nested BatchBegin calls and raises its
        /// batch-committed notification when BatchCommit brings the count back to zero.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }

        /// <summary>Sets the size the element was given (the headless host uses it for pages).</summary>
        internal void SetSize(double width, double height)
        {
            SetValue(WidthPropertyKey, width);
            SetValue(HeightPropertyKey, height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike Xamarin.Forms, where Focus only raises FocusChangeRequested and returns the
        /// Result its platform handler sets, this stub ignores that Result, refuses only disabled
        /// or hidden elements, and moves focus itself: it unfocuses the element in the static weak
        /// reference, sets IsFocused and raises Focused.
        /// </summary>
        public bool Focus()
        {
            if (IsFocused) return true;
            var args = new FocusRequestArgs { Focus = true, Result = true };
            FocusChangeRequested?.Invoke(this, args);
            if (!IsEnabled || !IsVisible) return false;
            if (_focusedElement != null && _focusedElement.TryGetTarget(out var other) && !ReferenceEquals(other, this))
                other.Unfocus();
            _focusedElement = new WeakReference<VisualElement>(this);
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        /// <summary>
        /// This stub clears IsFocused and raises Unfocused itself, where Xamarin.Forms leaves both
        /// to the platform after FocusChangeRequested.
        /// </summary>
        public void Unfocus()
        {
            if (!IsFocused) return;
            FocusChangeRequested?.Invoke(this, new FocusRequestArgs { Focus = false });
            SetValue(IsFocusedPropertyKey, false);
            if (_focusedElement != null && _focusedElement.TryGetTarget(out var cur) && ReferenceEquals(cur, this))
                _focusedElement = null;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        /// <summary>Marks the element as the view of a selected item (visual state "Selected").</summary>
        internal bool IsSelectedItem
        {
            get => _isSelectedItem;
            set
            {
                if (_isSelectedItem == value) return;
                _isSelectedItem = value;
                ChangeVisualStateInternal();
            }
        }

        internal void ChangeVisualStateInternal() => ChangeVisualState();

        protected internal virtual void ChangeVisualState()
        {
            if (!IsSet(VisualStateManager.VisualStateGroupsProperty)) return;
            if (!IsEnabled) VisualStateManager.GoToState(this, VisualStateManager.CommonStates.Disabled);
            else if (_isSelectedItem) VisualStateManager.GoToState(this, VisualStateManager.CommonStates.Selected);
            else if (IsFocused) VisualStateManager.GoToState(this, VisualStateManager.CommonStates.Focused);
            else VisualStateManager.GoToState(this, VisualStateManager.CommonStates.Normal);
        }

        protected virtual void OnSizeAllocated(double width, double height) { }

        internal void SendSizeAllocated(double width, double height)
        {
            SetSize(width, height);
            OnSizeAllocated(width, height);
        }

        protected override void OnBindingContextChanged() => base.OnBindingContextChanged();
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        AttachingCollection<IGestureRecognizer> _gestures;

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers => _gestures ??= new AttachingCollection<IGestureRecognizer>(
            g => { if (g is BindableObject b) AddHelper(b); },
            g => { if (g is BindableObject b) RemoveHelper(b); });
    }
}

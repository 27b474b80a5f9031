// Stand-in for Xamarin.Forms.Maps (Map, Pin, Position, Distance, MapSpan, PinType, PinClickedEventArgs): no map is drawn; pins are realized from ItemsSource; written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms.Maps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position o) => Latitude == o.Latitude && Longitude == o.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");
    }

    public struct Distance : IEquatable<Distance>
    {
        const double MetersPerMile = 1609.344;
        const double MetersPerKilometer = 1000.0;

        public Distance(double meters) => Meters = meters;

        public double Meters { get; }
        public double Kilometers => Meters / MetersPerKilometer;

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

        public bool Equals(Distance o) => Meters == o.Meters;
        public override bool Equals(object obj) => obj is Distance d && Equals(d);
        public override int GetHashCode() => Meters.GetHashCode();
        public static bool operator ==(Distance a, Distance b) => a.Equals(b);
        public static bool operator !=(Distance a, Distance b) => !a.Equals(b);
    }

    public sealed class MapSpan
    {
        const double EarthRadiusKm = 6371;
        const double EarthCircumferenceKm = EarthRadiusKm * 2 * Math.PI;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059187306E-05), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059187306E-05), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var degrees = 2 * radius.Kilometers / EarthCircumferenceKm * 360.0;
            return new MapSpan(center, degrees, degrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 1e-6));
        }

        public override bool Equals(object obj) => obj is MapSpan m && Center == m.Center && LatitudeDegrees == m.LatitudeDegrees && LongitudeDegrees == m.LongitudeDegrees;
        public override int GetHashCode() => HashCode.Combine(Center, LatitudeDegrees, LongitudeDegrees);
        public static bool operator ==(MapSpan a, MapSpan b) => ReferenceEquals(a, b) || (!(a is null) && a.Equals(b));
        public static bool operator !=(MapSpan a, MapSpan b) => !(a == b);
    }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), null);

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

        /// <summary>A tap on the pin's marker. Returns whether the handlers asked to hide the info window (handled).</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    /// <summary>A map: its pins (given or realized from ItemsSource with ItemTemplate) are its LogicalChildren.</summary>
    [ContentProperty(nameof(Pins))]
    public class Map : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b)._realizer.SetSource((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).RebuildItems());
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).RebuildItems());

        readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();
        readonly ItemRealizer _realizer;
        readonly List<Pin> _templatedPins = new List<Pin>();
        MapSpan _visibleRegion;

        public Map(MapSpan region)
        {
            LastMoveToRegion = region ?? throw new ArgumentNullException(nameof(region));
            _visibleRegion = region;
            _pins.CollectionChanged += OnPinsChanged;
            _realizer = new ItemRealizer(CreatePin, SyncTemplatedPins);
        }

        public Map() : this(new MapSpan(new Position(41.890202, 12.492049), 0.1, 0.1)) { }

        public IList<Pin> Pins => _pins;
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplateSelector ItemTemplateSelector { get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); set => SetValue(ItemTemplateSelectorProperty, value); }

        public MapSpan LastMoveToRegion { get; private set; }

        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            internal set
            {
                if (_visibleRegion == value) return;
                OnPropertyChanging();
                _visibleRegion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Here VisibleRegion also changes at once. In Xamarin.Forms only the platform map updates
        /// VisibleRegion, after it has moved.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null) throw new ArgumentNullException(nameof(mapSpan));
            LastMoveToRegion = mapSpan;
            VisibleRegion = mapSpan;
        }

        /// <summary>
        /// Here pins are added to the logical children with no check. Xamarin.Forms throws
        /// ArgumentException when an added pin has a null Label.
        /// </summary>
        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var c in LogicalChildren.OfType<Pin>().ToArray())
                if (!_pins.Contains(c)) RemoveLogicalChild(c);
            for (int i = 0; i < _pins.Count; i++)
                if (!LogicalChildren.Contains(_pins[i])) InsertLogicalChild(i, _pins[i]);
        }

        Element CreatePin(object item)
        {
            var template = ItemTemplateSelector != null ? ItemTemplateSelector.SelectTemplate(item, this) : ItemTemplate;
            if (template == null) return null;
            var pin = template.CreateContent() as Pin
                ?? throw new InvalidOperationException("Map.ItemTemplate must produce a Pin");
            pin.BindingContext = item;
            return pin;
        }

        void SyncTemplatedPins()
        {
            var now = _realizer.Realized.Select(kv => kv.Value as Pin).Where(p => p != null).ToList();
            foreach (var p in _templatedPins.ToArray())
                if (!now.Contains(p)) { _templatedPins.Remove(p); _pins.Remove(p); }
            foreach (var p in now)
                if (!_templatedPins.Contains(p)) { _templatedPins.Add(p); _pins.Add(p); }
        }

        void RebuildItems()
        {
            _realizer.SetSource(null);
            _realizer.SetSource(ItemsSource);
        }
    }
}

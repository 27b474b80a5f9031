// Stand-in for Xamarin.Forms (Application: current app, main page, resources, persisted Properties, lifecycle and back button), Shell and AndroidSpecific.Application: written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;

namespace Xamarin.Forms
{
    public class Application : Element, IResourcesProvider
    {
        static Application _current;

        Page _mainPage;
        Page _shownPage;
        Dictionary<string, object> _properties;

        internal ModalHost Modals { get; } = new ModalHost();

        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;
        public event EventHandler<Page> PageAppearing;
        public event EventHandler<Page> PageDisappearing;

        public Application()
        {
            Modals.Owner = this;
            Current = this;
        }

        public static Application Current
        {
            get => _current;
            set => _current = value;
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (ReferenceEquals(_mainPage, value)) return;
                OnPropertyChanging();
                var old = _mainPage;
                _shownPage?.SendDisappearing();
                _shownPage = null;
                Modals.Clear();
                if (old != null)
                {
                    RemoveLogicalChild(old);
                }
                _mainPage = value;
                AddLogicalChild(value);
                OnPropertyChanged();
                UpdateShownPage();
            }
        }

        /// <summary>The page on screen below any popup: the top modal page, else MainPage.</summary>

        /// <summary>The app's modal stack, bottom first.</summary>
        public IReadOnlyList<Page> ModalStack => Modals.Stack;

        internal void UpdateShownPage()
        {
            var next = Modals.Top ?? _mainPage;
            if (ReferenceEquals(next, _shownPage)) return;
            var old = _shownPage;
            _shownPage = next;
            old?.SendDisappearing();
            next?.SendAppearing();
        }

        internal void OnModalPushed(Page page) => ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
        internal void OnModalPopped(Page page) => ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
        internal void OnPageAppearing(Page page) => PageAppearing?.Invoke(this, page);
        internal void OnPageDisappearing(Page page) => PageDisappearing?.Invoke(this, page);

        public ResourceDictionary Resources { get => GetResources(); set => SetResources(value); }

        bool IResourcesProvider.IsResourcesCreated => IsResourcesCreated;

        internal override void OnResourcesChanged()
        {
            if (_mainPage != null) NavigableElement.RefreshStyles(_mainPage);
            foreach (var p in Modals.Stack) NavigableElement.RefreshStyles(p);
        }

        /// <summary>Values kept across runs: loaded from &lt;storage&gt;/properties.json on first use, saved on sleep.</summary>
        public IDictionary<string, object> Properties => _properties ??= PropertyStore.Load();

        public Task SavePropertiesAsync()
        {
            // Writes the file synchronously and returns a completed task, unlike Xamarin.Forms,
            // where the save runs asynchronously.
            if (_properties != null) PropertyStore.Save(_properties);
            return Task.CompletedTask;
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        public void SendStart() => OnStart();

        public void SendSleep()
        {
            SavePropertiesAsync();
            OnSleep();
        }

        public void SendResume() => OnResume();

        /// <summary>
        /// The device's back button: the top popup first (closed unless it handles the press), then the top modal page
        /// (popped unless it handles it), then the main page (a NavigationPage pops its stack). False when nothing handled it.
        /// </summary>
        public bool SendBackButtonPressed()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                if (!popup.SendBackButtonPressed())
                    _ = PopupNavigation.Instance.RemovePageAsync(popup);
                return true;
            }
            var modal = Modals.Top;
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    Modals.Pop();
                return true;
            }
            return _mainPage != null && _mainPage.SendBackButtonPressed();
        }
    }

    /// <summary>Application.Properties on disk: each value with its type, so it comes back as the same CLR type.</summary>
    static class PropertyStore
    {
        sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        static string FilePath()
        {
            var dir = Device.PlatformServices?.GetStorageDirectory();
            return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "properties.json");
        }

        public static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            var path = FilePath();
            if (path == null || !File.Exists(path)) return result;
            try
            {
                var entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path));
                if (entries == null) return result;
                foreach (var kv in entries)
                    if (TryRead(kv.Value, out var v)) result[kv.Key] = v;
            }
            catch (Exception e) when (e is JsonException || e is IOException)
            {
            }
            return result;
        }

        public static void Save(IDictionary<string, object> values)
        {
            var path = FilePath();
            if (path == null) return;
            var entries = new Dictionary<string, Entry>();
            foreach (var kv in values)
            {
                if (kv.Value == null) { entries[kv.Key] = new Entry { Type = null, Value = null }; continue; }
                entries[kv.Key] = Write(kv.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(entries, new JsonSerializerOptions { WriteIndented = true }));
        }

        static Entry Write(object value)
        {
            var t = value.GetType();
            string text;
            if (value is string s) text = s;
            else if (value is Guid g) text = g.ToString();
            else if (value is DateTime dt) text = dt.ToString("o", CultureInfo.InvariantCulture);
            else if (value is DateTimeOffset dto) text = dto.ToString("o", CultureInfo.InvariantCulture);
            else if (value is TimeSpan ts) text = ts.ToString("c", CultureInfo.InvariantCulture);
            else if (value is IConvertible c && (t.IsPrimitive || t == typeof(decimal))) text = c.ToString(CultureInfo.InvariantCulture);
            else if (t.IsEnum) text = value.ToString();
            else text = JsonSerializer.Serialize(value, t);
            return new Entry { Type = t.AssemblyQualifiedName, Value = text };
        }

        static bool TryRead(Entry e, out object value)
        {
            value = null;
            if (e == null) return false;
            if (e.Type == null) return true;
            var t = Type.GetType(e.Type);
            if (t == null) return false;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (t == typeof(string)) value = e.Value;
                else if (t == typeof(Guid)) value = Guid.Parse(e.Value);
                else if (t == typeof(DateTime)) value = DateTime.Parse(e.Value, inv, DateTimeStyles.RoundtripKind);
                else if (t == typeof(DateTimeOffset)) value = DateTimeOffset.Parse(e.Value, inv, DateTimeStyles.RoundtripKind);
                else if (t == typeof(TimeSpan)) value = TimeSpan.Parse(e.Value, inv);
                else if (t.IsPrimitive || t == typeof(decimal)) value = Convert.ChangeType(e.Value, t, inv);
                else if (t.IsEnum) value = Enum.Parse(t, e.Value);
                else value = JsonSerializer.Deserialize(e.Value, t);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }

    public class ShellNavigationState
    {
        public ShellNavigationState() { }
        public ShellNavigationState(string location) => Location = new Uri(location, UriKind.RelativeOrAbsolute);
        public ShellNavigationState(Uri location) => Location = location;
        public Uri Location { get; set; }
        public static implicit operator ShellNavigationState(Uri uri) => new ShellNavigationState(uri);
        public static implicit operator ShellNavigationState(string value) => new ShellNavigationState(value);
    }

    /// <summary>Only what the app's XAML and one unbuilt file name: no shell navigation.</summary>
    public class Shell : Page
    {
        public static readonly BindableProperty PresentationModeProperty = BindableProperty.CreateAttached("PresentationMode", typeof(PresentationMode), typeof(Shell), PresentationMode.Animated);

        public static Shell Current => Application.Current?.MainPage as Shell;

        /// <summary>
        /// Always "//" in this stub, unlike Xamarin.Forms, where it follows the Shell's navigation.
        /// </summary>
        public ShellNavigationState CurrentState { get; private set; } = new ShellNavigationState("//");
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }

    public static class Application
    {
        public static readonly BindableProperty WindowSoftInputModeAdjustProperty = BindableProperty.CreateAttached("WindowSoftInputModeAdjust",
            typeof(WindowSoftInputModeAdjust), typeof(Application), WindowSoftInputModeAdjust.Pan);

        public static void SetWindowSoftInputModeAdjust(BindableObject element, WindowSoftInputModeAdjust value)
            => element.SetValue(WindowSoftInputModeAdjustProperty, value);
    }
}

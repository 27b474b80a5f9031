// Stand-in for Xamarin.Forms (Device, IPlatformServices, MessagingCenter, DependencyService and its attribute, ExportFont): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Internals
{
    /// <summary>The platform hook: set by the platform's Forms.Init; Device, Essentials and Application.Properties go through it.</summary>
    public interface IPlatformServices
    {
        string RuntimePlatform { get; }
        void BeginInvokeOnMainThread(Action action);
        void StartTimer(TimeSpan interval, Func<bool> callback);
        void OpenUriAction(Uri uri);
        string GetStorageDirectory();
    }
}

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        static readonly HashSet<Timer> _timers = new HashSet<Timer>();

        /// <summary>Set by the platform (Forms.Init). Null in unit code: then work runs inline and timers use System.Threading.</summary>
        public static IPlatformServices PlatformServices { get; set; }

        /// <summary>The platform's name; "Android" when no platform services are set.</summary>
        public static string RuntimePlatform => PlatformServices?.RuntimePlatform ?? Android;

        /// <summary>
        /// Fixed to false in this stub, whatever the thread. Xamarin.Forms asks the platform
        /// services whether the caller is off the UI thread.
        /// </summary>
        public static bool IsInvokeRequired => false;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (action == null) return;
            var services = PlatformServices;
            // Without platform services the action runs synchronously on the calling thread.
            // Xamarin.Forms has no such fallback: before Forms.Init its PlatformServices throws
            // InvalidOperationException, and RuntimePlatform throws too instead of giving
            // "Android".
            if (services != null) services.BeginInvokeOnMainThread(action);
            else action();
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            var tcs = new TaskCompletionSource<object>();
            BeginInvokeOnMainThread(() =>
            {
                try { action(); tcs.SetResult(null); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            var tcs = new TaskCompletionSource<object>();
            BeginInvokeOnMainThread(async () =>
            {
                try { await funcTask(); tcs.SetResult(null); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            var services = PlatformServices;
            if (services != null)
            {
                services.StartTimer(interval, callback);
                return;
            }
            Timer timer = null;
            // Without platform services the callback runs on a thread-pool thread of
            // System.Threading.Timer, not on the UI thread as in Xamarin.Forms. Two ticks may
            // therefore overlap when a callback outlasts the interval.
            timer = new Timer(_ =>
            {
                bool again;
                try { again = callback(); }
                catch { again = false; }
                if (!again)
                {
                    lock (_timers) _timers.Remove(timer);
                    timer.Dispose();
                }
            }, null, interval, interval);
            lock (_timers) _timers.Add(timer);
        }

        /// <summary>Fixed sizes (no fonts here).</summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes = false)
        {
            // Fixed numbers in this stub, the same on every platform. targetElementType and
            // useOldSizes are ignored, and Element.GetNamedSize passes only the element's type. In
            // Xamarin.Forms the platform services supply these sizes, so they differ by platform,
            // device settings and element type.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            /// <summary>
            /// Held by a strong reference here, so a subscriber that never unsubscribes stays
            /// reachable from the static dictionary. Xamarin.Forms keeps subscribers through weak
            /// references and skips those already collected.
            /// </summary>
            public object Subscriber;
            public Action<object, object> Callback;
            public object Source;
        }

        static readonly object _lock = new object();
        static readonly Dictionary<(string, Type, Type), List<Subscription>> _subs = new Dictionary<(string, Type, Type), List<Subscription>>();

        static void Add(string message, Type sender, Type args, object subscriber, Action<object, object> callback, object source)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            lock (_lock)
            {
                var key = (message, sender, args);
                if (!_subs.TryGetValue(key, out var list)) _subs[key] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = subscriber, Callback = callback, Source = source });
            }
        }

        static void Deliver(string message, Type sender, Type args, object senderObj, object argObj)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            Subscription[] list;
            lock (_lock)
            {
                if (!_subs.TryGetValue((message, sender, args), out var l)) return;
                list = l.ToArray();
            }
            foreach (var s in list)
            {
                lock (_lock)
                {
                    // Skip subscribers removed by an earlier callback of this send.
                    if (!_subs.TryGetValue((message, sender, args), out var now) || !now.Contains(s)) continue;
                }
                if (s.Source != null && !ReferenceEquals(s.Source, senderObj)) continue;
                s.Callback(senderObj, argObj);
            }
        }

        static void Remove(string message, Type sender, Type args, object subscriber)
        {
            lock (_lock)
            {
                if (_subs.TryGetValue((message, sender, args), out var list))
                    list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
            }
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            Deliver(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            Deliver(message, typeof(TSender), null, sender, null);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(message, typeof(TSender), typeof(TArgs), subscriber, (s, a) => callback((TSender)s, (TArgs)a), source);

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add(message, typeof(TSender), null, subscriber, (s, a) => callback((TSender)s), source);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(message, typeof(TSender), typeof(TArgs), subscriber);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove(message, typeof(TSender), null, subscriber);

        /// <summary>Drops every subscription (for tests that start a fresh app).</summary>
        public static void ClearSubscribers()
        {
            lock (_lock) _subs.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;
        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object _lock = new object();
        static readonly Dictionary<Type, Type> _implementations = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> _globalInstances = new Dictionary<Type, object>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (_lock)
            {
                if (_globalInstances.TryGetValue(typeof(T), out var single) && (fetchTarget == DependencyFetchTarget.GlobalInstance || !_implementations.ContainsKey(typeof(T))))
                    return (T)single;
                if (!_implementations.TryGetValue(typeof(T), out var impl))
                {
                    impl = FindByAttribute(typeof(T));
                    if (impl == null) return null;
                    _implementations[typeof(T)] = impl;
                }
                if (fetchTarget == DependencyFetchTarget.NewInstance)
                    return (T)Activator.CreateInstance(impl, true);
                if (!_globalInstances.TryGetValue(typeof(T), out var instance))
                    _globalInstances[typeof(T)] = instance = Activator.CreateInstance(impl, true);
                return (T)instance;
            }
        }

        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
            => Get<T>(fallbackFetchTarget);

        public static void Register<T>() where T : class
        {
            lock (_lock) _implementations[typeof(T)] = typeof(T);
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (_lock)
            {
                _implementations[typeof(T)] = typeof(TImpl);
                _globalInstances.Remove(typeof(T));
            }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (_lock) _globalInstances[typeof(T)] = instance;
        }

        /// <summary>Forgets every registration (for tests that start a fresh app).</summary>
        public static void Reset()
        {
            lock (_lock)
            {
                _implementations.Clear();
                _globalInstances.Clear();
            }
        }

        static Type FindByAttribute(Type service)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                IEnumerable<DependencyAttribute> attrs;
                try { attrs = asm.GetCustomAttributes<DependencyAttribute>(); }
                catch { continue; }
                foreach (var a in attrs)
                    if (a.Implementor != null && service.IsAssignableFrom(a.Implementor)) return a.Implementor;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportFontAttribute : Attribute
    {
        public ExportFontAttribute(string fontFileName) => FontFileName = fontFileName;
        public string FontFileName { get; }
        public string Alias { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }
}

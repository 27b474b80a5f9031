// Stand-in for the phone: boots the app as Android does and acts on its screen as a finger would (the device's logic; Program.cs is its console).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Drarotor.Device
{
    /// <summary>
    /// The phone with the app on it. Every member runs on the thread that called <see cref="Boot"/> (the app's main thread);
    /// the app's queued main-thread work runs only inside <see cref="Do"/>, <see cref="RunUntilIdle"/> and <see cref="WaitFor"/>.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        /// <summary>The commands (what <c>help</c> prints).</summary>
        public static readonly string Help = string.Join(Environment.NewLine,
            "tap <id> | tap <list-id> <n>   tap a tappable view (a check box or switch toggles) | the n-th item of a list",
            "type <id> <text> | enter <id>  type into an entry | the keyboard's Done on it",
            "pick <list-id> <n>             select the n-th item of a list",
            "refresh <id>                   pull to refresh",
            "back                           the phone's back button",
            "links | link <n|url>           the links of the web view on the screen | follow one (or a link to an address typed)",
            "pin <n>                        tap the n-th pin of the map",
            "notifications | open <n>       the posted notifications | open one",
            "sleep | resume                 send the app to the background | bring it back",
            "wait [seconds]                 let time pass (default 1)",
            "screen | help | quit           print the screen | this | leave the app and end",
            "An id is the element's x:Name, else #n as shown (#7 or 7).");

        const string Usage = "tap | type | enter | pick | refresh | back | links | link | pin | notifications | open | sleep | resume | wait | screen | help | quit";
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300), MaxBusy = TimeSpan.FromSeconds(30);

        readonly Activity first;
        readonly WebLinks web = new WebLinks();
        bool disposed;

        Phone(Activity activity) { first = activity; }

        /// <summary>
        /// Sets DRAROTOR_API_URL / DRAROTOR_DEVICE_DIR when given, resets the static state a previous phone left in this process,
        /// installs the other apps named by their address schemes (e.g. a bank's "bank100000000111"; none when not given),
        /// launches MainActivity on the calling thread (it becomes the main thread) and runs until the app is idle.
        /// </summary>
        public static Phone Boot(string apiUrl = null, string deviceDir = null, params string[] apps)
        {
            if (apiUrl != null)
                Environment.SetEnvironmentVariable("DRAROTOR_API_URL", apiUrl);
            if (deviceDir != null)
                Environment.SetEnvironmentVariable("DRAROTOR_DEVICE_DIR", Path.GetFullPath(deviceDir));
            Looper.MainLooper.Clear();
            NotificationCenter.Clear();
            MessagingCenter.ClearSubscribers();
            DependencyService.Reset();
            PopupNavigation.Reset();
            Xamarin.Forms.Application.Current = null;
            lock (Android.App.Application.StartedIntents)
                Android.App.Application.StartedIntents.Clear();
            ToastRecorder.Clear();
            Android.Content.PM.PackageManager.InstalledSchemes.Clear();
            foreach (var app in apps)
                Android.Content.PM.PackageManager.InstalledSchemes.Add(app);
            HttpWatch.Start();
            var phone = new Phone(Activity.Launch<drarotor.pawn.Droid.MainActivity>());
            phone.StartScreen = phone.Screen();
            phone.RunUntilIdle();
            return phone;
        }

        /// <summary>The screen right after the launch, before the app's start-up work ran (the splash a user sees first).</summary>
        public string StartScreen { get; private set; }

        Activity Activity => Android.App.Application.CurrentActivity ?? first;

        ScreenText Render() => ScreenText.Build(Xamarin.Forms.Application.Current, Activity.State != ActivityState.Resumed);

        /// <summary>The screen as text: the notifications count, the page shown, the popups above it (or that the app is in the background).</summary>
        public string Screen() => Render().ToString();

        /// <summary>Runs the app's queued main-thread work until nothing has been posted for 300 ms and no HTTP request of the
        /// app has been waiting for or reading its answer in that time (at most 30 s).</summary>
        public void RunUntilIdle()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.Elapsed < MaxBusy)
            {
                Looper.MainLooper.RunUntilIdle(Quiet, MaxBusy - clock.Elapsed);
                if (HttpWatch.InFlight > 0)
                    Looper.MainLooper.RunUntil(() => HttpWatch.InFlight == 0, MaxBusy - clock.Elapsed);
                else if (HttpWatch.SinceLastChange >= Quiet && !web.LoadNew(Pages().SelectMany(Descendants).OfType<WebView>().ToList()))
                    return;
            }
        }

        /// <summary>Runs the main queue until <paramref name="condition"/> holds; false when the timeout (default 15 s) passes first.</summary>
        public bool WaitFor(Func<bool> condition, TimeSpan? timeout = null)
            => Looper.MainLooper.RunUntil(condition, timeout ?? TimeSpan.FromSeconds(15));

        /// <summary>The page the user sees on top: the top popup, else the top modal page, else the navigation's current page, else MainPage.</summary>
        public Page CurrentPage => Pages().FirstOrDefault();

        /// <summary>The URIs the app opened so far (links, store, dialer, mail), oldest first.</summary>
        public IReadOnlyList<string> Opened
        {
            get
            {
                lock (Android.App.Application.StartedIntents)
                    return Android.App.Application.StartedIntents.Where(i => i.Data != null).Select(i => i.Data.ToString()).ToList();
            }
        }

        /// <summary>The toasts the app showed so far, oldest first.</summary>
        public IReadOnlyList<string> Toasts => ToastRecorder.Messages;

        /// <summary>The element with this x:Name: the one the screen shows under that id, else on the pages top first (a shown
        /// one before a hidden one); null if none.</summary>
        public T Find<T>(string name) where T : class
        {
            if (Render().Ids.TryGetValue(name, out var shown) && shown is T onScreen)
                return onScreen;
            foreach (var page in Pages())
            {
                var named = Descendants(page).Where(e => e.StyleId == name && e is T).ToList();
                if ((named.FirstOrDefault(ScreenText.IsShown) ?? named.FirstOrDefault() ?? page.FindByName(name)) is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// One command as typed (see <see cref="Help"/>), then runs until the app is idle. Returns the screen; for <c>links</c>,
        /// <c>notifications</c> and <c>help</c>, their listing. Throws ArgumentException on a bad command or an id not on the screen.
        /// </summary>
        public string Do(string command)
        {
            var words = (command ?? "").Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "", arg = words.ElementAtOrDefault(1), rest = words.ElementAtOrDefault(2);
            var screen = Render();
            string output = null;
            switch (verb)
            {
                case "tap": Tap(screen, arg, rest); break;
                case "type":
                    var input = Get<InputView>(screen, arg, "type <id> <text>");
                    if (input.IsEnabled && !input.IsReadOnly && input.Focus())
                    {
                        input.Text = rest ?? "";
                        input.Unfocus();
                    }
                    break;
                case "enter":
                    var done = Get<InputView>(screen, arg, "enter <id>");
                    (done as Entry)?.SendCompleted();
                    (done as Editor)?.SendCompleted();
                    break;
                case "pick":
                    var (item, _, list) = Item(screen, arg, rest, "pick <list-id> <n>");
                    if (list is ListView listView)
                        listView.SendItemTapped(item);
                    else
                        ((SelectableItemsView)list).SelectedItem = item;
                    break;
                case "refresh":
                    var pulled = Get<Element>(screen, arg, "refresh <id>");
                    if (pulled is RefreshView refreshView)
                        refreshView.IsRefreshing = true;
                    else if (pulled is ListView refreshList && refreshList.IsPullToRefreshEnabled)
                        refreshList.SendRefreshing();
                    else
                        throw new ArgumentException("'" + arg + "' can't be pulled to refresh; usage: refresh <id>");
                    break;
                case "back": Activity.PerformBackPressed(); break;
                case "links": output = web.List(screen); break;
                case "link": web.Follow(screen, arg); break;
                case "pin": screen.Pins[Number(arg, "pin <n>", screen.Pins.Count) - 1].SendMarkerClick(); break;
                case "notifications":
                    var shade = NotificationCenter.Posted.Select((p, i) => (i + 1) + ": " + p.Notification.ContentTitle + " — "
                                                                          + (p.Notification.BigText ?? p.Notification.ContentText));
                    output = shade.Any() ? string.Join(Environment.NewLine, shade) : "(no notifications)";
                    break;
                case "open":
                    var posted = NotificationCenter.Posted;
                    if (!NotificationCenter.Open(posted[Number(arg, "open <n>", posted.Count) - 1].Id))
                        throw new ArgumentException("notification " + arg + " opens nothing");
                    break;
                case "sleep": case "quit": Activity.MoveToBackground(); break;
                case "resume": Activity.MoveToForeground(); break;
                case "wait":
                    double seconds = 1;
                    if (arg != null && (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0))
                        throw new ArgumentException("usage: wait [seconds]");
                    Looper.MainLooper.RunUntil(() => false, TimeSpan.FromSeconds(seconds));
                    break;
                case "screen": break;
                case "help": return Help;
                default: throw new ArgumentException("usage: " + Usage);
            }
            RunUntilIdle();
            return output ?? Screen();
        }

        /// <summary>Ends the app's process (no Sleep, no callbacks); the main queue and its SynchronizationContext go with it.</summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            // The app's process ends: no callbacks, and what the app would still post to its main thread is lost.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        IEnumerable<Page> Pages()
        {
            var app = Xamarin.Forms.Application.Current;
            var pages = PopupNavigation.Instance.PopupStack.Reverse<Page>();
            return app?.MainPage == null ? pages : pages.Concat(app.ModalStack.Reverse()).Append(ScreenText.BasePage(app));
        }

        static IEnumerable<Element> Descendants(Element root)
            => root.LogicalChildren.ToList().SelectMany(c => Descendants(c).Prepend(c));

        internal static T Get<T>(ScreenText screen, string id, string usage) where T : class
        {
            id = IdOf(id, usage);
            if (!screen.Ids.TryGetValue(id, out var element))
                throw new ArgumentException("no '" + id + "' on the screen (" + string.Join(", ", screen.Shown) + "); usage: " + usage);
            return element as T ?? throw new ArgumentException("'" + id + "' is a " + element.GetType().Name + "; usage: " + usage);
        }

        static string IdOf(string id, string usage)
            => id == null ? throw new ArgumentException("usage: " + usage) : id.All(char.IsDigit) ? "#" + id : id;

        internal static int Number(string text, string usage, int max = int.MaxValue)
        {
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var n) || n < 1)
                throw new ArgumentException("usage: " + usage);
            return n <= max ? n : throw new ArgumentException("there are " + max + "; usage: " + usage);
        }

        static (object Item, Element View, Element List) Item(ScreenText screen, string listId, string number, string usage)
        {
            var list = Get<Element>(screen, listId, usage);
            if (!screen.Lists.TryGetValue(IdOf(listId, usage), out var entries))
                throw new ArgumentException("'" + listId + "' is not a list; usage: " + usage);
            var (item, view) = entries[Number(number, usage, entries.Count) - 1];
            return (item, view, list);
        }

        static void Tap(ScreenText screen, string id, string number)
        {
            const string usage = "tap <id> | tap <list-id> <n>";
            if (number != null)
            {
                // A finger on a list item lands on the tappable view it shows, else on the row itself.
                var (item, view, list) = Item(screen, id, number, usage);
                var target = Descendants(view).Prepend(view).OfType<View>().FirstOrDefault(v => DeviceInput.IsTappable(v) && ScreenText.IsShown(v));
                if (target != null)
                    DeviceInput.Tap(target);
                else if (list is ListView listView)
                    listView.SendItemTapped(item);
                else if (list is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                    selectable.SelectedItem = item;
                return;
            }
            var element = Get<Element>(screen, id, usage);
            if (element is CheckBox box)
                box.IsChecked = box.IsEnabled ? !box.IsChecked : box.IsChecked;
            else if (element is Switch toggle)
                toggle.IsToggled = toggle.IsEnabled ? !toggle.IsToggled : toggle.IsToggled;
            else if (element is View view && DeviceInput.IsTappable(view))
                DeviceInput.Tap(view);
            else
                throw new ArgumentException("'" + id + "' is not tappable; usage: " + usage);
        }
    }
}

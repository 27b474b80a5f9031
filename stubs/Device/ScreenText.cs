// Stand-in for the phone: its screen, the app's visible pages written as text, with an id beside each element a finger can act on.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Drarotor.Device
{
    /// <summary>One rendering of the screen: its lines, and what each id, list, pin and web view shown on it stands for.</summary>
    sealed class ScreenText
    {
        public readonly List<string> Lines = new List<string>();
        public readonly Dictionary<string, Element> Ids = new Dictionary<string, Element>();
        public readonly Dictionary<string, List<(object Item, Element View)>> Lists = new Dictionary<string, List<(object, Element)>>();
        public readonly List<Pin> Pins = new List<Pin>();
        public readonly List<WebView> WebViews = new List<WebView>();
        public readonly List<string> Shown = new List<string>();   // the class names of the pages shown in full, for messages
        readonly Dictionary<string, (Element Owner, int Depth)> names = new Dictionary<string, (Element, int)>();
        int unnamed;

        public override string ToString() => string.Join(Environment.NewLine, Lines);

        /// <summary>The notifications count, then the page the user sees (the pages it covers by their header only), then the popups.</summary>
        public static ScreenText Build(Xamarin.Forms.Application app, bool inBackground)
        {
            var s = new ScreenText();
            if (NotificationCenter.Posted.Count > 0)
                s.Lines.Add("Уведомления: " + NotificationCenter.Posted.Count);
            if (inBackground || app?.MainPage == null)
            {
                s.Lines.Add(inBackground ? "(the app is in the background: resume, or open a notification)" : "(blank screen)");
                return s;
            }
            var pages = app.ModalStack.Prepend(BasePage(app)).ToList();
            var popups = PopupNavigation.Instance.PopupStack;
            foreach (var page in popups.Prepend(pages.Last()))
                s.ClaimNames(page, 0);
            for (int i = 0; i < pages.Count - 1; i++)
                s.Lines.Add(Header(pages[i], (i > 0 ? " (modal)" : "") + " (covered)"));
            s.ShowPage(pages.Last(), pages.Count > 1 ? " (modal)" : "");
            foreach (var popup in popups)
                s.ShowPage(popup, " (popup)");
            return s;
        }

        /// <summary>The page under the modal pages: the NavigationPage's current page, else MainPage.</summary>
        public static Page BasePage(Xamarin.Forms.Application app) => app.MainPage is NavigationPage np ? np.CurrentPage ?? np : app.MainPage;

        /// <summary>Whether a finger could see the element: neither it nor an ancestor is hidden.</summary>
        public static bool IsShown(Element e)
        {
            for (; e != null && !(e is Xamarin.Forms.Application); e = e.Parent)
                if (e is VisualElement ve && IsHidden(ve))
                    return false;
            return true;
        }

        // Hidden: IsVisible false, or slid off screen. The stand-in sizes pages only, so MainPage, which slides its inactive
        // tabs by _content.Width, moves them by 1 (Width is -1): a translation of at least the parent's size (any, when the
        // parent has none) or beyond ±1000 counts as off screen. Opacity is not used: the app sets 0 only to fade a list in.
        static bool IsHidden(VisualElement ve)
        {
            var parent = ve.Parent as VisualElement;
            return !ve.IsVisible || OffScreen(ve.TranslationX, parent?.Width ?? -1) || OffScreen(ve.TranslationY, parent?.Height ?? -1);
        }

        static bool OffScreen(double t, double size) => t != 0 && (Math.Abs(t) >= 1000 || Math.Abs(t) >= size);

        static string Header(Page page, string tag)
            => "== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " «" + page.Title + "»") + tag + " ==";

        void ShowPage(Page page, string tag)
        {
            Shown.Add(page.GetType().Name);
            Lines.Add(Header(page, tag));
            foreach (var child in Children(page))
                Walk(child, 0);
        }

        void Add(int depth, string line) => Lines.Add(new string(' ', depth * 2) + line);

        // A name used twice on the screen (a view's x:Name repeated by the page holding it) belongs to the shallowest
        // element, so that the page's own names stay the same whichever view it shows; the other gets a number.
        void ClaimNames(Element e, int depth)
        {
            if (e is VisualElement ve && IsHidden(ve))
                return;
            if (!string.IsNullOrEmpty(e.StyleId) && (!names.TryGetValue(e.StyleId, out var held) || depth < held.Depth))
                names[e.StyleId] = (e, depth);
            foreach (var child in e.LogicalChildren.ToList())
                ClaimNames(child, depth + 1);
        }

        string Id(Element e)
        {
            var name = e.StyleId;
            var id = !string.IsNullOrEmpty(name) && !name.StartsWith("#") && !Ids.ContainsKey(name)
                     && (!names.TryGetValue(name, out var held) || held.Owner == e) ? name : "#" + ++unnamed;
            Ids[id] = e;
            return id;
        }

        static string Disabled(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

        static bool IsActionable(Element e)
            => e is InputView || e is CheckBox || e is Switch || e is WebView || e is Map || e is ItemsView || e is ListView
               || e is RefreshView || (e is View v && DeviceInput.IsTappable(v));

        void Walk(Element e, int depth)
        {
            if (e is VisualElement ve && IsHidden(ve))
                return;
            switch (e)
            {
                case InputView input:
                    var typed = string.IsNullOrEmpty(input.Text) ? "(" + input.Placeholder + ")" : "«" + OneLine(input.Text) + "»";
                    Add(depth, "[" + Id(input) + "] " + typed + Disabled(input));
                    return;
                case CheckBox box: Add(depth, "[" + Id(box) + "] [" + (box.IsChecked ? "x" : " ") + "]" + Disabled(box)); return;
                case Switch toggle: Add(depth, "[" + Id(toggle) + "] switch " + (toggle.IsToggled ? "on" : "off") + Disabled(toggle)); return;
                case ActivityIndicator busy: if (busy.IsRunning) Add(depth, "…"); return;
                case WebView web:
                    WebViews.Add(web);
                    Add(depth, "[" + Id(web) + "] WebView: " + (UrlOf(web) ?? "(nothing loaded)"));
                    return;
                case Map map:
                    foreach (var pin in map.LogicalChildren.OfType<Pin>())
                    {
                        Pins.Add(pin);
                        Add(depth, "Pin " + Pins.Count + ": " + pin.Label + " " + pin.Address + (pin.Position == map.VisibleRegion?.Center ? " (centre of the map)" : ""));
                    }
                    return;
                case ItemsView list:
                    var selected = (list as SelectableItemsView)?.SelectedItem;
                    ShowList(list, list.RealizedItems.Select(kv => (kv.Key, (Element)kv.Value, false)), selected, "", depth);
                    return;
                case ListView list:
                    var refresh = list.IsPullToRefreshEnabled ? " pull to refresh" + (list.IsRefreshing ? " …" : "") : "";
                    ShowList(list, list.RealizedCells.Select(c => (c.Item, (Element)c.Cell, c.IsGroupHeader)), list.SelectedItem, refresh, depth);
                    return;
                case Image image: if (image.Source != null && !image.Source.IsEmpty) Add(depth, ImageText(image)); return;
                case RefreshView pull: Add(depth, "[" + Id(pull) + "] pull to refresh" + (pull.IsRefreshing ? " …" : "")); break;
                case View view when DeviceInput.IsTappable(view): ShowTappable(view, depth); return;
                case Label label:
                    var text = Join(LabelParts(label, new List<(string, Element)>(), new List<string>()));
                    if (text.Length > 0)
                        Add(depth, text);
                    return;
            }
            foreach (var child in Children(e))
                Walk(child, depth);
        }

        // Tree order, except that a grid's children go by their bottom row, then column: top to bottom as the grid places them
        // (MainPage adds its tabs after the tab bar below them); an overlay spanning the rows stays after what it covers.
        static List<Element> Children(Element e)
            => e is Grid
                ? e.LogicalChildren.OrderBy(c => Grid.GetRow(c) + Math.Max(1, Grid.GetRowSpan(c)) - 1).ThenBy(c => Grid.GetColumn(c)).ToList()
                : e.LogicalChildren.ToList();

        // [id texts inside], then the elements inside it that can be acted on by themselves, one level deeper.
        void ShowTappable(View view, int depth)
        {
            var inner = new List<Element>();
            var texts = new List<(string, Element)>();
            var icons = new List<string>();
            Collect(view, inner, texts, icons);
            var text = Join(texts);
            if (text.Length == 0 && icons.Count > 0)
                text = "(icon " + string.Join(" ", icons) + ")";
            Add(depth, "[" + Id(view) + (text.Length > 0 ? " " + text : "") + "]" + Disabled(view));
            foreach (var e in inner)
                Walk(e, depth + 1);
        }

        static void Collect(Element e, List<Element> inner, List<(string, Element)> texts, List<string> icons)
        {
            if (e is Label label)
                LabelParts(label, texts, icons);
            else if (e is Image image && image.Source != null)
                texts.Add(("(" + ImageText(image) + ")", image.Parent));
            else if (e is Button button && !string.IsNullOrWhiteSpace(button.Text))
                texts.Add((OneLine(button.Text), button.Parent));
            foreach (var child in Children(e).Where(c => !(c is VisualElement ve && IsHidden(ve))))
            {
                if (IsActionable(child))
                    inner.Add(child);
                else
                    Collect(child, inner, texts, icons);
            }
        }

        // "[list] (empty)" and its EmptyView, or one "list n: what the item shows" per item (its lines below when more than one).
        void ShowList(Element list, IEnumerable<(object Item, Element View, bool IsHeader)> items, object selected, string note, int depth)
        {
            var id = Id(list);
            var entries = Lists[id] = new List<(object, Element)>();
            var all = items.ToList();
            if (all.Count == 0 || note.Length > 0)
                Add(depth, "[" + id + "]" + (all.Count == 0 ? " (empty)" : "") + note);
            if (all.Count == 0)
                foreach (var child in list.LogicalChildren.ToList())
                    Walk(child, depth + 1);
            foreach (var (item, view, isHeader) in all)
            {
                if (isHeader)
                {
                    Walk(view, depth);
                    continue;
                }
                entries.Add((item, view));
                int at = Lines.Count;
                Walk(view, depth + 1);
                var own = Lines.GetRange(at, Lines.Count - at);
                Lines.RemoveRange(at, own.Count);
                var head = id + " " + entries.Count + ":" + (selected != null && Equals(item, selected) ? " (selected)" : "");
                Add(depth, own.Count == 1 ? head + " " + own[0].Trim() : head);
                if (own.Count != 1)
                    Lines.AddRange(own);
            }
        }

        // An image as an eye takes it: a PNG by its size (from its header), else by where it comes from; and its rotation.
        static string ImageText(Image image)
        {
            var what = image.Source.ToString();
            try
            {
                using var stream = (image.Source as StreamImageSource)?.Stream(default).GetAwaiter().GetResult();
                var head = new byte[24];
                if (stream != null && stream.ReadAtLeast(head, 24, false) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                    what = "PNG " + BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(16)) + "×" + BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(20));
            }
            catch (Exception) { }
            return "Image: " + what + (image.Rotation != 0 ? ", rotated " + image.Rotation + "°" : "");
        }

        public static string UrlOf(WebView web) => (web.Source as UrlWebViewSource)?.Url;

        // The app's icon font draws glyphs, not words: they count only when a tappable view shows nothing else.
        static bool IsIcon(string fontFamily) => fontFamily != null && fontFamily.StartsWith("Glyphter", StringComparison.Ordinal);

        static List<(string Text, Element Parent)> LabelParts(Label label, List<(string, Element)> texts, List<string> icons)
        {
            var spans = label.FormattedText?.Spans.Select(s => (s.Text, s.FontFamily)) ?? new[] { (label.Text, label.FontFamily) };
            var text = "";
            foreach (var (part, font) in spans)
            {
                if (!IsIcon(font))
                    text += part;
                else if (!string.IsNullOrWhiteSpace(part))
                    icons.Add(part.Trim());
            }
            if (label.TextType == TextType.Html)
                text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            text = OneLine(text);
            if (text.Trim().Length > 0)
                texts.Add((text, label.Parent));
            return texts;
        }

        // Texts side by side in a horizontal stack without spacing read as one ("Бонусы: " "1 500" ".50"); others get a space between.
        static string Join(List<(string Text, Element Parent)> parts)
        {
            var line = "";
            for (int i = 0; i < parts.Count; i++)
            {
                var glued = i > 0 && parts[i].Parent == parts[i - 1].Parent && parts[i].Parent is StackLayout stack
                            && stack.Orientation == StackOrientation.Horizontal && stack.Spacing == 0;
                if (i > 0 && !glued && !line.EndsWith(" ") && !parts[i].Text.StartsWith(" "))
                    line += " ";
                line += parts[i].Text;
            }
            return line.Trim();
        }

        static string OneLine(string text) => (text ?? "").Replace("\r", "").Replace('\n', ' ');
    }
}

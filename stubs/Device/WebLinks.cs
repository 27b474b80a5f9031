// Stand-in for the phone: the web view's browser, reduced to its links: fetches the shown page over HTTP, lists its
// <a href> links and follows one as a web view would (Navigating, which may cancel, then the load and Navigated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Drarotor.Device
{
    sealed class WebLinks
    {
        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly Regex Anchor = new Regex("<a\\s[^>]*?href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        readonly HashSet<string> followed = new HashSet<string>();   // addresses the device itself loaded into a web view
        readonly ConditionalWeakTable<WebView, WebViewSource> loaded = new ConditionalWeakTable<WebView, WebViewSource>();

        /// <summary>The pages the app set on its web views load, as in a web view: Navigating (which may cancel), then Navigated.</summary>
        public bool LoadNew(IEnumerable<WebView> views)
        {
            var any = false;
            foreach (var view in views)
            {
                var source = view.Source;
                if (source == null || (loaded.TryGetValue(view, out var last) && last == source))
                    continue;
                loaded.AddOrUpdate(view, source);
                any = true;
                var url = (source as UrlWebViewSource)?.Url;
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                view.SendNavigating(navigating);
                if (!navigating.Cancel)
                    view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
            }
            return any;
        }

        public string List(ScreenText screen)
        {
            var view = Shown(screen);
            var lines = new List<string> { "WebView: " + (ScreenText.UrlOf(view) ?? "(nothing loaded)") };
            var links = Links(view, out var error);
            if (links == null)
                lines.Add(error);
            else
                lines.AddRange(links.Count == 0 ? new[] { "(no links)" } : links.Select((l, i) => (i + 1) + ": " + l.Text + " → " + l.Url));
            return string.Join(Environment.NewLine, lines);
        }

        public void Follow(ScreenText screen, string n)
        {
            var view = Shown(screen);
            // An address typed in place of a link: a link of a page that can't be loaded here (the company's site).
            var url = Uri.TryCreate(n, UriKind.Absolute, out var typed) && (typed.Scheme == Uri.UriSchemeHttp || typed.Scheme == Uri.UriSchemeHttps) ? n : null;
            if (url == null)
            {
                var links = Links(view, out var error) ?? throw new ArgumentException(error);
                url = links[Phone.Number(n, "link <n|url>", links.Count) - 1].Url;
            }
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            view.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            followed.Add(url);
            // The page loads, when the device can reach it (a page of the server on this machine).
            if (Uri.TryCreate(url, UriKind.Absolute, out var target) && target.IsLoopback)
                try { Task.Run(() => Http.GetAsync(target)).GetAwaiter().GetResult().Dispose(); }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { }
            loaded.AddOrUpdate(view, source);
            view.Source = source;
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }

        static WebView Shown(ScreenText screen) => screen.WebViews.FirstOrDefault() ?? throw new ArgumentException("no web view on the screen");

        // Null (with the reason) when the page can't be loaded: only loopback addresses, and the http(s) addresses the app set, are fetched.
        List<(string Text, string Url)> Links(WebView view, out string error)
        {
            error = null;
            var url = (view.Source as UrlWebViewSource)?.Url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                || (!uri.IsLoopback && followed.Contains(url)))
            {
                error = (url ?? "(nothing)") + " can't be loaded here";
                return null;
            }
            string html;
            try
            {
                html = Task.Run(() => Http.GetStringAsync(uri)).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                error = url + " can't be loaded: " + e.Message;
                return null;
            }
            return Anchor.Matches(html).Select(m =>
            {
                var href = WebUtility.HtmlDecode(m.Groups[1].Value);
                var text = WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", ""));
                return (Regex.Replace(text, "\\s+", " ").Trim(), Uri.TryCreate(uri, href, out var full) ? full.AbsoluteUri : href);
            }).ToList();
        }
    }
}

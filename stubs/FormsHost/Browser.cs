// Stands in for the device and the Xamarin.Forms Android platform: the browser behind WebView. A page is fetched
// through the server, redirects are followed one by one with Navigating/Navigated for each address, and the page
// shows as its text; the first form of a page can be submitted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FormsHost
{
    sealed class WebPage
    {
        public object Source;
        public string Url, Address, Html = "", SourceHtml;
        public List<string> Lines = new List<string>();
        public int Generation;
    }

    sealed class Browser
    {
        static readonly Uri Blank = new Uri("http://localhost/");
        /// <summary>
        /// Scripts, styles, the head and comments are dropped before the text is taken, so nothing
        /// runs or is styled, unlike a device WebView, which runs page scripts.
        /// </summary>
        static readonly Regex Drop = new Regex(@"<(script|style|head)\b.*?</\1\s*>|<!--.*?-->", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Block = new Regex(@"<\s*(br|/?p|/?div|/?h[1-6]|/?li|/?tr|/?table|/?form|/?ul|/?ol|/?section|/?header|/?footer|hr|/?option|/?label|/?button)\b[^>]*>", RegexOptions.IgnoreCase);
        static readonly Regex Tag = new Regex(@"<[^>]*>");
        static readonly Regex Attr = new Regex(@"([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");
        static readonly Regex Form = new Regex(@"<form\b([^>]*)>(.*?)</form\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Field = new Regex(@"<(input)\b([^>]*)>|<(textarea)\b([^>]*)>(.*?)</textarea\s*>|<(select)\b([^>]*)>(.*?)</select\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Option = new Regex(@"<option\b([^>]*)>([^<]*)", RegexOptions.IgnoreCase);

        readonly ConditionalWeakTable<WebView, WebPage> pages = new ConditionalWeakTable<WebView, WebPage>();
        readonly MainLoop loop;
        public readonly HttpClient Client;

        public Browser(string serverUrl, MainLoop loop)
        {
            this.loop = loop;
            Client = new HttpClient(new ServerHandler(serverUrl, followRedirects: false, cookies: new CookieContainer()));
        }

        /// <summary>What the web view shows; a new source starts loading it (on the main loop).</summary>
        public WebPage Show(WebView view)
        {
            var page = pages.GetOrCreateValue(view);
            var source = view.Source;
            var url = (source as UrlWebViewSource)?.Url;
            var html = (source as HtmlWebViewSource)?.Html;
            if (source == page.Source && url == page.Url && (html == null || html == page.SourceHtml)) return page;
            var generation = ++page.Generation;
            page.Source = source;
            page.Url = url;
            page.Address = url ?? (source as HtmlWebViewSource)?.BaseUrl;
            page.Html = html ?? "";
            page.SourceHtml = html;
            // The page shows as plain text lines, one per block, not as a laid-out page as a
            // device WebView draws it.
            page.Lines = TextLines(page.Html);
            if (!string.IsNullOrEmpty(url))
            {
                page.Lines = new List<string> { "(loading)" };
                loop.Post(() => _ = Navigate(view, page, generation, HttpMethod.Get, url, null));
            }
            return page;
        }

        async Task Navigate(WebView view, WebPage page, int generation, HttpMethod method, string url, HttpContent body)
        {
            var controller = (IWebViewController)view;
            for (var hop = 0; hop < 20; hop++)
            {
                var source = new UrlWebViewSource { Url = url };
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
                controller.SendNavigating(navigating);
                if (navigating.Cancel || generation != page.Generation) return;
                var address = new Uri(Blank, url);
                HttpResponseMessage response;
                string html;
                try
                {
                    response = await Client.SendAsync(new HttpRequestMessage(method, address) { Content = body });
                    html = await response.Content.ReadAsStringAsync();
                }
                catch (Exception e)
                {
                    if (generation != page.Generation) return;
                    // A failed load shows one "(cannot load: …)" line with the exception's
                    // message, not the error page that Android's WebView shows.
                    Set(page, url, "", new List<string> { "(cannot load: " + e.GetBaseException().Message + ")" });
                    controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Failure));
                    return;
                }
                if (generation != page.Generation) return;
                var status = (int)response.StatusCode;
                var location = response.Headers.Location;
                Set(page, url, html, TextLines(html));
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url,
                    status < 400 ? WebNavigationResult.Success : WebNavigationResult.Failure));
                if (status < 300 || status >= 400 || location == null || generation != page.Generation) return;
                url = new Uri(address, location).ToString();
                method = HttpMethod.Get;
                body = null;
            }
        }

        static void Set(WebPage page, string address, string html, List<string> lines)
        {
            page.Address = address;
            page.Html = html;
            page.Lines = lines;
        }

        /// <summary>Submits the first form of the page with its own fields, overridden by the given ones.</summary>
        public string Submit(WebView view, IEnumerable<KeyValuePair<string, string>> given)
        {
            var page = pages.GetOrCreateValue(view);
            var form = Form.Match(page.Html);
            if (!form.Success) return "the page has no form";
            var attributes = Attributes(form.Groups[1].Value);
            var fields = Fields(form.Groups[2].Value);
            foreach (var pair in given)
            {
                fields.RemoveAll(f => f.Key == pair.Key);
                fields.Add(pair);
            }
            attributes.TryGetValue("action", out var action);
            var target = new Uri(new Uri(Blank, page.Address ?? ""), WebUtility.HtmlDecode(action ?? ""));
            var generation = ++page.Generation;
            if (attributes.TryGetValue("method", out var method) && method.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                var query = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                _ = Navigate(view, page, generation, HttpMethod.Get, new UriBuilder(target) { Query = query }.Uri.ToString(), null);
            }
            else
                _ = Navigate(view, page, generation, HttpMethod.Post, target.ToString(), new FormUrlEncodedContent(fields));
            return null;
        }

        /// <summary>One line about the first form of the page: where it goes and its field names.</summary>
        public static string FormLine(WebPage page)
        {
            var form = Form.Match(page.Html);
            if (!form.Success) return null;
            var attributes = Attributes(form.Groups[1].Value);
            attributes.TryGetValue("method", out var method);
            attributes.TryGetValue("action", out var action);
            return "(form " + (method ?? "post").ToUpperInvariant() + " " + WebUtility.HtmlDecode(action ?? "") + ": "
                + string.Join(", ", Fields(form.Groups[2].Value).Select(f => f.Key + "=" + f.Value)) + ")";
        }

        static List<KeyValuePair<string, string>> Fields(string form)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (Match m in Field.Matches(form))
            {
                var a = Attributes(m.Groups[2].Value + m.Groups[4].Value + m.Groups[7].Value);
                if (!a.TryGetValue("name", out var name)) continue;
                a.TryGetValue("type", out var type);
                type = (type ?? "text").ToLowerInvariant();
                // Submit and button inputs are left out, so the name and value of the button that
                // submits are never sent, unlike a browser, which includes the submitter. File
                // inputs are also skipped, so no file is uploaded.
                if (type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file") continue;
                if ((type == "checkbox" || type == "radio") && !a.ContainsKey("checked")) continue;
                string value;
                if (m.Groups[3].Success) value = WebUtility.HtmlDecode(m.Groups[5].Value);
                else if (m.Groups[6].Success)
                {
                    var options = Option.Matches(m.Groups[8].Value).Cast<Match>().ToList();
                    var chosen = options.FirstOrDefault(o => Attributes(o.Groups[1].Value).ContainsKey("selected")) ?? options.FirstOrDefault();
                    if (chosen == null) continue;
                    value = Attributes(chosen.Groups[1].Value).TryGetValue("value", out var v) ? v : WebUtility.HtmlDecode(chosen.Groups[2].Value.Trim());
                }
                else value = a.TryGetValue("value", out var v) ? v : (type == "checkbox" ? "on" : "");
                fields.Add(new KeyValuePair<string, string>(name, value));
            }
            return fields;
        }

        static Dictionary<string, string> Attributes(string text)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Attr.Matches(text))
                result[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
            foreach (var word in Regex.Replace(Attr.Replace(text, " "), @"[/\s]+", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                result.TryAdd(word, "");
            return result;
        }

        /// <summary>The text of a page: tags stripped, one line per block.</summary>
        public static List<string> TextLines(string html)
        {
            var text = Tag.Replace(Block.Replace(Drop.Replace(html ?? "", " "), "\n"), " ");
            return WebUtility.HtmlDecode(text).Split('\n')
                .Select(l => Regex.Replace(l, @"\s+", " ").Trim())
                .Where(l => l.Length > 0).ToList();
        }
    }
}

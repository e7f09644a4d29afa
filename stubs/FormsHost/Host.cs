// Stands in for the device and the Xamarin.Forms Android platform: starts the app headless on its main loop, and
// lets a person at a terminal (Run) or a test in the same process (Do, Screen) use it by typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public sealed partial class Host
    {
        public const string Help =
            "Commands (one a line; numbers are the [n] of the last screen):\n" +
            "  tap <text or n>            tap a button, item, tab, link text, switch, alert button\n" +
            "  type <input or n> = <text> type into an entry (found by placeholder, caption or number)\n" +
            "  pick <picker or n> = <item>  choose in a picker\n" +
            "  toggle <switch or n>       flip a switch or check box\n" +
            "  answer <button>            answer the open alert (ok/yes accept, cancel/no cancel)\n" +
            "  back                       the hardware back button\n" +
            "  scroll                     scroll the lists on screen to their end\n" +
            "  pull                       pull the list on screen down to refresh it\n" +
            "  submit <field>=<value>&... submit the first form of the shown web page\n" +
            "  show                       print the screen again\n" +
            "  quit                       leave the app\n";

        readonly MainLoop loop;
        readonly Browser browser;
        readonly List<object> alerts = new List<object>();
        readonly List<string> notes = new List<string>();
        readonly TextWriter output;
        bool stopped;
        Func<bool> settled;
        static Host current;

        /// <summary>The app, created on the main loop by Start.</summary>
        public Application App { get; private set; }
        /// <summary>True once the user quit or the app asked to quit.</summary>
        public bool Quit { get; private set; }

        /// <summary>The server the app talks to: the setting EVDEREL_SERVER, else http://127.0.0.1:5080.</summary>
        public static string ServerUrl => Environment.GetEnvironmentVariable("EVDEREL_SERVER") is string s && s.Length > 0 ? s : "http://127.0.0.1:5080";

        /// <summary>The HttpClient to give the app: every request goes to the server, path and query kept.</summary>
        public static HttpClient CreateHttpClient(string serverUrl = null) => new HttpClient(new ServerHandler(CheckServer(serverUrl)));

        static string CheckServer(string serverUrl)
        {
            var uri = new Uri(serverUrl ?? ServerUrl);
            if (!uri.IsLoopback) throw new ArgumentException("the server must be on this machine (loopback): " + uri);
            return uri.ToString();
        }

        Host(string serverUrl, TextWriter output)
        {
            this.output = output ?? Console.Out;
            loop = new MainLoop { Error = message => Note("[error] " + message), Frame = () => Render() };
            browser = new Browser(serverUrl, loop);
        }

        /// <summary>Sets up the device and the platform, creates the app on the main loop, starts it and waits until
        /// it is idle. A second Start in the same process stops the first host and resets what Forms keeps in statics.
        /// serverUrl null: the setting EVDEREL_SERVER.</summary>
        public static Host Start(string dataFolder, string serverUrl, Func<Application> createApp, TextWriter output = null)
        {
            serverUrl = CheckServer(serverUrl);
            current?.Stop();
            var host = current = new Host(serverUrl, output);
            Network.UseServer(serverUrl);
            Device.PlatformServices = new PlatformServices(host.loop, (uri, token) => host.browser.Client.GetStreamAsync(uri, token),
                uri => host.Note("[open] " + uri), () => host.Quit = true, dataFolder);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesStore(dataFolder));
            try
            {
                host.loop.Invoke(() =>
                {
                    Application.ClearCurrent();
                    typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
                    MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (page, args) => host.loop.Post(() => host.alerts.Add(args)));
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (page, args) => host.loop.Post(() => host.alerts.Add(args)));
                    // The app's short messages (an Android toast) are shown with the next screen.
                    MessagingCenter.Subscribe<Application, string>(host, "Toast", (app, message) => host.Note("[toast] " + message));
                    host.App = createApp();
                    Application.SetCurrentApplication(host.App);
                    host.App.SendStart();
                });
            }
            catch (Exception)
            {
                host.stopped = true;
                host.loop.Stop();
                throw;
            }
            host.WaitIdle();
            return host;
        }

        void Note(string line)
        {
            lock (notes) notes.Add(line);
        }

        string TakeNotes()
        {
            lock (notes)
            {
                var text = string.Concat(notes.Select(n => n + "\n"));
                notes.Clear();
                return text;
            }
        }

        /// <summary>What the current page shows, one line per element; tappable ones numbered [n].</summary>
        public string Screen() => TakeNotes() + loop.Invoke(() => Render().ToString());

        /// <summary>Runs one command on the main loop, waits until the app is idle and returns the screen (after any
        /// message and [open]/[error] notes). Not to be called on the main loop.</summary>
        public string Do(string command)
        {
            if (loop.IsMainThread) throw new InvalidOperationException("Do waits for the main loop: call it from another thread");
            if (stopped) return "the app has stopped\n";
            string message;
            try { message = loop.Invoke(() => Execute(command.Trim())); }
            catch (Exception e) { message = "[error] " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message; }
            if (Quit) return TakeNotes() + (message ?? "") + "\n";
            WaitIdle();
            // A refresh shows its spinner until the app ends it.
            for (var wait = System.Diagnostics.Stopwatch.StartNew(); settled != null && !loop.Invoke(settled) && wait.Elapsed < TimeSpan.FromSeconds(20); WaitIdle())
                Thread.Sleep(20);
            settled = null;
            return (message == null ? "" : message + "\n") + Screen();
        }

        /// <summary>The terminal: prints the help and the first screen, then runs each line of input as a command
        /// (echoed as "> command") and prints the screen, until quit or the end of input; then stops the app.</summary>
        public void Run(TextReader input)
        {
            output.Write(Help + "\n" + Screen());
            output.Flush();
            string line;
            while (!Quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                output.Write("> " + line.Trim() + "\n" + Do(line));
                output.Flush();
            }
            Stop();
        }

        /// <summary>Sends the app to sleep (as leaving it does: Application.Properties get saved), ends the main loop
        /// and its timers.</summary>
        public void Stop()
        {
            if (stopped) return;
            try
            {
                loop.Invoke(() => App?.SendSleep());
                WaitIdle();
            }
            catch (Exception) { }
            stopped = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            loop.Stop();
        }

        /// <summary>Waits until the main queue is empty and no HTTP request is in flight for 300 ms (20 s at most).</summary>
        void WaitIdle()
        {
            var total = System.Diagnostics.Stopwatch.StartNew();
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (total.Elapsed < TimeSpan.FromSeconds(20))
            {
                if (loop.Busy || Network.InFlight > 0) quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 300) return;
                Thread.Sleep(20);
            }
            Note("[busy] the app is still working after 20 s");
        }

        // The commands, on the main loop. Each answers a message, or null.
        string Execute(string command)
        {
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            var (what, value) = Split(rest);
            var s = Render();
            switch (verb)
            {
                case "tap":
                    return Tap(s, rest);
                case "type":
                    var input = Find(s, what, l => l.Element is InputView);
                    if (input == null) return "no input matches '" + what + "'";
                    ((InputView)input.Element).Text = value;
                    return null;
                case "pick":
                    return Pick(Find(s, what, l => l.Element is Picker || l.Element is DatePicker), what, value);
                case "toggle":
                    var toggle = Find(s, rest, l => l.Element is Switch || l.Element is CheckBox);
                    return toggle == null ? "no switch matches '" + rest + "'" : TapAction(s, toggle)();
                case "answer":
                    return alerts.Count == 0 ? "no alert is open" : Answer(alerts[alerts.Count - 1], rest);
                case "back":
                    return Back(s);
                case "scroll":
                    // The last items come into view: each list past its threshold asks for more, as on the device.
                    var lists = s.Items.Values.Select(i => i.Owner).OfType<ItemsView>().Distinct().Where(l => l.RemainingItemsThreshold >= 0).ToList();
                    lists.ForEach(l => l.SendRemainingItemsThresholdReached());
                    return lists.Count == 0 ? "no list to scroll" : null;
                case "pull":
                    var refresh = s.Lines.Where(l => l.Element != null).SelectMany(l => Ancestors(s, l.Element)).OfType<RefreshView>().FirstOrDefault();
                    if (refresh == null) return "no list to pull";
                    refresh.IsRefreshing = true;
                    settled = () => !refresh.IsRefreshing;
                    return null;
                case "submit":
                    var web = s.WebViews.FirstOrDefault(w => Browser.FormLine(browser.Show(w)) != null);
                    if (web == null) return "no web page with a form is shown";
                    return browser.Submit(web, rest.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(Split)
                        .Select(p => new KeyValuePair<string, string>(Uri.UnescapeDataString(p.Item1), Uri.UnescapeDataString(p.Item2 ?? ""))));
                case "show":
                    return null;
                case "help":
                    return Help;
                case "quit":
                    Quit = true;
                    return "bye";
                default:
                    return "unknown command '" + verb + "' (help lists them)";
            }
        }

        static (string, string) Split(string text)
        {
            var at = text.IndexOf(" = ", StringComparison.Ordinal);
            var width = 3;
            if (at < 0) { at = text.IndexOf('='); width = 1; }
            return at < 0 ? (text.Trim(), null) : (text.Substring(0, at).Trim(), text.Substring(at + width).Trim());
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b, StringComparison.OrdinalIgnoreCase);
        static bool Within(string a, string b) => a != null && b.Length > 0 && a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>The lines a query names: by number, else exact text first, then text that contains it.</summary>
        static IEnumerable<Line> Matches(Screen s, string query, Func<Line, bool> filter)
        {
            query = query.Trim();
            if (int.TryParse(query, out var number)) return s.Lines.Where(l => l.Number == number && filter(l));
            var lines = s.Lines.Where(filter).ToList();
            return lines.Where(l => l.Parts.Concat(l.Keys).Any(p => Same(p, query)))
                .Concat(lines.Where(l => l.Parts.Concat(l.Keys).Any(p => Within(p, query))));
        }

        static IEnumerable<Element> Ancestors(Screen s, Element e)
        {
            for (; e != null; e = s.ParentOf(e)) yield return e;
        }

        static Line Find(Screen s, string query, Func<Line, bool> filter) => Matches(s, query, filter).FirstOrDefault();

        string Tap(Screen s, string query)
        {
            foreach (var line in Matches(s, query, l => true))
                if (TapAction(s, line) is Func<string> tap) return tap();
            return Matches(s, query, l => true).Any() ? "nothing to tap at '" + query + "'" : "nothing matches '" + query + "'";
        }

        /// <summary>What a tap on the line does, through the path the platform takes: a button clicks, a switch
        /// flips, else the nearest tap gesture (on the element or an ancestor) fires, else a list item is selected.</summary>
        static Func<string> TapAction(Screen s, Line line)
        {
            if (line.Tap != null) return line.Tap;
            var e = line.Element;
            switch (e)
            {
                case VisualElement v when v is IButtonController button:
                    return () => v.IsEnabled ? Done(button.SendClicked) : "the button is disabled";
                case Switch toggle:
                    return () => Done(() => toggle.IsToggled = !toggle.IsToggled);
                case CheckBox check:
                    return () => Done(() => check.IsChecked = !check.IsChecked);
                case SearchBar search:
                    return () => Done(((ISearchBarController)search).OnSearchButtonPressed);
                case Picker picker:
                    return () => "choose with: pick " + line.Number + " = <one of: " + string.Join(", ", picker.Items) + ">";
            }
            for (var x = e; x != null && !(x is Page); x = s.ParentOf(x))
            {
                // Every recognizer that takes the fewest taps fires, as on the device.
                var taps = (x as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps?.Count > 0 && x is View view)
                {
                    var fewest = taps.Where(t => t.NumberOfTapsRequired == taps.Min(m => m.NumberOfTapsRequired)).ToList();
                    return () => view.IsEnabled ? Done(() => fewest.ForEach(t => t.SendTapped(view))) : "it is disabled";
                }
                if (s.Items.TryGetValue(x, out var item))
                {
                    if (item.Owner is ListView list && x is Cell cell)
                        return () => Done(() =>
                        {
                            if (item.Group >= 0) list.NotifyRowTapped(item.Group, item.Index, cell);
                            else list.NotifyRowTapped(item.Index, cell);
                        });
                    if (item.Owner is SelectableItemsView items && items.SelectionMode == SelectionMode.Single)
                        return () => Done(() => items.SelectedItem = item.Item);
                    if (item.Owner is SelectableItemsView multi && multi.SelectionMode == SelectionMode.Multiple)
                        return () => Done(() => { if (!multi.SelectedItems.Remove(item.Item)) multi.SelectedItems.Add(item.Item); });
                }
            }
            return null;
        }

        static string Done(Action action)
        {
            action();
            return null;
        }

        static string Pick(Line line, string what, string value)
        {
            if (line == null) return "no picker matches '" + what + "'";
            if (line.Element is DatePicker date)
            {
                if (!DateTime.TryParse(value, out var day)) return "not a date: " + value;
                date.Date = day;
                return null;
            }
            var picker = (Picker)line.Element;
            var items = picker.Items.ToList();
            var index = items.FindIndex(i => Same(i, value ?? ""));
            if (index < 0) index = items.FindIndex(i => Within(i, value ?? ""));
            if (index < 0) return "'" + value + "' is not one of: " + string.Join(", ", items);
            picker.SelectedIndex = index;
            return null;
        }

        string Answer(object alert, string text)
        {
            if (alert is AlertArguments a)
            {
                if (Same(a.Accept, text)) return Answer(a, true);
                if (Same(a.Cancel, text)) return Answer(a, false);
                if (Same("ok", text) || Same("yes", text)) return Answer(a, a.Accept != null);
                if (Same("cancel", text) || Same("no", text)) return Answer(a, false);
                return "answer one of: " + string.Join(", ", new[] { a.Accept, a.Cancel }.Where(t => t != null));
            }
            var sheet = (ActionSheetArguments)alert;
            var choices = Enumerable.Prepend(sheet.Buttons, sheet.Destruction).Append(sheet.Cancel).Where(t => t != null).ToList();
            var choice = choices.FirstOrDefault(c => Same(c, text)) ?? choices.FirstOrDefault(c => Within(c, text))
                ?? (Same("cancel", text) || Same("no", text) ? sheet.Cancel : null);
            return choice != null || Same("cancel", text) || Same("no", text) ? Answer(sheet, choice) : "answer one of: " + string.Join(", ", choices);
        }

        string Answer(AlertArguments alert, bool result)
        {
            alerts.Remove(alert);
            alert.SetResult(result);
            return null;
        }

        string Answer(ActionSheetArguments sheet, string result)
        {
            alerts.Remove(sheet);
            sheet.SetResult(result);
            return null;
        }

        /// <summary>The hardware back: closes an open alert, else goes to the current page, which may handle it
        /// (a navigation page pops); unhandled, a modal page is closed, else a navigation stack pops.</summary>
        string Back(Screen s)
        {
            if (alerts.Count > 0)
            {
                var last = alerts[alerts.Count - 1];
                return last is AlertArguments a ? Answer(a, false) : Answer((ActionSheetArguments)last, ((ActionSheetArguments)last).Cancel);
            }
            if (s.Chain.Count == 0) return "no page";
            if (s.Chain[0].SendBackButtonPressed()) return null;
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                _ = navigation.PopModalAsync();
                return null;
            }
            if (s.Chain.OfType<NavigationPage>().LastOrDefault(n => n.Navigation.NavigationStack.Count > 1) is NavigationPage stack)
            {
                _ = stack.PopAsync();
                return null;
            }
            return "(back on the first page: the app would close)";
        }
    }
}

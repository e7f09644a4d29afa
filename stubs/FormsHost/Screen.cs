// Stands in for the device and the Xamarin.Forms Android platform: the screen. It walks what the current page
// shows (as the renderers would draw it), makes the item views of lists from their templates, and turns it all
// into lines of text, numbering what can be tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    sealed class Line
    {
        public int Indent, Number;
        public string Kind;
        public List<string> Parts = new List<string>();
        public List<string> Keys = new List<string>();
        public Element Element;
        public Func<string> Tap;
        public bool Tappable;

        public bool Plain => Kind == null && !Tappable;

        public override string ToString() =>
            new string(' ', 2 + 2 * Indent) + (Number > 0 ? "[" + Number + "] " : "") + Kind + string.Join(" | ", Parts);
    }

    /// <summary>One item of a list: where it is and which view shows it.</summary>
    sealed class ItemRef
    {
        public Element Owner;
        public object Item;
        public int Group = -1, Index;
    }

    sealed class Screen
    {
        public readonly List<Line> Lines = new List<Line>();
        public readonly Dictionary<Element, Element> Parents = new Dictionary<Element, Element>();
        public readonly Dictionary<Element, ItemRef> Items = new Dictionary<Element, ItemRef>();
        public readonly List<WebView> WebViews = new List<WebView>();
        public List<Page> Chain = new List<Page>();

        public Element ParentOf(Element e) => Parents.TryGetValue(e, out var p) ? p : e.Parent;

        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (var line in Lines) text.Append(line).Append('\n');
            return text.ToString();
        }
    }

    public sealed partial class Host
    {
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly HashSet<Page> shown = new HashSet<Page>();
        Screen screen;
        int itemDepth;

        /// <summary>The pages on screen, outermost first: the top modal page or the main page, then the current
        /// page of each container.</summary>
        static List<Page> Chain(Application app)
        {
            var chain = new List<Page>();
            var page = app?.MainPage;
            if (page == null) return chain;
            var modal = page.Navigation.ModalStack;
            if (modal.Count > 0) page = modal[modal.Count - 1];
            while (page != null)
            {
                chain.Add(page);
                switch (page)
                {
                    case NavigationPage n: page = n.CurrentPage; break;
                    case MultiPage<Page> m: page = m.CurrentPage; break;
                    case CarouselPage c: page = c.CurrentPage; break;
                    case FlyoutPage f: page = f.Detail; break;
                    default: page = null; break;
                }
            }
            return chain;
        }

        /// <summary>Draws the screen: pages that come on screen appear (and those gone disappear), web views load,
        /// list items get their views. Runs on the main loop.</summary>
        Screen Render()
        {
            var s = screen = new Screen();
            var app = Application.Current;
            s.Chain = Chain(app);
            foreach (var gone in shown.Except(s.Chain).ToList())
            {
                shown.Remove(gone);
                gone.SendDisappearing();
            }
            if (app?.MainPage != null) app.MainPage.IsPlatformEnabled = true;
            foreach (var page in s.Chain)
            {
                page.IsPlatformEnabled = true;
                if (shown.Add(page)) page.SendAppearing();
            }
            if (s.Chain.Count == 0) Add(0, "(no page)", null);
            else
            {
                var current = s.Chain[s.Chain.Count - 1];
                var rtl = ((IVisualElementController)current).EffectiveFlowDirection.IsRightToLeft();
                s.Lines.Add(new Line { Indent = -1, Kind = "== " + current.Title + " ==" + (rtl ? " (RTL)" : "") });
                foreach (var page in s.Chain)
                {
                    if (page is MultiPage<Page> tabs)
                        foreach (var child in tabs.Children)
                            Add(0, "(tab) ", null, child.Title + (child == tabs.CurrentPage ? " *" : "")).Tap = () => { tabs.CurrentPage = child; return null; };
                    if (page is FlyoutPage flyout)
                    {
                        if (!flyout.IsPresented) Add(0, "(menu)", null).Tap = () => { flyout.IsPresented = true; return null; };
                        else
                        {
                            Add(0, "(menu open)", null);
                            Walk(flyout.Flyout, null, 1);
                        }
                    }
                }
                foreach (var item in s.Chain.SelectMany(p => p.ToolbarItems).Distinct())
                    Add(0, "(toolbar) ", null, item.Text).Tap = () => { ((IMenuItemController)item).Activate(); return null; };
                Walk(current, null, 0);
            }
            foreach (var alert in alerts)
            {
                if (alert is AlertArguments a)
                {
                    Add(0, "(alert) ", null, a.Title, a.Message);
                    foreach (var (text, result) in new[] { (a.Accept, true), (a.Cancel, false) })
                        if (text != null) Add(1, "(answer) ", null, text).Tap = () => Answer(a, result);
                }
                else if (alert is ActionSheetArguments sheet)
                {
                    Add(0, "(choose) ", null, sheet.Title);
                    foreach (var text in Enumerable.Prepend(sheet.Buttons, sheet.Destruction).Append(sheet.Cancel).Where(t => t != null))
                        Add(1, "(answer) ", null, text).Tap = () => Answer(sheet, text);
                }
            }
            var number = 0;
            foreach (var line in s.Lines)
                if (line.Tappable || line.Tap != null) line.Number = ++number;
            return s;
        }

        Line Add(int indent, string kind, Element element, params string[] parts)
        {
            var line = new Line { Indent = indent, Kind = kind, Element = element, Tappable = kind != null && element != null };
            line.Parts.AddRange(parts.Where(p => !string.IsNullOrEmpty(p)));
            screen.Lines.Add(line);
            return line;
        }

        /// <summary>The text of the nearest plain line above: the caption of an input.</summary>
        string Caption() => screen.Lines.LastOrDefault(l => l.Plain) is Line l ? string.Join(" ", l.Parts) : null;

        static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string ImageName(ImageSource source) =>
            source is FileImageSource f ? f.File : source is UriImageSource u ? u.Uri?.Segments.LastOrDefault() : null;

        void Walk(Element e, Element parent, int indent)
        {
            if (e == null) return;
            if (parent != null) screen.Parents[e] = parent;
            if (e is VisualElement visual && !visual.IsVisible) return;
            switch (e)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(x => x.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text)) Add(indent, null, label, text.Trim());
                    if (HasTap(label)) Adopt(screen.Lines.Count - (string.IsNullOrWhiteSpace(text) ? 0 : 1), label, indent);
                    return;
                case Button button:
                    Add(indent, button.IsEnabled ? "(button) " : "(button, disabled) ", button, button.Text ?? ImageName(button.ImageSource));
                    return;
                case ImageButton imageButton:
                    Add(indent, imageButton.IsEnabled ? "(button) " : "(button, disabled) ", imageButton, ImageName(imageButton.Source));
                    return;
                case InputView input when input is Entry || input is Editor || input is SearchBar:
                    var caption = Caption();
                    var value = input.Text;
                    var line = Add(indent, input is SearchBar ? "(search) " : "(input) ", input,
                        string.IsNullOrEmpty(value) ? "[" + input.Placeholder + "]" : (input as Entry)?.IsPassword == true ? new string('*', value.Length) : value);
                    line.Keys.Add(input.Placeholder);
                    line.Keys.Add(caption);
                    return;
                case Switch toggle:
                    Add(indent, "(switch) ", toggle, toggle.IsToggled ? "on" : "off").Keys.Add(Caption());
                    return;
                case CheckBox check:
                    Add(indent, "(checkbox) ", check, check.IsChecked ? "[x]" : "[ ]").Keys.Add(Caption());
                    return;
                case Picker picker:
                    var pickCaption = Caption();
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;
                    var pickLine = Add(indent, "(picker) ", picker, (picker.Title == null ? "" : picker.Title + ": ") + (selected ?? "-"));
                    pickLine.Keys.Add(picker.Title);
                    pickLine.Keys.Add(pickCaption);
                    return;
                case DatePicker date:
                    Add(indent, "(date) ", date, date.Date.ToString("yyyy-MM-dd")).Keys.Add(Caption());
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning) Add(indent, "(busy)", null);
                    return;
                case Image image:
                    if (HasTap(image)) Add(indent, "(image) ", image, ImageName(image.Source) ?? "");
                    // A picture from the network (a slide, a product photo) shows, except inside a list item, which its text names.
                    else if (itemDepth == 0 && image.Source is UriImageSource) Add(indent, "(picture) ", null, ImageName(image.Source));
                    return;
                case WebView web:
                    screen.WebViews.Add(web);
                    var page = browser.Show(web);
                    Add(indent, "(web) ", null, page.Address ?? "(html)");
                    if (Browser.FormLine(page) is string form) Add(indent + 1, form, null);
                    foreach (var webLine in page.Lines) Add(indent + 1, null, null, webLine);
                    return;
                case ListView list:
                    WalkList(list, indent);
                    return;
                case ItemsView items:
                    WalkItems(items, indent);
                    return;
            }
            // A Slider, Stepper, TimePicker or any other view not matched above draws no line of
            // its own here, unlike on a device, where each control is drawn: only its logical
            // children are walked.
            var start = screen.Lines.Count;
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Walk(child, e, indent);
            if (HasTap(e)) Adopt(start, e, indent);
        }

        /// <summary>Makes the lines drawn for a tappable element one target: its plain lines join in one numbered
        /// line (a line of its own when it shows no text).</summary>
        void Adopt(int start, Element e, int indent, string fallback = null, bool tappable = true)
        {
            Line first = null;
            for (var i = start; i < screen.Lines.Count; i++)
            {
                var line = screen.Lines[i];
                if (!line.Plain) continue;
                if (first == null)
                {
                    first = line;
                    first.Tappable = tappable;
                    first.Element = e;
                    continue;
                }
                first.Parts.AddRange(line.Parts);
                screen.Lines.RemoveAt(i--);
            }
            if (first == null && tappable)
                screen.Lines.Insert(start, first = new Line { Indent = indent, Kind = "(tap) ", Element = e, Tappable = true,
                    Parts = { fallback ?? FirstImage(e) ?? "" } });
            // A selected tab header (or any other selectable view) is marked, as its highlight shows.
            if (first != null && e.GetType().GetProperty("IsSelected")?.GetValue(e) is true) first.Parts.Add("*");
        }

        static string FirstImage(Element e) =>
            e is Image image ? ImageName(image.Source)
            : ((IElementController)e).LogicalChildren.Select(FirstImage).FirstOrDefault(n => n != null);

        void WalkDecoration(object decoration, Element owner, int indent)
        {
            if (decoration is View view) Walk(view, owner, indent);
            else if (decoration != null) Add(indent, null, owner, decoration.ToString());
        }

        void WalkList(ListView list, int indent)
        {
            WalkDecoration(list.HeaderElement, list, indent);
            // Every row of the list is walked here, while the Android ListView makes cells only
            // for the rows scrolled into sight.
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
                for (var g = 0; g < cells.Count; g++)
                {
                    var group = cells.GetGroup(g);
                    WalkCell(group.HeaderContent, list, null, indent + 1);
                    for (var i = 0; i < group.Count; i++)
                        WalkCell(group[i], list, new ItemRef { Owner = list, Group = g, Index = i }, indent + 2);
                }
            else
                for (var i = 0; i < cells.Count; i++)
                    WalkCell(cells[i], list, new ItemRef { Owner = list, Index = i }, indent + 1);
            WalkDecoration(list.FooterElement, list, indent);
        }

        void WalkCell(Cell cell, ListView list, ItemRef item, int indent)
        {
            if (cell == null) return;
            screen.Parents[cell] = list;
            var start = screen.Lines.Count;
            var viewCell = cell as ViewCell;
            itemDepth++;
            if (viewCell != null) Walk(viewCell.View, cell, indent);
            else if (cell is TextCell textCell) Add(indent, null, cell, textCell.Text, textCell.Detail);
            else if (cell is SwitchCell switchCell) Add(indent, "(switch) ", cell, switchCell.Text, switchCell.On ? "on" : "off");
            else Add(indent, null, cell, cell.BindingContext?.ToString());
            itemDepth--;
            if (item == null) return;
            item.Item = cell.BindingContext;
            screen.Items[cell] = item;
            if (!HasTap(viewCell?.View)) Adopt(start, cell, indent, item.Item?.ToString());
        }

        void WalkItems(ItemsView view, int indent)
        {
            var structured = view as StructuredItemsView;
            WalkDecoration(structured?.Header, view, indent);
            var items = new List<object>();
            var grouped = (view as GroupableItemsView)?.IsGrouped == true;
            foreach (var item in view.ItemsSource ?? new object[0])
                if (grouped && item is IEnumerable group && !(item is string)) items.AddRange(group.Cast<object>());
                else items.Add(item);
            // A view made for an item stays with that item, matched by reference, until the item
            // leaves the source, and every item except a carousel's gets one. The Android
            // renderer, a RecyclerView, makes views only for the items in sight and rebinds them
            // to other items as the list scrolls.
            var views = itemViews.GetValue(view, _ => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            if (view is CarouselView carousel && items.Count > 0)
            {
                var position = Math.Max(0, Math.Min(items.Count - 1, carousel.CurrentItem != null ? items.IndexOf(carousel.CurrentItem) : carousel.Position));
                Add(indent, "(carousel " + (position + 1) + "/" + items.Count + ")", null);
                WalkItem(view, views, items[position], position, indent + 1);
            }
            else
                for (var i = 0; i < items.Count; i++)
                    WalkItem(view, views, items[i], i, indent + 1);
            if (items.Count == 0)
            {
                // The empty view joins the list, so it binds to the list's context as the renderer makes it do.
                if (view.EmptyView is View empty && empty.Parent == null) view.AddLogicalChild(empty);
                WalkDecoration(view.EmptyView, view, indent);
            }
            var present = new HashSet<object>(items, ReferenceEqualityComparer.Instance);
            foreach (var stale in views.Keys.Where(k => !present.Contains(k)).ToList())
            {
                view.RemoveLogicalChild(views[stale]);
                views.Remove(stale);
            }
            WalkDecoration(structured?.Footer, view, indent);
        }

        void WalkItem(ItemsView owner, Dictionary<object, View> views, object item, int index, int indent)
        {
            if (item == null) return;
            if (!views.TryGetValue(item, out var view))
            {
                var template = owner.ItemTemplate;
                if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
                var content = template?.CreateContent();
                view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = item.ToString() };
                view.BindingContext = item;
                owner.AddLogicalChild(view);
                views[item] = view;
            }
            screen.Items[view] = new ItemRef { Owner = owner, Item = item, Index = index };
            var start = screen.Lines.Count;
            itemDepth++;
            Walk(view, owner, indent);
            itemDepth--;
            if (view.IsVisible && !HasTap(view))
                Adopt(start, view, indent, item.ToString(), owner is SelectableItemsView s && s.SelectionMode != SelectionMode.None);
        }
    }
}

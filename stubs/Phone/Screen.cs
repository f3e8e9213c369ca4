// Stand-in for the phone's display: instead of Android drawing the Xamarin.Forms renderers, the
// current page is walked and written as text, each element with a number that commands can name.
// Runs on the UI thread (list rows are built from the list's own templates as the platform does).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>One numbered thing on the screen.</summary>
    public sealed class Item
    {
        public int Number;
        public string Kind;              // button, label, icon, image, entry, editor, search, picker, switch, date, row, cell, toolbar, tab, fab, web, map, pin, gauge, busy
        public object Target;            // the Xamarin.Forms object
        public List<string> Names = new List<string>();
        public ListView List;            // rows: the list, group and index
        public int Group, Index;
        public Cell Cell;                // rows and table cells
        public TableView Table;
        public string Url;               // links (kind "link", target the web view): where the link goes
    }

    public sealed class Screen
    {
        public readonly List<Item> Items = new List<Item>();
        public readonly List<ListView> Lists = new List<ListView>();
        readonly StringBuilder _text = new StringBuilder();
        string _lastLabel;
        View _rowRoot;

        public string Text => _text.ToString();

        // ---- the current page ----

        /// <summary>The visible pages, outermost first: the top modal (or the main page) and the current page of each container.</summary>
        public static List<Page> Chain()
        {
            var chain = new List<Page>();
            var main = Application.Current?.MainPage;
            if (main == null)
                return chain;
            var modals = main.Navigation.ModalStack;
            AddChain(modals.Count > 0 ? modals[modals.Count - 1] : main, chain);
            return chain;
        }

        static void AddChain(Page page, List<Page> chain)
        {
            if (page == null)
                return;
            chain.Add(page);
            switch (page)
            {
                case NavigationPage nav:
                    AddChain(nav.CurrentPage, chain);
                    break;
                case IPageContainer<Page> multi: // tabbed and carousel pages
                    AddChain(multi.CurrentPage, chain);
                    break;
                case FlyoutPage flyout:
                    if (flyout.IsPresented)
                        AddChain(flyout.Flyout, chain);
                    AddChain(flyout.Detail, chain);
                    break;
            }
        }

        // ---- writing ----

        public static Screen Render()
        {
            var screen = new Screen();
            screen.WriteAll();
            return screen;
        }

        void WriteAll()
        {
            var chain = Chain();
            if (chain.Count == 0)
            {
                Line(0, "(no page)");
                return;
            }

            // The title bar shows the navigation page's current page; without one, the innermost page.
            var nav = chain.LastOrDefault(p => p is NavigationPage) as NavigationPage;
            var titled = nav?.CurrentPage ?? chain.Last();
            var title = Clean(titled.Title);
            if (chain.Last().IsBusy)
                title += " (busy)";
            Line(0, "=== " + title + " ===");

            var toolbar = new List<string>();
            foreach (var page in chain)
                foreach (var tool in page.ToolbarItems)
                    toolbar.Add($"[{Add("toolbar", tool, tool.Text).Number}] {Clean(tool.Text)}");
            if (toolbar.Count > 0)
                Line(0, "toolbar: " + string.Join("  ", toolbar));

            WritePage(chain[0]);

            Dialog();
        }

        void WritePage(Page page)
        {
            switch (page)
            {
                case NavigationPage nav:
                    WritePage(nav.CurrentPage);
                    break;
                case TabbedPage tabs:
                    WriteTabs(tabs.Children, tabs.CurrentPage);
                    WritePage(tabs.CurrentPage);
                    break;
                case CarouselPage carousel:
                    WriteTabs(carousel.Children.Cast<Page>().ToList(), carousel.CurrentPage);
                    WritePage(carousel.CurrentPage);
                    break;
                case FlyoutPage flyout:
                    if (flyout.IsPresented)
                    {
                        Line(0, "--- menu ---");
                        WritePage(flyout.Flyout);
                        Line(0, "---");
                    }
                    WritePage(flyout.Detail);
                    break;
                case ContentPage content:
                    WriteView(content.Content, 0, null);
                    break;
            }
        }

        void WriteTabs(IList<Page> pages, Page current)
        {
            var tabs = pages.Select(p =>
            {
                var text = $"[{Add("tab", p, p.Title).Number}] {Clean(p.Title)}";
                return p == current ? "*" + text + "*" : text;
            });
            Line(0, "tabs: " + string.Join(" | ", tabs));
        }

        void Dialog()
        {
            DeviceState.Dialog dialog;
            lock (DeviceState.Dialogs)
                dialog = DeviceState.Dialogs.LastOrDefault();
            if (dialog == null)
                return;
            Line(0, "+--- " + (string.IsNullOrEmpty(dialog.Title) ? "dialog" : dialog.Title) + " ---");
            if (!string.IsNullOrEmpty(dialog.Message))
                foreach (var line in dialog.Message.Split('\n'))
                    Line(0, "| " + line.TrimEnd('\r'));
            Line(0, "| answer: " + string.Join("  ", dialog.Buttons.Select(b => "[" + b + "]")));
            Line(0, "+---");
        }

        // ---- views ----

        /// <summary>Writes a view and its visible children. In a list row (rowTexts set), plain labels join the row's text instead.</summary>
        void WriteView(View view, int indent, List<string> rowTexts)
        {
            // Only IsVisible hides a view here. A view with zero opacity or zero size is still
            // written and can be tapped, though Android shows nothing there.
            if (view == null || !view.IsVisible)
                return;

            switch (view)
            {
                case Label label:
                {
                    var text = LabelText(label);
                    if (text.Length == 0)
                    {
                        // an icon-font glyph alone in a view that takes taps shows as "icon", so it can be tapped
                        var iconTap = string.IsNullOrEmpty(label.Text) ? null : TapTarget(label);
                        var shown = new List<string>();
                        CollectTexts(iconTap, shown);
                        var inside = false;
                        for (Element e = label; e != null; e = e.Parent)
                            inside |= e == iconTap;
                        if (inside && iconTap != _rowRoot && shown.Count == 0)
                            Write(indent, Add("icon", label, "icon"), "icon");
                        return;
                    }
                    _lastLabel = text;
                    // in a row, a label joins the row's text unless a tap gesture inside the row takes its taps
                    var tapTarget = TapTarget(label);
                    if (rowTexts != null && (tapTarget == null || tapTarget == _rowRoot))
                    {
                        rowTexts.Add(text);
                        return;
                    }
                    Write(indent, Add("label", label, text), text);
                    return;
                }
                case Button button:
                {
                    var text = Clean(button.Text);
                    Write(indent, Add("button", button, text), "button " + text + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                }
                case Entry entry:
                {
                    var shown = entry.IsPassword ? new string('•', (entry.Text ?? "").Length) : entry.Text;
                    Write(indent, Add("entry", entry, entry.Placeholder, _lastLabel), "entry " + Field(shown, entry.Placeholder) + Disabled(entry));
                    return;
                }
                case Editor editor:
                    Write(indent, Add("editor", editor, editor.Placeholder, _lastLabel), "editor " + Field(editor.Text, editor.Placeholder) + Disabled(editor));
                    return;
                case SearchBar search:
                    Write(indent, Add("search", search, search.Placeholder, _lastLabel), "search " + Field(search.Text, search.Placeholder));
                    return;
                case Picker picker:
                {
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
                    var title = string.IsNullOrEmpty(picker.Title) ? "" : Clean(picker.Title) + ": ";
                    Write(indent, Add("picker", picker, picker.Title, _lastLabel), "picker " + title + selected + Disabled(picker));
                    return;
                }
                case Switch toggle:
                    Write(indent, Add("switch", toggle, _lastLabel), "switch " + (toggle.IsToggled ? "on" : "off") + Disabled(toggle));
                    return;
                case DatePicker date:
                    Write(indent, Add("date", date, _lastLabel), "date " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + Disabled(date));
                    return;
                case Image image:
                {
                    var name = SourceName(image.Source);
                    if (name == null)
                        return;
                    Write(indent, Add("image", image, name), "image " + name);
                    return;
                }
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Write(indent, Add("busy", busy), "(loading…)");
                    return;
                case WebView web:
                    WriteWeb(web, indent);
                    return;
                case Xamarin.Forms.Maps.Map map:
                    Write(indent, Add("map", map), "map" + (map.Pins.Count == 0 ? " (no pins)" : ""));
                    foreach (var pin in map.Pins)
                        Write(indent + 1, Add("pin", pin, pin.Label), "pin " + Clean(pin.Label) + (string.IsNullOrEmpty(pin.Address) ? "" : " — " + Clean(pin.Address)));
                    return;
                case Syncfusion.SfGauge.XForms.SfCircularGauge gauge:
                {
                    var values = (gauge.Scales ?? new System.Collections.ObjectModel.ObservableCollection<Syncfusion.SfGauge.XForms.Scale>())
                        .SelectMany(s => s.Pointers).Select(p => p.Value.ToString("0.##", CultureInfo.InvariantCulture));
                    Write(indent, Add("gauge", gauge), "gauge " + string.Join(", ", values));
                    return;
                }
                case FAB.Forms.FloatingActionButton fab:
                {
                    var name = SourceName(fab.Source) ?? "";
                    Write(indent, Add("fab", fab, name, "fab"), "floating button " + name);
                    return;
                }
                case ListView list:
                    WriteList(list, indent);
                    return;
                case TableView table:
                    WriteTable(table, indent);
                    return;
                // All of a scroll view's content is written at once, where Android shows only the
                // part that fits on the screen until it is scrolled.
                case ScrollView scroll:
                    WriteView(scroll.Content, indent, rowTexts);
                    return;
                case ContentView content:
                    WriteView(content.Content, indent, rowTexts);
                    return;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
                        WriteView(child, indent, rowTexts);
                    return;
                case Layout<View> layout:
                    // an area that takes several taps in a row (it may show nothing)
                    var taps = layout.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired > 1).ToList();
                    if (taps.Count > 0)
                        Write(indent, Add("area", layout, "area"), "area (" + string.Join(" or ", taps.Select(t => t.NumberOfTapsRequired)) + " taps)");
                    foreach (var child in layout.Children)
                        WriteView(child, indent, rowTexts);
                    return;
            }
        }

        void WriteWeb(WebView web, int indent)
        {
            string text;
            switch (web.Source)
            {
                case HtmlWebViewSource html:
                    text = HtmlText(html.Html);
                    break;
                case UrlWebViewSource url:
                    // The address is only shown: nothing is fetched or loaded, unlike Android's
                    // web view, which loads the page.
                    text = url.Url;
                    break;
                default:
                    text = "";
                    break;
            }
            Write(indent, Add("web", web), "web");
            foreach (var line in text.Split('\n'))
                if (line.Length > 0)
                    Line(indent + 1, "| " + line);

            // the page's links, each tappable
            if (web.Source is HtmlWebViewSource page && page.Html != null)
                foreach (Match m in Regex.Matches(page.Html, @"<a\b[^>]*?\bhref\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                {
                    var url = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                    var label = HtmlText(m.Groups[4].Value);
                    var link = Add("link", web, label, url);
                    link.Url = WebUtility.HtmlDecode(url);
                    Write(indent + 1, link, "link " + label + " -> " + link.Url);
                }
        }

        void WriteList(ListView list, int indent)
        {
            Lists.Add(list);
            var head = "list" + (list.IsRefreshing ? " (refreshing…)" : list.IsPullToRefreshEnabled ? " (pull to refresh)" : "");
            Line(indent, head + ":");
            // a header or footer built from its template, as the platform shows it
            if (((IListViewController)list).HeaderElement is View header)
                WriteView(header, indent + 1, null);
            // Every row is built from the list's templates, where Android builds rows only as they
            // come on screen and reuses them while scrolling.
            var items = list.TemplatedItems;
            var rows = 0;
            if (list.IsGroupingEnabled)
            {
                var groups = (ITemplatedItemsList<Cell>)items;
                for (var g = 0; g < groups.Count; g++)
                {
                    var group = groups.GetGroup(g);
                    var headerText = string.Join(" | ", CellTexts(group.HeaderContent));
                    Line(indent + 1, "-- " + headerText + " --");
                    for (var i = 0; i < group.Count; i++, rows++)
                        WriteRow(list, g, i, group[i], indent + 1);
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++, rows++)
                    WriteRow(list, 0, i, items[i], indent + 1);
            }
            if (rows == 0)
                Line(indent + 1, "(empty)");
            if (((IListViewController)list).FooterElement is View footer)
                WriteView(footer, indent + 1, null);
        }

        void WriteRow(ListView list, int group, int index, Cell cell, int indent)
        {
            var item = Add("row", cell);
            item.List = list;
            item.Group = group;
            item.Index = index;
            item.Cell = cell;
            WriteCell(item, cell, indent);
        }

        void WriteTable(TableView table, int indent)
        {
            Line(indent, "table:");
            foreach (var section in table.Root)
            {
                if (!string.IsNullOrEmpty(section.Title))
                    Line(indent + 1, "-- " + Clean(section.Title) + " --");
                foreach (var cell in section)
                {
                    var item = Add("cell", cell);
                    item.Table = table;
                    item.Cell = cell;
                    WriteCell(item, cell, indent + 1);
                }
            }
        }

        /// <summary>Writes a list row or table cell: its texts on one line, other elements below it.</summary>
        void WriteCell(Item item, Cell cell, int indent)
        {
            var actions = cell.ContextActions.Count > 0 ? " (menu: " + string.Join(", ", cell.ContextActions.Select(a => Clean(a.Text))) + ")" : "";
            switch (cell)
            {
                case SwitchCell sc:
                    item.Names.Add(Clean(sc.Text));
                    Write(indent, item, Clean(sc.Text).TrimEnd(':') + ": switch " + (sc.On ? "on" : "off") + actions);
                    return;
                case EntryCell ec:
                    item.Names.Add(Clean(ec.Label));
                    item.Names.Add(Clean(ec.Placeholder));
                    Write(indent, item, Clean(ec.Label).TrimEnd(':') + ": entry " + Field(ec.Text, ec.Placeholder) + actions);
                    return;
                case ViewCell vc:
                {
                    // the row has its number already; its other elements are numbered after it and written below it
                    var texts = new List<string>();
                    var children = new Screen { _lastLabel = _lastLabel, _rowRoot = vc.View, _number = _number };
                    children.WriteView(vc.View, indent + 1, texts);
                    item.Names.Add(string.Join(" | ", texts));
                    item.Names.AddRange(texts);
                    Write(indent, item, (item.Kind == "row" ? "row: " : "") + string.Join(" | ", texts) + actions);
                    Items.AddRange(children.Items);
                    Lists.AddRange(children.Lists);
                    _number = children._number;
                    _lastLabel = children._lastLabel;
                    _text.Append(children._text);
                    return;
                }
                default:
                {
                    var texts = CellTexts(cell);
                    item.Names.Add(string.Join(" | ", texts));
                    item.Names.AddRange(texts);
                    Write(indent, item, (item.Kind == "row" ? "row: " : "") + string.Join(" | ", texts) + actions);
                    return;
                }
            }
        }

        /// <summary>The texts a cell shows (used for group headers and plain cells).</summary>
        List<string> CellTexts(Cell cell)
        {
            var texts = new List<string>();
            switch (cell)
            {
                case ImageCell ic:
                    Add(texts, ic.Text);
                    Add(texts, ic.Detail);
                    Add(texts, SourceName(ic.ImageSource));
                    break;
                case TextCell tc:
                    Add(texts, tc.Text);
                    Add(texts, tc.Detail);
                    break;
                case ViewCell vc:
                    CollectTexts(vc.View, texts);
                    break;
            }
            return texts;
        }

        static void Add(List<string> texts, string text)
        {
            text = Clean(text);
            if (text.Length > 0)
                texts.Add(text);
        }

        static void CollectTexts(View view, List<string> texts)
        {
            if (view == null || !view.IsVisible)
                return;
            if (view is Label label)
                Add(texts, LabelText(label));
            else if (view is Button button)
                Add(texts, button.Text);
            else if (view is ContentView cv)
                CollectTexts(cv.Content, texts);
            else if (view is Layout<View> layout)
                foreach (var child in layout.Children)
                    CollectTexts(child, texts);
        }

        // ---- numbering and lines ----

        int _number;

        Item Add(string kind, object target, params string[] names)
        {
            var item = new Item { Number = ++_number, Kind = kind, Target = target };
            foreach (var name in names)
            {
                var clean = Clean(name);
                if (clean.Length > 0)
                    item.Names.Add(clean);
            }
            Items.Add(item);
            return item;
        }

        void Write(int indent, Item item, string text)
        {
            var lines = text.Split('\n');
            Line(indent, $"[{item.Number}] {lines[0]}");
            var pad = new string(' ', item.Number.ToString().Length + 3);
            foreach (var more in lines.Skip(1))
                if (more.Trim().Length > 0)
                    Line(indent, pad + more.Trim());
        }

        void Line(int indent, string text)
        {
            _text.Append(' ', indent * 2).Append(text.TrimEnd()).Append('\n');
        }

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static string Field(string text, string placeholder)
        {
            if (!string.IsNullOrEmpty(text))
                return "\"" + text + "\"" + (string.IsNullOrEmpty(placeholder) ? "" : " (" + Clean(placeholder) + ")");
            return string.IsNullOrEmpty(placeholder) ? "(empty)" : "(" + Clean(placeholder) + ")";
        }

        // ---- text helpers ----

        /// <summary>Trims and drops icon-font glyphs (private use characters), which a terminal can't show.</summary>
        public static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            var sb = new StringBuilder(text.Length);
            foreach (var c in text)
                if (c < '\uE000' || c > '\uF8FF')
                    sb.Append(c);
            return sb.ToString().Replace("\r\n", "\n").Trim();
        }

        public static string LabelText(Label label)
        {
            var text = label.Text;
            if (text == null && label.FormattedText != null)
                text = string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            if (label.TextType == TextType.Html)
                text = HtmlText(text);
            return Clean(text);
        }

        public static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case null:
                    return null;
                default:
                    return "(picture)";
            }
        }

        /// <summary>The text of an HTML document: tags stripped, entities decoded, blocks on their own lines.</summary>
        public static string HtmlText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return "";
            // Scripts are removed and never run, unlike Android's web view, which runs a page's
            // scripts.
            var text = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li\b[^>]*>", "\n- ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|p|/div|div|/h\d|h\d|/tr|/li|/ul|/ol|/table)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = WebUtility.HtmlDecode(text);
            var lines = text.Split('\n')
                .Select(l => Regex.Replace(l.Replace('\u00A0', ' '), @"\s+", " ").Trim())
                .Where(l => l.Length > 0);
            return string.Join("\n", lines);
        }

        /// <summary>
        /// The view that takes a single tap on this element, as Android passes a touch down: the element
        /// or, failing that, a view with a tap gesture under it (an earlier sibling it overlaps) or an ancestor.
        /// </summary>
        public static View TapTarget(Element element, bool selfOnly = false)
        {
            for (var e = element; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
            {
                // InputTransparent is not looked at, so such a view with a tap gesture still takes
                // the tap. On Android, touches pass through it to what lies below.
                if (e is View v && HasTap(v))
                    return v;
                if (selfOnly)
                    break;
                if (e is View view && e.Parent is Layout<View> layout)
                {
                    var siblings = layout.Children;
                    for (var i = siblings.IndexOf(view) - 1; i >= 0; i--)
                        if (siblings[i].IsVisible && Overlaps(layout, siblings[i], view) && HasTap(siblings[i]))
                            return siblings[i];
                }
            }
            return null;
        }

        static bool HasTap(View view) =>
            view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.NumberOfTapsRequired == 1);

        /// <summary>Whether two children of a layout lie over each other (without measuring: by the layout's kind).</summary>
        static bool Overlaps(Layout<View> layout, View a, View b)
        {
            // Overlap is guessed from the layout's kind without measuring. Every child of an
            // absolute or relative layout counts as overlapping. Grid children overlap only in the
            // same row and column, with spans ignored. Children of any other layout never overlap.
            // On Android, it depends on where the views are drawn.
            if (layout is RelativeLayout || layout is AbsoluteLayout)
                return true;
            if (layout is Grid)
                return Grid.GetRow(a) == Grid.GetRow(b) && Grid.GetColumn(a) == Grid.GetColumn(b);
            return false;
        }
    }
}

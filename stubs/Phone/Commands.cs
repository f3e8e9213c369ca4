// Stand-in for the user's finger and Android's part in it: each typed command does what the
// platform's renderers do for that gesture (a button's click, a tap gesture, a list row's tap, a
// toolbar item, a tab, typing and return, the back button), and the page lifecycle the platform
// sends when the visible page changes. Runs on the UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Phone
{
    public static class Commands
    {
        /// <summary>Runs one command line; returns an error to show, or null.</summary>
        public static string Run(string line)
        {
            var verb = line.Split(' ')[0].ToLowerInvariant();
            var rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";

            switch (verb)
            {
                case "screen":
                    return null;
                case "offline":
                    DeviceState.IsConnected = false;
                    return null;
                case "online":
                    DeviceState.IsConnected = true;
                    return null;
                case "answer":
                    return DeviceState.Answer(rest) ? null : $"no dialog button \"{rest}\"";
            }

            bool dialogOpen;
            lock (DeviceState.Dialogs)
                dialogOpen = DeviceState.Dialogs.Count > 0;

            var known = new[] { "tap", "type", "pick", "toggle", "date", "menu", "refresh", "tab", "back" };
            if (!known.Contains(verb))
                return $"unknown command \"{verb}\" (screen, tap, type, pick, toggle, date, menu, refresh, tab, back, answer, offline, online, quit)";
            if (dialogOpen)
                return "a dialog is open: answer it first";

            var screen = Screen.Render();
            switch (verb)
            {
                case "tap": return Tap(screen, rest);
                case "type": return Type(screen, rest);
                case "pick": return Pick(screen, rest);
                case "toggle": return Toggle(screen, rest);
                case "date": return Date(screen, rest);
                case "menu": return Menu(screen, rest);
                case "refresh": return Refresh(screen);
                case "tab": return Tab(screen, rest);
                default: return Back();
            }
        }

        // ---- finding targets ----

        static readonly Func<string, string, bool>[] Stages =
        {
            (name, target) => name == target,
            (name, target) => string.Equals(name, target, StringComparison.OrdinalIgnoreCase),
            (name, target) => name.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0,
        };

        /// <summary>An item by number, or by text: exact match first, then case-insensitive, then contains.</summary>
        static Item Find(Screen screen, string target, Func<Item, bool> fits)
        {
            target = Unquote(target);
            if (target.Length == 0)
                return null;
            if (int.TryParse(target, out var number))
                return screen.Items.FirstOrDefault(i => i.Number == number && fits(i));
            foreach (var stage in Stages)
            {
                var found = screen.Items.FirstOrDefault(i => fits(i) && i.Names.Any(n => stage(n, target)));
                if (found != null)
                    return found;
            }
            return null;
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        /// <summary>
        /// Splits "TARGET VALUE" where both may hold spaces: a quoted target first, else the split whose
        /// target matches best (exact over case-insensitive over contains), longest target first.
        /// </summary>
        static (Item Item, string Value) FindWithValue(Screen screen, string rest, Func<Item, bool> fits, Func<Item, string, bool> valueFits = null)
        {
            if (rest.StartsWith("\""))
            {
                var end = rest.IndexOf('"', 1);
                if (end > 0)
                {
                    var item = Find(screen, rest.Substring(0, end + 1), fits);
                    return (item, rest.Substring(end + 1).TrimStart());
                }
            }

            var splits = new List<int>();
            for (var i = rest.Length - 1; i > 0; i--)
                if (rest[i] == ' ' && rest[i - 1] != ' ')
                    splits.Add(i);

            if (int.TryParse(rest.Split(' ')[0], out _))
                splits = new List<int> { rest.IndexOf(' ') < 0 ? rest.Length : rest.IndexOf(' ') };

            foreach (var stage in Stages)
                foreach (var at in splits)
                {
                    var target = rest.Substring(0, at).Trim();
                    var value = at < rest.Length ? rest.Substring(at + 1) : "";
                    var item = int.TryParse(target, out var number)
                        ? screen.Items.FirstOrDefault(i => i.Number == number && fits(i))
                        : screen.Items.FirstOrDefault(i => fits(i) && i.Names.Any(n => stage(n, target)));
                    if (item != null && (valueFits == null || valueFits(item, value)))
                        return (item, value);
                }
            return (null, null);
        }

        // ---- commands ----

        static View _lastTapped;
        static int _tapsInRow;

        static string Tap(Screen screen, string target)
        {
            var item = Find(screen, target, i => true);
            if (item == null)
                return $"nothing to tap called \"{target}\"";
            var lastTapped = _lastTapped;
            _lastTapped = null;

            switch (item.Target)
            {
                case ToolbarItem tool:
                    ((IMenuItemController)tool).Activate();
                    return null;
                case Page tab:
                    return SelectTab(tab);
                case Button button:
                    button.SendClicked();
                    return null;
                case FAB.Forms.FloatingActionButton fab:
                    fab.SendClicked();
                    return null;
                case Switch toggle:
                    return Toggle(toggle);
            }

            if (item.Kind == "link")
            {
                // the web view asks its Navigating handlers first, as the platform's web client does
                var web = (WebView)item.Target;
                var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, item.Url);
                ((IWebViewController)web).SendNavigating(args);
                if (!args.Cancel)
                    web.Source = new UrlWebViewSource { Url = item.Url };
                return null;
            }
            if (item.Kind == "row")
                return TapRow(item);
            if (item.Kind == "cell")
            {
                if (item.Cell is SwitchCell sc)
                    return Toggle(sc);
                if (item.Cell.IsEnabled)
                    ((ITableViewController)item.Table).Model.RowSelected(item.Cell);
                return null;
            }

            if (item.Target is View view)
            {
                // taps in a row on one view count toward its multi-tap gestures; the count starts
                // again once one fires
                _tapsInRow = view == lastTapped ? _tapsInRow + 1 : 1;
                _lastTapped = view;
                var multiTaps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired > 1 && t.NumberOfTapsRequired == _tapsInRow).ToList();
                foreach (var tap in multiTaps)
                    tap.SendTapped(view);
                if (multiTaps.Count > 0)
                    _tapsInRow = 0;

                var tapped = Screen.TapTarget(view);
                if (tapped != null && tapped.IsEnabled)
                {
                    SendTapped(tapped);
                    return null;
                }
            }
            return null; // nothing on the phone reacts to a tap there
        }

        static void SendTapped(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList())
                tap.SendTapped(view);
        }

        static string TapRow(Item item)
        {
            // a tap gesture on the row's own view takes the tap, as on Android
            if (item.Cell is ViewCell vc && vc.View != null && Screen.TapTarget(vc.View, true) != null)
            {
                SendTapped(vc.View);
                return null;
            }
            if (item.Cell is SwitchCell sc)
                return Toggle(sc);
            if (!item.Cell.IsEnabled)
                return null;
            if (item.List.IsGroupingEnabled)
                item.List.NotifyRowTapped(item.Group, item.Index, item.Cell);
            else
                item.List.NotifyRowTapped(item.Index, item.Cell);
            return null;
        }

        static bool IsField(Item i) =>
            i.Target is Entry || i.Target is Editor || i.Target is SearchBar || i.Cell is EntryCell;

        static string Type(Screen screen, string rest)
        {
            var (item, text) = FindWithValue(screen, rest, IsField);
            if (item == null)
                return $"no field to type in: \"{rest}\"";

            var complete = text.EndsWith("\\n");
            if (complete)
                text = text.Substring(0, text.Length - 2);

            if (item.Cell is EntryCell cell)
            {
                ((IElementController)cell).SetValueFromRenderer(EntryCell.TextProperty, text);
                if (complete)
                    cell.SendCompleted();
                return null;
            }

            var input = (InputView)item.Target;
            if (!input.IsEnabled || input.IsReadOnly)
                return "that field can't be typed in";
            ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);
            if (complete)
            {
                switch (input)
                {
                    case Entry entry:
                        entry.SendCompleted();
                        break;
                    case Editor editor:
                        editor.SendCompleted();
                        break;
                    case SearchBar search:
                        search.OnSearchButtonPressed();
                        break;
                }
            }
            return null;
        }

        static int PickerIndex(Picker picker, string value)
        {
            value = Unquote(value);
            foreach (var stage in Stages)
                for (var i = 0; i < picker.Items.Count; i++)
                    if (value.Length > 0 && stage(picker.Items[i] ?? "", value))
                        return i;
            return -1;
        }

        static string Pick(Screen screen, string rest)
        {
            var (item, value) = FindWithValue(screen, rest, i => i.Target is Picker, (i, v) => PickerIndex((Picker)i.Target, v) >= 0);
            if (item == null)
            {
                (item, value) = FindWithValue(screen, rest, i => i.Target is Picker);
                if (item == null)
                    return $"no picker \"{rest}\"";
                return $"no item \"{value}\" in that picker ({string.Join(", ", ((Picker)item.Target).Items)})";
            }
            var picker = (Picker)item.Target;
            if (!picker.IsEnabled)
                return "that picker is disabled";
            ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, PickerIndex(picker, value));
            return null;
        }

        static string Toggle(Screen screen, string target)
        {
            var item = Find(screen, target, i => i.Target is Switch || i.Cell is SwitchCell);
            if (item == null)
                return $"no switch \"{target}\"";
            return item.Target is Switch toggle ? Toggle(toggle) : Toggle((SwitchCell)item.Cell);
        }

        static string Toggle(Switch toggle)
        {
            if (!toggle.IsEnabled)
                return "that switch is disabled";
            ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
            return null;
        }

        static string Toggle(SwitchCell cell)
        {
            if (!cell.IsEnabled)
                return "that switch is disabled";
            ((IElementController)cell).SetValueFromRenderer(SwitchCell.OnProperty, !cell.On);
            return null;
        }

        static string Date(Screen screen, string rest)
        {
            var at = rest.LastIndexOf(' ');
            if (at < 0 || !DateTime.TryParseExact(rest.Substring(at + 1), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return "usage: date PICKER YYYY-MM-DD";
            var item = Find(screen, rest.Substring(0, at), i => i.Target is DatePicker);
            if (item == null)
                return $"no date picker \"{rest.Substring(0, at)}\"";
            var picker = (DatePicker)item.Target;
            if (!picker.IsEnabled)
                return "that date picker is disabled";
            ((IElementController)picker).SetValueFromRenderer(DatePicker.DateProperty, date);
            return null;
        }

        static MenuItem ContextAction(Cell cell, string action)
        {
            action = Unquote(action);
            foreach (var stage in Stages)
            {
                var found = cell.ContextActions.FirstOrDefault(m => action.Length > 0 && stage(Screen.Clean(m.Text), action));
                if (found != null)
                    return found;
            }
            return null;
        }

        static string Menu(Screen screen, string rest)
        {
            Func<Item, bool> rows = i => (i.Kind == "row" || i.Kind == "cell") && i.Cell.ContextActions.Count > 0;
            var (item, action) = FindWithValue(screen, rest, rows, (i, a) => ContextAction(i.Cell, a) != null);
            if (item == null)
                return $"no row with that menu action: \"{rest}\"";
            ((IMenuItemController)ContextAction(item.Cell, action)).Activate();
            return null;
        }

        static string Refresh(Screen screen)
        {
            // Only the first list on the page that allows pulling is refreshed, whichever one a
            // finger would pull, where on Android the pulled list refreshes.
            var list = screen.Lists.FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (list == null)
                return "nothing here can be pulled to refresh";
            if (list.RefreshAllowed)
                ((IListViewController)list).SendRefreshing();
            return null;
        }

        static string Tab(Screen screen, string title)
        {
            var item = Find(screen, title, i => i.Kind == "tab");
            return item == null ? $"no tab \"{title}\"" : SelectTab((Page)item.Target);
        }

        static string SelectTab(Page page)
        {
            switch (page.Parent)
            {
                case TabbedPage tabs:
                    tabs.CurrentPage = page;
                    return null;
                case CarouselPage carousel:
                    carousel.CurrentPage = (ContentPage)page;
                    return null;
            }
            return "that tab has no tab bar";
        }

        /// <summary>The hardware back button: the top page may handle it; else the top modal or navigation page pops.</summary>
        static string Back()
        {
            var chain = Screen.Chain();
            // Where nothing pops, the app is left as it is. On Android, an unhandled back goes on
            // to the activity's own back handling, which finishes it.
            if (chain.Count == 0 || chain[0].SendBackButtonPressed())
                return null;
            var main = Application.Current.MainPage;
            if (main.Navigation.ModalStack.Count > 0)
            {
                main.Navigation.PopModalAsync();
                return null;
            }
            var nav = chain.OfType<NavigationPage>().LastOrDefault(n => n.StackDepth > 1);
            nav?.PopAsync();
            return null;
        }
    }

    /// <summary>
    /// What Android's platform does when the visible page changes: the page gets its renderer (it is
    /// platform-enabled, so its queued alerts show) and Appearing/Disappearing are sent.
    /// </summary>
    public static class Pages
    {
        static List<Page> _shown = new List<Page>();

        public static void Update()
        {
            // A page's Appearing may itself show another page (a modal pushed at once), so this
            // goes on until the visible pages stay the same.
            for (var round = 0; round < 10; round++)
            {
                var chain = Screen.Chain();
                if (chain.SequenceEqual(_shown))
                    return;
                var old = _shown;
                _shown = chain;
                foreach (var page in chain)
                    ((IVisualElementController)page).IsPlatformEnabled = true;
                for (var i = old.Count - 1; i >= 0; i--)
                    if (!chain.Contains(old[i]))
                        old[i].SendDisappearing();
                foreach (var page in chain)
                    if (!old.Contains(page))
                        page.SendAppearing();
            }
        }
    }
}

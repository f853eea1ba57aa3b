// Stand-in for the Android screen and touch: prints the top page as text, numbering each control that
// can be acted on, and carries out the typed commands (tap, type, pick, date, back) on those controls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// The page as text and the commands that act on it.
    /// </summary>
    public static class Screen
    {
        public const string Help = "commands: tap N | type N TEXT | pick N K (K: option number, from 0) | date N YYYY-MM-DD | back | show | quit";

        static readonly List<object> _targets = new List<object>();
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static List<string> _lines;

        /// <summary>
        /// The page shown: the last modal page, else the main page; a NavigationPage's current page.
        /// </summary>
        public static Page TopPage
        {
            get
            {
                var main = Application.Current?.MainPage;
                var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        /// <summary>
        /// Reads commands until quit or the end of the input, writing the page after each.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            output.WriteLine(Help);
            output.Write(Show());
            for (var line = input.ReadLine(); line != null && line.Trim() != "quit"; line = input.ReadLine())
                output.Write(Do(line));
        }

        /// <summary>
        /// Carries out one command, waits until the app settles and returns the page as text; a
        /// command that cannot be done returns a one-line message instead.
        /// </summary>
        public static string Do(string command)
        {
            var error = "";
            try
            {
                var message = Platform.RunOnMain(() => Act(command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)));
                if (message != null)
                    return message + Environment.NewLine;
            }
            catch (Exception e)
            {
                error = "error: " + e.Message + Environment.NewLine;
            }
            try
            {
                Platform.WaitIdle();
            }
            catch (Exception e)
            {
                error += "error: " + e.InnerException.Message + Environment.NewLine;
            }
            return error + Show();
        }

        /// <summary>
        /// The top page as text: title, toolbar items, "busy:" lines, labels and numbered controls.
        /// The numbers are those the next command takes.
        /// </summary>
        public static string Show()
        {
            return Platform.RunOnMain(() =>
            {
                _targets.Clear();
                _lines = new List<string>();
                var page = TopPage;
                _lines.Add($"== {page?.Title} ==");
                foreach (var item in page?.ToolbarItems ?? new List<ToolbarItem>())
                    _lines.Add($"[{Add(item)}] toolbar: {item.Text}{(item.IsEnabled ? "" : " (disabled)")}");
                foreach (var loading in UserDialogs.Loadings)
                    _lines.Add("busy: " + loading.Title);
                if (page != null)
                    Walk(page, "", null);
                return string.Join(Environment.NewLine, _lines) + Environment.NewLine;
            });
        }

        static string Act(string[] p)
        {
            if (p.Length == 0 || p[0] == "show")
                return null;
            if (p[0] == "back")
                return Back();
            if (!new[] { "tap", "type", "pick", "date" }.Contains(p[0]))
                return "unknown command; " + Help;
            var n = 0;
            var target = p.Length > 1 && int.TryParse(p[1], out n) && n >= 1 && n <= _targets.Count ? _targets[n - 1] : null;
            var element = target is Tapped tapped ? tapped.View : target is Item item ? item.View : target;
            var text = p.Length > 2 ? p[2] : "";
            if (target == null)
                return "no such number on this page; show lists them";
            if (element is VisualElement { IsEnabled: false } || element is MenuItem { IsEnabled: false })
                return $"[{n}] is disabled";
            switch (p[0], target)
            {
                case ("tap", Button b): b.SendClicked(); break;
                case ("tap", ImageButton b): b.SendClicked(); break;
                case ("tap", Tapped t): t.Gesture.SendTapped(t.View); break;
                case ("tap", Item i): Select(i); break;
                case ("tap", ToolbarItem t): ((IMenuItemController)t).Activate(); break;
                case ("tap", Switch s): s.IsToggled = !s.IsToggled; break;
                case ("tap", CheckBox c): c.IsChecked = !c.IsChecked; break;
                // This stub sets the whole text in one change and then raises Completed as if
                // return were pressed, whereas a phone keyboard changes Text one character at a
                // time and raises Completed only on that key.
                case ("type", Entry e): e.Text = text; e.SendCompleted(); break;
                case ("type", Editor e): e.Text = text; e.SendCompleted(); break;
                case ("type", SearchBar s): s.Text = text; s.OnSearchButtonPressed(); break;
                case ("pick", Picker k) when int.TryParse(text, out var i) && i >= 0 && i < k.Items.Count: k.SelectedIndex = i; break;
                case ("date", DatePicker d) when DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date): d.Date = date; break;
                default: return $"cannot {p[0]} [{n}] that way; {Help}";
            }
            return null;
        }

        /// <summary>
        /// The hardware back key: the top modal page, else the main page, handles it or is popped.
        /// </summary>
        static string Back()
        {
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    _ = main.Navigation.PopModalAsync();
            }
            else if (!main.SendBackButtonPressed())
                return "back: this is the first page (a phone would close the app)";
            return null;
        }

        static void Select(Item item)
        {
            if (item.View.SelectionMode == SelectionMode.Multiple)
            {
                if (!item.View.SelectedItems.Remove(item.Value))
                    item.View.SelectedItems.Add(item.Value);
            }
            else
                item.View.SelectedItem = item.Value;
        }

        static void Walk(Element e, string pad, List<string> texts)
        {
            if (e is VisualElement { IsVisible: false })
                return;
            var off = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null)
            {
                Group(e, pad, $"[{Add(new Tapped(tap, (View)e))}] ", off);
                return;
            }
            switch (e)
            {
                case Label label:
                    if (texts != null)
                        texts.Add(LabelText(label));
                    else if (LabelText(label) != "")
                        _lines.Add(pad + LabelText(label));
                    return;
                case Button b: _lines.Add($"{pad}[{Add(b)}] button: {Clean(b.Text)}{off}"); return;
                case ImageButton b: _lines.Add($"{pad}[{Add(b)}] image button: {(b.Source is FontImageSource f ? Clean(f.Glyph) : b.Source?.ToString())}{off}"); return;
                case InputView i:
                    var kind = i is Entry ? "entry" : i is Editor ? "editor" : "search";
                    var value = string.IsNullOrEmpty(i.Text) ? $"({i.Placeholder})" : (i as Entry)?.IsPassword == true ? new string('*', i.Text.Length) : i.Text;
                    _lines.Add($"{pad}[{Add(i)}] {kind}: {value}{off}");
                    return;
                case Picker k:
                    // A long list shows only its range: "0=10 .. 1790=1800".
                    var options = k.Items.Count > 12 ? $"0={k.Items[0]} .. {k.Items.Count - 1}={k.Items[k.Items.Count - 1]}"
                        : string.Join(", ", k.Items.Select((o, index) => $"{index}={o}"));
                    _lines.Add($"{pad}[{Add(k)}] picker {k.Title}: {(k.SelectedIndex >= 0 ? k.Items[k.SelectedIndex] : "(none)")} [{options}]{off}");
                    return;
                case DatePicker d: _lines.Add($"{pad}[{Add(d)}] date: {d.Date:yyyy-MM-dd}{off}"); return;
                case Switch s: _lines.Add($"{pad}[{Add(s)}] switch: {(s.IsToggled ? "on" : "off")}{off}"); return;
                case CheckBox c: _lines.Add($"{pad}[{Add(c)}] checkbox: {(c.IsChecked ? "[x]" : "[ ]")}{off}"); return;
                case ItemsView items: Items(items, pad); return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Walk(child, pad, texts);
        }

        /// <summary>
        /// One line for a tappable view or a list item: its labels' texts joined, then the controls
        /// inside it, indented.
        /// </summary>
        static void Group(Element e, string pad, string prefix, string suffix)
        {
            var at = _lines.Count;
            _lines.Add(null);
            var texts = new List<string>();
            if (e is Label label)
                texts.Add(LabelText(label));
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Walk(child, pad + "  ", texts);
            _lines[at] = pad + prefix + string.Join(" | ", texts.Where(t => t != "")) + suffix;
        }

        /// <summary>
        /// A list's items as the platform realizes them: a view from the item template for each item,
        /// its binding context the item, kept while the item stays in the list.
        /// </summary>
        static void Items(ItemsView view, string pad)
        {
            // A grouped list shows each group's header (from GroupHeaderTemplate), then its items.
            var groups = (view as GroupableItemsView)?.IsGrouped == true ? view.ItemsSource?.Cast<object>().ToList() : null;
            var items = view.ItemsSource?.Cast<object>().SelectMany(i => groups != null ? new[] { i }.Concat(((System.Collections.IEnumerable)i).Cast<object>()) : new[] { i }).ToList() ?? new List<object>();
            var views = _itemViews.GetOrCreateValue(view);
            foreach (var gone in views.Keys.Where(k => !items.Contains(k)).ToList())
            {
                view.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }
            Extra(view, (view as StructuredItemsView)?.Header, pad);
            if (items.Count == 0)
                Extra(view, view.EmptyView, pad);
            var selectable = view as SelectableItemsView;
            // Every item gets its own view, made once and kept while the item stays in the list,
            // unlike the Android CollectionView, which makes views only for items on screen and
            // reuses them while scrolling; ItemSizingStrategy and other layout settings are not
            // read here.
            foreach (var item in items)
            {
                if (!views.TryGetValue(item, out var itemView))
                {
                    var template = groups?.Contains(item) == true ? ((GroupableItemsView)view).GroupHeaderTemplate : view.ItemTemplate;
                    itemView = template?.SelectDataTemplate(item, view).CreateContent() as View ?? new Label { Text = item?.ToString() };
                    itemView.BindingContext = item;
                    view.AddLogicalChild(itemView);
                    views[item] = itemView;
                }
                if (groups?.Contains(item) == true)
                    Group(itemView, pad, "", "");
                else if (selectable == null || selectable.SelectionMode == SelectionMode.None)
                    Group(itemView, pad, "- ", "");
                else
                {
                    var selected = selectable.SelectionMode == SelectionMode.Multiple ? selectable.SelectedItems.Contains(item) : Equals(selectable.SelectedItem, item);
                    Group(itemView, pad, $"[{Add(new Item(selectable, item))}] ", selected ? " (selected)" : "");
                }
            }
            Extra(view, (view as StructuredItemsView)?.Footer, pad);
        }

        static void Extra(ItemsView view, object content, string pad)
        {
            if (content is View extra)
            {
                if (extra.Parent != view)
                    view.AddLogicalChild(extra);
                Walk(extra, pad, null);
            }
            else if (content != null)
                _lines.Add(pad + Clean(content.ToString()));
        }

        static int Add(object target)
        {
            _targets.Add(target);
            return _targets.Count;
        }

        static string LabelText(Label label)
        {
            return Clean(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
        }

        /// <summary>
        /// One line of text; icon-font glyphs (private-use characters) are shown as {code}.
        /// </summary>
        static string Clean(string text)
        {
            return string.Concat((text ?? "").Select(c => c >= '\uE000' && c <= '\uF8FF' ? $"{{{(int)c:x}}}" : c == '\n' ? " " : c == '\r' ? "" : c.ToString()));
        }

        record Tapped(TapGestureRecognizer Gesture, View View);

        record Item(SelectableItemsView View, object Value);
    }
}

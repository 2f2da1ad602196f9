// Stand-in for the Android head, its renderer and its input: starts the app, shows the screen as text, turns commands into touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LanleRa.Phone
{
    public class PhoneOptions
    {
        public string CompanyCheckUrl { get; set; } = "http://127.0.0.1:8401/api/Company/validatecompany";

        public string DataFolder { get; set; } = "phone-data";

        public string PhotosFolder { get; set; }

        public static PhoneOptions Parse(string[] args)
        {
            var options = new PhoneOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException($"{args[i]} needs a value");
                switch (args[i++])
                {
                    case "--company-check": options.CompanyCheckUrl = value; break;
                    case "--data": options.DataFolder = value; break;
                    case "--photos": options.PhotosFolder = value; break;
                    default: throw new ArgumentException($"unknown option {args[i - 1]}");
                }
            }
            return options;
        }
    }

    /// <summary>
    /// Plays the phone for the app: Start, then Execute one command at a time; each returns the screen as text.
    /// Xamarin.Forms keeps its platform in statics, so one PhoneHost runs at a time in a process.
    /// </summary>
    public class PhoneHost
    {
        private const int RowsPerScreen = 10;
        private static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan MaximumWait = TimeSpan.FromSeconds(20);

        private readonly List<object> _dialogs = new List<object>();
        private readonly ConditionalWeakTable<ListView, ListState> _lists = new ConditionalWeakTable<ListView, ListState>();
        private HashSet<Page> _shown = new HashSet<Page>();
        private List<Item> _items;
        private MainThread _mainThread;
        private PhonePlatformServices _services;
        private PhoneSaveFile _saveFile;

        public const string Help = "commands: tap N | type N text | pick N index-or-text | date N yyyy-MM-dd | time N HH:mm | check N | "
            + "scroll N (a list shows 10 rows more) | menu | back | answer N|text | show | help | quit";

        public Application App { get; private set; }

        public bool HasQuit { get; private set; }

        public void Start(PhoneOptions options)
        {
            var dataFolder = Path.GetFullPath(options.DataFolder);
            Directory.CreateDirectory(dataFolder);
            LoadReferences(typeof(App).Assembly, new HashSet<string>());
            _mainThread = new MainThread();
            _services = new PhonePlatformServices(_mainThread);
            _saveFile = new PhoneSaveFile(dataFolder);
            Device.PlatformServices = _services;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            AppSettings.CompanyCheckUrl = options.CompanyCheckUrl;
            if (options.PhotosFolder != null)
            {
                CrossMedia.PhotoFolder = Path.GetFullPath(options.PhotosFolder);
            }
            _mainThread.Invoke(() =>
            {
                Registrar.RegisterAll(new Type[0]);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new PhoneSystemResources());
                DependencyService.RegisterSingleton<IDeserializer>(new PhonePropertiesStore(dataFolder));
                DependencyService.RegisterSingleton<ISaveFile>(_saveFile);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _dialogs.Add(args));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _dialogs.Add(args));
                App = new App();
                Application.Current = App;
                App.SendStart();
                return true;
            });
            RunUntilIdle();
        }

        /// <summary>Carries out one command, runs the app until it is idle and returns the screen.</summary>
        public string Execute(string command)
        {
            string answer = _mainThread.Invoke(() => Run(command.Trim()));
            RunUntilIdle();
            return (answer == null ? "" : answer + Environment.NewLine) + Screen();
        }

        /// <summary>The screen as text, then what happened beside it: app errors, an opened address, a saved file.</summary>
        public string Screen()
        {
            return _mainThread.Invoke(() =>
            {
                var text = new StringBuilder(Render().Text);
                lock (_mainThread.Errors)
                {
                    foreach (var error in _mainThread.Errors)
                    {
                        Console.Error.WriteLine(error);
                        text.AppendLine($"! app error: {error.GetType().Name}: {error.Message}");
                    }
                    _mainThread.Errors.Clear();
                }
                if (_services.OpenedUri != null)
                {
                    text.AppendLine($"browser opened {_services.OpenedUri}");
                }
                if (_saveFile.LastSaved != null)
                {
                    text.AppendLine($"file saved {_saveFile.LastSaved}");
                }
                _services.OpenedUri = _saveFile.LastSaved = null;
                return text.ToString();
            });
        }

        /// <summary>Runs posted work until the app is idle; pages and list rows that come into view are told so.</summary>
        public void RunUntilIdle()
        {
            var deadline = _mainThread.Now + MaximumWait;
            do
            {
                // An async void handler that awaits an open alert waits for the user, not for the app.
                _mainThread.WaitIdle(Settle, deadline, () => _dialogs.Count > 0);
            }
            while (_mainThread.Invoke(() => Render().Changed) && _mainThread.Now < deadline);
            HasQuit |= _services.QuitRequested;
        }

        /// <summary>The app goes to sleep (its properties are saved) and the phone stops.</summary>
        public void Stop()
        {
            _mainThread.Invoke(() =>
            {
                App.SendSleep();
                return true;
            });
            RunUntilIdle();
            _mainThread.Invoke(() =>
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
                return true;
            });
            _mainThread.Stop();
        }

        private static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (var name in assembly.GetReferencedAssemblies().Where(name => seen.Add(name.FullName)))
            {
                try
                {
                    LoadReferences(Assembly.Load(name), seen);
                }
                catch (FileNotFoundException)
                {
                }
            }
        }

        private string Run(string command)
        {
            var words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }
            var argument = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "show": return null;
                case "help": return Help;
                case "quit":
                    HasQuit = true;
                    return null;
                case "answer": return Answer(command.Substring(6).Trim());
                case "back": return Back();
            }
            if (_dialogs.Count > 0)
            {
                return "an alert is open: answer it first";
            }
            if (words[0] == "menu")
            {
                var flyout = PagePath().OfType<FlyoutPage>().FirstOrDefault();
                if (flyout == null)
                {
                    return "there is no menu here";
                }
                flyout.IsPresented = !flyout.IsPresented;
                return null;
            }
            _items = _items ?? Render().Items;
            if (words.Length < 2 || !int.TryParse(words[1], out int number) || number < 1 || number > _items.Count)
            {
                return words.Length < 2 ? $"unknown command: {command}; {Help}" : $"no item {words[1]} on the screen";
            }
            var item = _items[number - 1];
            var element = item.Element;
            if (!IsEnabled(element))
            {
                return $"item {number} is disabled";
            }
            switch (words[0])
            {
                case "tap": return Tap(item);
                case "type" when element is InputView input:
                    if (input.IsReadOnly)
                    {
                        return $"item {number} is read-only";
                    }
                    // The text is set in one step, so the app gets a single TextChanged carrying
                    // the whole value; unlike typing on an Android keyboard, the entry is not
                    // focused first and no Focused, Unfocused or Completed event is raised.
                    input.Text = argument.Length > input.MaxLength ? argument.Substring(0, input.MaxLength) : argument;
                    return null;
                case "pick" when element is Picker picker:
                    int index = picker.Items.IndexOf(argument);
                    if (index < 0 && int.TryParse(argument, out int position) && position >= 1 && position <= picker.Items.Count)
                    {
                        index = position - 1;
                    }
                    if (index < 0)
                    {
                        return $"picker {number} has no item {argument}";
                    }
                    // The choice takes effect at once. No picker dialog opens, and the picker gets
                    // no Focused or Unfocused event, unlike a tap on an Android picker.
                    picker.SelectedIndex = index;
                    return null;
                case "date" when element is DatePicker datePicker:
                    if (!DateTime.TryParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    {
                        return "a date is written yyyy-MM-dd";
                    }
                    datePicker.Date = date;
                    return null;
                case "time" when element is TimePicker timePicker:
                    if (!TimeSpan.TryParseExact(argument, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan time))
                    {
                        return "a time is written HH:mm";
                    }
                    timePicker.Time = time;
                    return null;
                case "check" when element is CheckBox || element is Switch:
                    return Tap(item);
                case "scroll" when element is ListView list:
                    // Each scroll shows a fixed count of further rows, whatever their height,
                    // where an Android list shows as many rows as fit its height.
                    _lists.GetOrCreateValue(list).Rows += RowsPerScreen;
                    return null;
            }
            return $"cannot {words[0]} item {number} ({item.Line})";
        }

        private string Tap(Item item)
        {
            switch (item.Element)
            {
                case Button button:
                    // Only Clicked and the button's command are raised here; a touch on Android
                    // also sends Pressed and Released.
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return null;
                case ToolbarItem toolbarItem:
                    ((IMenuItemController)toolbarItem).Activate();
                    return null;
                case CheckBox checkBox:
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
            }
            // The touch goes to the nearest view that takes taps: the item itself, a view around it, or its list row.
            for (Element element = item.Cell ?? item.Element; element != null; element = element.Parent)
            {
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        recognizer.SendTapped(view);
                    }
                    return null;
                }
                var row = _items.FirstOrDefault(candidate => candidate.Cell == element && candidate.List != null);
                if (row != null)
                {
                    if (row.Group >= 0)
                    {
                        row.List.NotifyRowTapped(row.Group, row.Index, row.Cell);
                    }
                    else
                    {
                        row.List.NotifyRowTapped(row.Index, row.Cell);
                    }
                    return null;
                }
            }
            return $"nothing happens on a tap of {item.Line}";
        }

        private string Back()
        {
            if (_dialogs.Count > 0)
            {
                // A dialog closed with back answers its cancel button.
                var dialog = _dialogs.Last();
                _dialogs.Remove(dialog);
                if (dialog is AlertArguments alert)
                {
                    alert.SetResult(false);
                }
                else
                {
                    ((ActionSheetArguments)dialog).SetResult(((ActionSheetArguments)dialog).Cancel);
                }
                return null;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                PopupNavigation.Instance.PopAsync();
                return null;
            }
            var modalStack = App.MainPage.Navigation.ModalStack;
            var top = modalStack.Count > 0 ? modalStack.Last() : App.MainPage;
            if (top.SendBackButtonPressed())
            {
                return null;
            }
            if (modalStack.Count > 0)
            {
                App.MainPage.Navigation.PopModalAsync();
                return null;
            }
            return "back: there is nothing to go back to (the app would close)";
        }

        private string Answer(string choice)
        {
            if (_dialogs.Count == 0)
            {
                return "no alert is open";
            }
            var dialog = _dialogs.Last();
            var buttons = Buttons(dialog);
            int index = buttons.IndexOf(choice);
            if (index < 0 && int.TryParse(choice, out int number) && number >= 1 && number <= buttons.Count)
            {
                index = number - 1;
            }
            if (index < 0)
            {
                return $"the alert has no button {choice}";
            }
            _dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
            {
                alert.SetResult(alert.Accept != null && index == 0);
            }
            else
            {
                ((ActionSheetArguments)dialog).SetResult(buttons[index]);
            }
            return null;
        }

        private static List<string> Buttons(object dialog)
        {
            var buttons = dialog is AlertArguments alert
                ? new[] { alert.Accept, alert.Cancel }
                : ((ActionSheetArguments)dialog).Buttons.Concat(new[] { ((ActionSheetArguments)dialog).Destruction, ((ActionSheetArguments)dialog).Cancel });
            return buttons.Where(button => button != null).ToList();
        }

        /// <summary>The pages from the top page down to the one the phone shows (a popup is not part of it).</summary>
        private List<Page> PagePath()
        {
            var modalStack = App.MainPage?.Navigation.ModalStack;
            var page = modalStack?.Count > 0 ? modalStack.Last() : App.MainPage;
            var path = new List<Page>();
            while (page != null)
            {
                path.Add(page);
                page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail)
                    : page is IPageContainer<Page> container ? container.CurrentPage : null;
            }
            return path;
        }

        /// <summary>Pages with a renderer: those on the path, and the other side of a flyout page, which stays attached.</summary>
        private static void Attach(Page page, HashSet<Page> attached)
        {
            if (page == null || !attached.Add(page))
            {
                return;
            }
            if (page is FlyoutPage flyout)
            {
                Attach(flyout.Flyout, attached);
                Attach(flyout.Detail, attached);
            }
            else if (page is IPageContainer<Page> container)
            {
                Attach(container.CurrentPage, attached);
            }
        }

        private (string Text, bool Changed, List<Item> Items) Render()
        {
            var screen = new Rendering(this);
            var path = PagePath();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var attached = new HashSet<Page>();
            Attach(path.FirstOrDefault(), attached);
            if (popup != null)
            {
                attached.Add(popup);
            }
            foreach (var page in _shown.Where(page => !attached.Contains(page)).ToList())
            {
                page.SendDisappearing();
                screen.Changed = true;
            }
            foreach (var page in attached.Where(page => !_shown.Contains(page)).ToList())
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                screen.Changed = true;
            }
            _shown = attached;

            var shown = (Page)popup ?? path.LastOrDefault();
            if (shown == null)
            {
                _items = screen.Items;
                return ("(no page)" + Environment.NewLine, screen.Changed, screen.Items);
            }
            screen.Text.Append($"== {shown.GetType().Name}: \"{shown.Title}\"");
            if (popup != null)
            {
                screen.Text.Append($" (popup over {path.Last().GetType().Name})");
            }
            if (path.OfType<FlyoutPage>().Any(flyout => flyout.IsPresented))
            {
                screen.Text.Append(" (menu open)");
            }
            if (shown.IsBusy)
            {
                screen.Text.Append(" (busy)");
            }
            // The platform lays the app out in the direction the app chose through the Grial kit.
            if (DependencyService.Get<UXDivers.Artina.Shared.ILayoutDirectionServiceLocator>(DependencyFetchTarget.GlobalInstance)?.Service.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.RightToLeft)
            {
                screen.Text.Append(" (right to left)");
            }
            screen.Text.AppendLine(" ==");
            if (popup == null)
            {
                var toolbar = path.SelectMany(page => page.ToolbarItems).ToList();
                if (toolbar.Count > 0)
                {
                    screen.Text.AppendLine("toolbar: " + string.Join("  ", toolbar.Select(toolbarItem =>
                        $"[{screen.Add(toolbarItem, "toolbar " + toolbarItem.Text)}] {toolbarItem.Text}{(toolbarItem.IsEnabled ? "" : " (disabled)")}")));
                }
            }
            screen.Walk(shown, 0);
            foreach (var dialog in _dialogs.Skip(_dialogs.Count - 1))
            {
                var buttons = Buttons(dialog);
                if (dialog is AlertArguments alert)
                {
                    screen.Text.AppendLine($"-- alert \"{alert.Title}\": {Quote(alert.Message)}");
                }
                else
                {
                    screen.Text.AppendLine($"-- action sheet \"{((ActionSheetArguments)dialog).Title}\"");
                }
                screen.Text.AppendLine("   " + string.Join("  ", buttons.Select((button, index) => $"answer {index + 1}: {button}")));
            }
            _items = screen.Items;
            return (screen.Text.ToString(), screen.Changed, screen.Items);
        }

        private static bool IsEnabled(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsEnabled || element is MenuItem menuItem && !menuItem.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        private static string Quote(string text) => "\"" + (text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n") + "\"";

        private static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return "glyph " + font.Glyph;
                default: return source?.GetType().Name;
            }
        }

        private sealed class ListState
        {
            public int Rows = RowsPerScreen;
            public readonly HashSet<object> Appeared = new HashSet<object>(ReferenceEqualityComparer.Instance);
        }

        private sealed class Item
        {
            public Element Element;
            public string Line;
            public ListView List;
            public Cell Cell;
            public int Group = -1;
            public int Index;
        }

        /// <summary>One rendering of the screen: its text and its numbered items.</summary>
        private sealed class Rendering
        {
            private readonly PhoneHost _host;

            public Rendering(PhoneHost host)
            {
                _host = host;
            }

            public StringBuilder Text { get; } = new StringBuilder();

            public List<Item> Items { get; } = new List<Item>();

            public bool Changed { get; set; }

            public int Add(Element element, string line, Cell cell = null)
            {
                Items.Add(new Item { Element = element, Line = line, Cell = cell });
                return Items.Count;
            }

            private void Line(int depth, Element element, string line, Cell cell = null)
            {
                Text.AppendLine($"{new string(' ', depth * 3)}[{Add(element, line, cell)}] {line}");
            }

            public void Walk(Element element, int depth)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                {
                    return;
                }
                if (element is ListView list)
                {
                    WalkList(list, depth);
                    return;
                }
                var line = Describe(element);
                bool tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
                if (tappable)
                {
                    line = (line ?? element.GetType().Name) + " (tap)";
                }
                if (line != null)
                {
                    if (element is VisualElement && !IsEnabled(element) && (element is InputView || element is Button || element is Picker
                        || element is DatePicker || element is TimePicker || element is CheckBox || element is Switch))
                    {
                        line += " (disabled)";
                    }
                    Line(depth, element, line);
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                {
                    Walk(child, tappable ? depth + 1 : depth);
                }
            }

            private static string Describe(Element element)
            {
                switch (element)
                {
                    case Label label:
                        var text = label.FormattedText?.ToString() ?? label.Text;
                        return string.IsNullOrEmpty(text) ? null : "label " + Quote(text);
                    case InputView input:
                        string kind = input is Editor ? "editor" : "entry";
                        bool password = input is Entry entry && entry.IsPassword;
                        return $"{kind} {Quote(password ? new string('•', input.Text?.Length ?? 0) : input.Text)}"
                            + (string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder) ? " placeholder " + Quote(input.Placeholder) : "")
                            + (password ? " (password)" : "") + (input.IsReadOnly ? " (read-only)" : "");
                    case Picker picker:
                        return $"picker {Quote(picker.Title)} = {Quote(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}: "
                            + string.Join(", ", picker.Items.Select((option, index) => $"{index + 1}) {option}"));
                    case DatePicker datePicker: return "date " + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    case TimePicker timePicker: return "time " + timePicker.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                    case CheckBox checkBox: return "check " + (checkBox.IsChecked ? "[x]" : "[ ]");
                    case Switch toggle: return "switch " + (toggle.IsToggled ? "on" : "off");
                    case Button button: return $"button {Quote(button.Text)}" + (button.ImageSource != null ? " " + Source(button.ImageSource) : "");
                    case ImageButton imageButton: return "button " + Source(imageButton.Source);
                    case Image image: return image.Source == null ? null : "image " + Source(image.Source);
                    case WebView webView:
                        return "web " + (webView.Source is UrlWebViewSource url ? url.Url : webView.Source is HtmlWebViewSource ? "(html)" : "");
                    case ActivityIndicator indicator: return indicator.IsRunning ? "busy" : null;
                    default: return null;
                }
            }

            private void WalkList(ListView list, int depth)
            {
                var state = _host._lists.GetOrCreateValue(list);
                var templatedItems = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                var groups = list.IsGroupingEnabled
                    ? Enumerable.Range(0, templatedItems.Count).Select(index => (TemplatedItemsList<ItemsView<Cell>, Cell>)templatedItems.GetGroup(index)).ToList()
                    : null;
                int total = groups?.Sum(group => group.Count) ?? templatedItems.Count;
                Line(depth, list, $"list ({total} rows)");
                if (list.HeaderElement != null)
                {
                    Walk(list.HeaderElement, depth + 1);
                }
                int shown = 0;
                for (int group = 0; group < (groups?.Count ?? 1) && shown < state.Rows; group++)
                {
                    var rows = groups != null ? (IReadOnlyList<Cell>)groups[group] : templatedItems;
                    if (groups != null && groups[group].HeaderContent != null)
                    {
                        WalkCell(list, groups[group].HeaderContent, "group", depth + 1);
                    }
                    for (int index = 0; index < rows.Count && shown < state.Rows; index++, shown++)
                    {
                        var cell = rows[index];
                        var row = WalkCell(list, cell, "row", depth + 1);
                        row.List = list;
                        row.Group = groups != null ? group : -1;
                        row.Index = index;
                        if (state.Appeared.Add(cell.BindingContext ?? cell))
                        {
                            // The cell tells its list too, which raises ItemAppearing.
                            cell.SendAppearing();
                            Changed = true;
                        }
                    }
                }
                if (total > shown)
                {
                    Text.AppendLine($"{new string(' ', (depth + 1) * 3)}... {total - shown} more rows (scroll {Items.IndexOf(Items.First(item => item.Element == list)) + 1})");
                }
                if (list.FooterElement != null)
                {
                    Walk(list.FooterElement, depth + 1);
                }
            }

            private Item WalkCell(ListView list, Cell cell, string kind, int depth)
            {
                var line = cell is TextCell textCell ? $"{kind} {Quote(textCell.Text)}" + (string.IsNullOrEmpty(textCell.Detail) ? "" : " " + Quote(textCell.Detail)) : kind;
                Line(depth, list, line, cell);
                var item = Items.Last();
                if (cell is ViewCell viewCell && viewCell.View != null)
                {
                    Walk(viewCell.View, depth + 1);
                }
                return item;
            }
        }
    }
}

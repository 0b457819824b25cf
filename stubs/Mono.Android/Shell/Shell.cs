// Part of the Android host stand-in (Mono.Android): the device shell's drive logic. It starts the
// app on the Device, takes one command a line (tap, type, check, select, menu, dialog, back, scan,
// wait ...) and prints the screen after each: the activity, its visible views in order with id
// name, type, text and state, list rows, the open dialog and its buttons, toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace DeviceShell
{
    public class Shell
    {
        private readonly TextWriter output;

        public Shell(TextWriter output)
        {
            this.output = output;
        }

        public const string Help = "commands: show | tap ID|TEXT | longtap ID|TEXT [ROW] | type ID TEXT (ID may be PARENT/ID or LIST/ROW/ID) | enter ID | check ID | select ID N | menu [ID|TEXT|up] | dialog BUTTON | back | refresh ID | draw ID X,Y X,Y... | scan TEXT | pick PATH | date YYYY-MM-DD | time HH:MM | wait [SCREEN] [SECONDS] | quit";

        /// <summary>Starts the app (its Application, then its launcher activity) and prints the first screen.</summary>
        public void Start(Assembly app, Type resourceClass = null, Type launcher = null, string resourceDirectory = null)
        {
            Guard(() => Device.Start(app, resourceClass, launcher, resourceDirectory));
            Guard(() => output.Write(Screen()));
        }

        /// <summary>Reads commands until quit or the end of input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Execute(line))
                    break;
            }
        }

        /// <summary>Carries out one command and prints the screen; false for quit.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            output.WriteLine("> " + line);
            var parts = line.Split(new[] { ' ' }, 2);
            var command = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            if (command == "quit" || command == "exit")
                return false;
            Guard(() => Do(command, rest));
            Guard(() => Device.RunPending(100));
            Guard(() => output.Write(Screen()));
            return true;
        }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (ShellException e)
            {
                output.WriteLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                // As on a phone, an exception on the UI thread goes to the app's handlers first.
                if (Android.Runtime.AndroidEnvironment.RaiseThrowable(inner))
                {
                    output.WriteLine("exception (handled by the app): " + inner.GetType().FullName + ": " + inner.Message);
                    return;
                }

                // A phone would end the app's process here. The shell only prints the exception
                // with up to six stack lines and goes on with the app in whatever state it was
                // left.
                output.WriteLine("CRASH: " + inner.GetType().FullName + ": " + inner.Message);
                foreach (var frame in (inner.StackTrace ?? string.Empty).Split('\n').Take(6))
                    output.WriteLine("  " + frame.Trim());
            }
        }

        private void Do(string command, string rest)
        {
            switch (command)
            {
                case "show":
                    break;
                case "help":
                    output.WriteLine(Help);
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "longtap":
                    LongTap(rest);
                    break;
                case "type":
                {
                    var (target, text) = Split(rest);
                    var view = Find(target) as TextView ?? throw new ShellException("no text field '" + target + "'");
                    view.RequestFocus();
                    view.Type(text);
                    break;
                }

                case "enter":
                {
                    var view = Find(rest) ?? throw new ShellException("no view '" + rest + "'");
                    if (!(view is TextView text && text.PerformEditorAction(Android.Views.InputMethods.ImeAction.Done)))
                    {
                        view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Enter));
                        view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Enter));
                    }

                    break;
                }

                case "check":
                {
                    var view = Find(rest) as CompoundButton ?? throw new ShellException("no check box '" + rest + "'");
                    view.PerformClick();
                    break;
                }

                case "select":
                {
                    var (target, number) = Split(rest);
                    var list = Find(target) as AdapterView ?? throw new ShellException("no list or spinner '" + target + "'");
                    var position = Row(list, number);
                    if (list is Spinner spinner)
                        spinner.SetSelection(position);
                    else
                        list.PerformItemClick(list.GetChildAt(position), position, list.GetItemIdAtPosition(position));
                    break;
                }

                case "menu":
                    Menu(rest);
                    break;
                case "dialog":
                    DialogButton(rest);
                    break;
                case "back":
                    Device.Back();
                    break;
                case "refresh":
                {
                    var view = Find(rest) as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout ?? throw new ShellException("no pull-to-refresh list '" + rest + "'");
                    view.PerformRefresh();
                    break;
                }

                case "draw":
                {
                    // draw ID x,y x,y ...: one stroke of the finger through the points.
                    var (target, points) = Split(rest);
                    var view = Find(target) ?? throw new ShellException("no view '" + target + "'");
                    var coordinates = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(','))
                        .Select(p => (x: float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), y: float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)))
                        .ToList();
                    if (coordinates.Count == 0)
                        throw new ShellException("draw needs points x,y");
                    for (var i = 0; i < coordinates.Count; i++)
                    {
                        var action = i == 0 ? MotionEventActions.Down : MotionEventActions.Move;
                        view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, coordinates[i].x, coordinates[i].y, 0));
                    }

                    var last = coordinates[coordinates.Count - 1];
                    view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, last.x, last.y, 0));
                    break;
                }

                case "scan":
                    if (!Device.ScanPending)
                        throw new ShellException("no scanner is open");
                    Device.CompleteScan(rest);
                    break;
                case "pick":
                    if (!Device.PickPending)
                        throw new ShellException("no file picker is open");
                    if (!File.Exists(rest))
                        throw new ShellException("no file '" + rest + "'");
                    Device.CompletePick(Path.GetFullPath(rest));
                    break;
                case "date":
                {
                    // date YYYY-MM-DD sets the open date picker (its months count from 0); OK then gives the date to the app.
                    var picker = Device.CurrentDialog?.ContentView as DatePicker ?? throw new ShellException("no date picker is open");
                    if (!DateTime.TryParseExact(rest, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date))
                        throw new ShellException("date needs YYYY-MM-DD");
                    picker.UpdateDate(date.Year, date.Month - 1, date.Day);
                    break;
                }

                case "time":
                {
                    // time HH:MM sets the open time picker; OK then gives the time to the app.
                    var picker = Device.CurrentDialog?.ContentView as TimePicker ?? throw new ShellException("no time picker is open");
                    if (!DateTime.TryParseExact(rest, "HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var time))
                        throw new ShellException("time needs HH:MM");
                    picker.Hour = time.Hour;
                    picker.Minute = time.Minute;
                    break;
                }

                case "wait":
                {
                    // "wait 5" runs the UI loop for five seconds; "wait MenuActivity 30" stops early once that screen is on top.
                    var (screen, limit) = char.IsLetter(rest.FirstOrDefault()) ? Split(rest) : (null, rest);
                    var seconds = limit.Length == 0 ? 2.0 : double.Parse(limit, System.Globalization.CultureInfo.InvariantCulture);
                    var until = DateTime.UtcNow.AddSeconds(seconds);
                    while (DateTime.UtcNow < until && (screen == null || Device.Current?.GetType().Name != screen))
                        Device.RunPending(Math.Max(1, Math.Min(100, (int)(until - DateTime.UtcNow).TotalMilliseconds)));
                    break;
                }

                default:
                    throw new ShellException("unknown command '" + command + "'; " + Help);
            }
        }

        private static (string, string) Split(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, 2);
            return (parts[0], parts.Length > 1 ? parts[1] : string.Empty);
        }

        private static int Row(AdapterView list, string number)
        {
            // Every row is expected to have a child view, so a position doubles as a child index.
            // An Android list only keeps views for the rows on screen, so the two differ once it
            // scrolls.
            var rows = list is Spinner ? list.Count : list.ChildCount;
            if (!int.TryParse(number, out var position) || position < 0 || position >= rows)
                throw new ShellException("no row '" + number + "' (" + rows + " rows)");
            return position;
        }

        private void Tap(string target)
        {
            // An action bar tab is tapped by its text.
            var tab = Device.Current?.ActionBar.Tabs.FirstOrDefault(t => string.Equals(t.Text, target, StringComparison.OrdinalIgnoreCase));
            if (Find(target) == null && tab != null)
            {
                tab.Select();
                return;
            }

            var view = Find(target) ?? throw new ShellException("no view '" + target + "'");
            // A tap on a part of a list row that takes no clicks itself goes to the row, as on a phone.
            var row = view;
            while (!row.TakesClicks && row.Parent is View parent && !(parent is AdapterView))
                row = parent;
            if (!row.TakesClicks && row.Parent is AdapterView list && !(list is Spinner))
            {
                var position = list.Rows.IndexOf(row);
                list.PerformItemClick(row, position, list.GetItemIdAtPosition(position));
                return;
            }

            // A tap on a disabled view does nothing on a phone; here it is reported as an error
            // and no click runs.
            if (!view.Enabled)
                throw new ShellException("'" + target + "' is disabled");
            // In touch mode only text fields take the focus.
            if (view is EditText)
                view.RequestFocus();
            // The tap goes straight to PerformClick, so touch listeners and OnTouchEvent overrides
            // never see it, unlike a finger on a phone.
            view.PerformClick();
        }

        private void LongTap(string rest)
        {
            var (target, number) = Split(rest);
            var view = Find(target) ?? throw new ShellException("no view '" + target + "'");
            if (view is AdapterView list && number.Length > 0)
            {
                var position = Row(list, number);
                list.PerformItemLongClick(list.GetChildAt(position), position, list.GetItemIdAtPosition(position));
                return;
            }

            view.PerformLongClick();
        }

        private void Menu(string target)
        {
            if (Device.ContextMenu != null)
            {
                var item = FindItem(Device.ContextMenu, target) ?? throw new ShellException("no context menu item '" + target + "'");
                Device.SelectContextItem(item);
                return;
            }

            if (target.Length == 0)
                return;
            if (target.Equals("up", StringComparison.OrdinalIgnoreCase) || target.Equals("home", StringComparison.OrdinalIgnoreCase))
            {
                var home = new MenuItem { ItemId = Android.Resource.Id.Home };
                Device.SelectOptionsItem(home);
                return;
            }

            var menu = Device.OptionsMenu();
            var chosen = FindItem(menu, target) ?? throw new ShellException("no menu item '" + target + "'");
            if (!chosen.IsEnabled)
                throw new ShellException("menu item '" + target + "' is disabled");
            Device.SelectOptionsItem(chosen);
        }

        private static IMenuItem FindItem(Android.Views.Menu menu, string target) =>
            menu.Items.FirstOrDefault(i => i.IsVisible && Device.Resources.NameOf(i.ItemId) == target)
            ?? menu.Items.FirstOrDefault(i => i.IsVisible && string.Equals(i.TitleFormatted, target, StringComparison.OrdinalIgnoreCase))
            ?? (int.TryParse(target, out var index) && index >= 0 && index < menu.Items.Count ? menu.Items[index] : null);

        private void DialogButton(string target)
        {
            var dialog = Device.CurrentDialog ?? throw new ShellException("no dialog is open");
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? dialog.Buttons.FirstOrDefault(b => string.Equals(ButtonKind(b.Id), target, StringComparison.OrdinalIgnoreCase));
            if (button != null)
            {
                button.PerformClick();
                return;
            }

            if (FindIn(dialog.ContentView, target) == null)
                throw new ShellException("no dialog button '" + target + "'");
            Tap(target);
        }

        private static string ButtonKind(int which) => ((DialogButtonType)which).ToString();

        /// <summary>A visible view of the open dialog, else of the activity: by id name, then by its text.</summary>
        public static View Find(string target)
        {
            var dialog = Device.CurrentDialog;
            if (dialog != null)
                return FindIn(dialog.ContentView, target) ?? dialog.Buttons.FirstOrDefault(b => string.Equals(b.Text, target, StringComparison.OrdinalIgnoreCase));
            return FindIn(Device.Current?.ContentView, target);
        }

        private static View FindIn(View root, string target)
        {
            if (root == null)
                return null;
            // PARENT/ID: a view inside another, for ids a screen holds twice (two search boxes).
            var slash = target.IndexOf('/');
            var parent = slash > 0 ? FindIn(root, target.Substring(0, slash)) : null;
            if (parent != null)
            {
                // LIST/ROW/ID: a view in one row of a list, for ids every row holds.
                var rest = target.Substring(slash + 1);
                var rowSlash = rest.IndexOf('/');
                if (parent is AdapterView list && rowSlash > 0 && int.TryParse(rest.Substring(0, rowSlash), out var row) && row < list.ChildCount)
                    return FindIn(list.GetChildAt(row), rest.Substring(rowSlash + 1));
                return FindIn(parent, rest);
            }
            var views = Visible(root).ToList();
            return views.FirstOrDefault(v => Device.Resources.NameOf(v.Id) == target)
                ?? views.FirstOrDefault(v => string.Equals(Device.Resources.NameOf(v.Id), target, StringComparison.OrdinalIgnoreCase))
                ?? views.FirstOrDefault(v => v is TextView t && string.Equals(t.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group && !(view is Spinner))
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Visible(group.GetChildAt(i)))
                        yield return child;
                }
            }
        }

        /// <summary>The screen as text.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var activity = Device.Current;
            if (activity == null)
            {
                text.AppendLine("== (no activity: the app has closed)");
            }
            else
            {
                text.AppendLine("== " + activity.GetType().Name + " \"" + activity.Title + "\"" + (activity.ActionBar.HomeAsUp ? " [up]" : string.Empty));
                if (activity.ActionBar.TabCount > 0)
                    text.AppendLine("  tabs: " + string.Join(" | ", activity.ActionBar.Tabs.Select(t => t == activity.ActionBar.SelectedTab ? "[" + t.Text + "]" : t.Text)));
                if (activity.ContentView != null)
                    Describe(activity.ContentView, 1, text);
                var menu = Device.OptionsMenu().Items.Where(i => i.IsVisible).ToList();
                if (menu.Count > 0)
                    text.AppendLine("  menu: " + string.Join(" | ", menu.Select(MenuText)));
            }

            if (Device.ContextMenu != null)
                text.AppendLine("== context menu" + (Device.ContextMenu.HeaderTitle == null ? string.Empty : " \"" + Device.ContextMenu.HeaderTitle + "\"") + ": " + string.Join(" | ", Device.ContextMenu.Items.Where(i => i.IsVisible).Select(MenuText)));
            var dialog = Device.CurrentDialog;
            if (dialog != null)
            {
                text.AppendLine("== dialog" + (dialog.Title == null ? string.Empty : " \"" + dialog.Title + "\""));
                if (dialog is AlertDialog alert && alert.Message != null)
                    text.AppendLine("  " + alert.Message.Replace("\n", "\n  "));
                if (dialog is ProgressDialog progress && progress.Style == ProgressDialogStyle.Horizontal)
                    text.AppendLine("  progress " + progress.Progress + "/" + progress.Max);
                if (dialog.ContentView is DatePicker datePicker)
                    text.AppendLine("  date " + datePicker.DateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                if (dialog.ContentView is TimePicker timePicker)
                    text.AppendLine("  time " + timePicker.Hour.ToString("00") + ":" + timePicker.Minute.ToString("00"));
                if (dialog.ContentView != null)
                    Describe(dialog.ContentView, 1, text);
                if (dialog.Buttons.Count > 0)
                    text.AppendLine("  buttons: " + string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]")));
            }

            if (Device.ScanPending)
                text.AppendLine("== scanner open (scan TEXT, or back)");
            if (Device.PickPending)
                text.AppendLine("== file picker open (pick PATH, or back)");
            foreach (var toast in Device.TakeToasts())
                text.AppendLine("toast: " + toast);
            foreach (var notification in Device.TakeNotifications())
                text.AppendLine("notification: " + notification);
            foreach (var intent in Device.TakeOutsideIntents())
                text.AppendLine("outside the app: " + intent);
            return text.ToString();
        }

        private static string MenuText(IMenuItem item) => (Device.Resources.NameOf(item.ItemId) ?? "-") + " \"" + item.TitleFormatted + "\"" + (item.IsEnabled ? string.Empty : " [disabled]");

        private static void Describe(View view, int depth, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            var group = view as ViewGroup;
            var name = group != null && view.Id == Android.Resource.Id.Content ? null : Device.Resources.NameOf(view.Id);
            var shown = group == null || name != null || view is AdapterView;
            if (shown)
            {
                text.Append(new string(' ', depth * 2)).Append(name ?? "-").Append(' ').Append(view.GetType().Name);
                State(view, text);
                text.AppendLine();
            }

            if (group == null || view is Spinner)
                return;
            var list = view as AdapterView;
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (list != null)
                {
                    text.Append(new string(' ', (depth + 1) * 2)).AppendLine("row " + i + ":");
                    Describe(child, depth + 2, text);
                }
                else
                {
                    Describe(child, shown ? depth + 1 : depth, text);
                }
            }
        }

        private static void State(View view, StringBuilder text)
        {
            switch (view)
            {
                case Spinner spinner:
                    var items = Enumerable.Range(0, spinner.Count).Select(i => spinner.GetItemAtPosition(i)?.ToString()).ToList();
                    text.Append(" \"" + (spinner.SelectedItem?.ToString() ?? string.Empty) + "\" of [" + string.Join(" | ", items) + "]");
                    break;
                case AdapterView list:
                    text.Append(" (" + list.ChildCount + " rows)");
                    break;
                case TextView textView:
                    var value = textView.Text ?? string.Empty;
                    if (textView.InputType.HasFlag(Android.Text.InputTypes.TextVariationPassword))
                        value = new string('*', value.Length);
                    text.Append(" \"" + value.Replace("\n", "\\n") + "\"");
                    if (value.Length == 0 && !string.IsNullOrEmpty(textView.Hint))
                        text.Append(" (hint \"" + textView.Hint + "\")");
                    if (view is CompoundButton button)
                        text.Append(button.Checked ? " [x]" : " [ ]");
                    if (!string.IsNullOrEmpty(textView.Error))
                        text.Append(" error \"" + textView.Error + "\"");
                    break;
                case ImageView image when image.ImageName != null:
                    text.Append(" {" + image.ImageName + "}");
                    break;
            }

            if (!view.Enabled)
                text.Append(" [disabled]");
            if (view.IsFocused)
                text.Append(" [focused]");
        }
    }

    public class ShellException : Exception
    {
        public ShellException(string message) : base(message)
        {
        }
    }
}

// Stand-in for the Windows Phone 7.1 device: it starts an app on the platform stand-in and lets a
// person use it from a terminal, one input a line, printing the screen as text after each.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneDevice
{
    public class Device
    {
        /// <summary>How many timer ticks the dispatcher may run after one input.</summary>
        private const int MaxTicks = 500;

        /// <summary>The app's static fields as they were at its first start, so that every
        /// start begins as a new process would.</summary>
        private static readonly Dictionary<FieldInfo, object> Statics = new Dictionary<FieldInfo, object>();

        private readonly Assembly app;
        private readonly bool light;
        private readonly TextWriter output;
        private readonly Queue<string> pending = new Queue<string>();
        private readonly TextReader reader;
        private List<object> numbered = new List<object>();
        private Application application;

        /// <summary>A device for the app in the assembly; lines typed come from the reader, or
        /// only from Run when it is null.</summary>
        public Device(Assembly app, bool light, TextWriter output, TextReader reader = null)
        {
            this.app = app;
            this.light = light;
            this.output = output;
            this.reader = reader;
        }

        public bool IsRunning { get; private set; }

        /// <summary>The frame of the running app.</summary>
        public PhoneApplicationFrame Frame { get; private set; }

        /// <summary>The page on screen.</summary>
        public PhoneApplicationPage Page => Frame?.Page;

        /// <summary>The last screen printed.</summary>
        public string Screen { get; private set; } = "";

        /// <summary>Starts the app as the phone does: a fresh app (statics as at load), the theme,
        /// the App object, Launching, then the start page of the manifest. Lines given answer the
        /// message boxes shown on the way.</summary>
        public void Start(params string[] lines)
        {
            foreach (string line in lines) pending.Enqueue(line);
            IEnumerable<FieldInfo> fields = app.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            // A new process starts with fresh statics. Here the first Start records every writable
            // static field, and later Starts write those values back. Objects they referenced are
            // restored as the same references, so any changes made to those objects remain.
            // Readonly statics are skipped and keep whatever state they reached.
            foreach (FieldInfo field in fields)
                if (Statics.TryGetValue(field, out object value)) field.SetValue(null, value);
                else Statics[field] = field.GetValue(null);
            Dispatcher.Current.Reset();
            Popup.Open.Clear();
            ContextMenu.Opened_ = null;
            Control.Focused = null;
            SystemTray.IsVisible = true;
            Application.LightTheme = light;
            MessageBox.Handler = AskMessageBox;
            Microsoft.Phone.Tasks.Opened.Report = text => output.WriteLine(text);
            IsRunning = true;
            Safely(() =>
            {
                Type appType = app.GetTypes().First(t => typeof(Application).IsAssignableFrom(t));
                application = (Application)Activator.CreateInstance(appType);
                Frame = (PhoneApplicationFrame)appType.GetProperty("RootFrame").GetValue(application);
                Service()?.RaiseLaunching();
                XDocument manifest;
                using (Stream stream = app.GetManifestResourceStream("WMAppManifest.xml"))
                    manifest = XDocument.Load(stream);
                string start = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
                Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            });
            Print();
        }

        /// <summary>Starts the app and takes every line of the reader, until it ends or the app closes.</summary>
        public void Run()
        {
            Start();
            string line;
            while (IsRunning && (line = reader.ReadLine()) != null) Input(line);
            if (IsRunning) Input("quit");
        }

        /// <summary>Takes the lines as typed, one input each; a message box takes its answer
        /// from the lines that follow.</summary>
        public void Run(params string[] lines)
        {
            foreach (string line in lines) pending.Enqueue(line);
            while (IsRunning && pending.Count > 0) Input(pending.Dequeue());
        }

        private PhoneApplicationService Service()
        {
            return application.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().FirstOrDefault();
        }

        /// <summary>Runs one input; an exception that nothing catches goes to the app's
        /// UnhandledException, and the app closes if that leaves it unhandled.</summary>
        private void Safely(Action action)
        {
            try
            {
                action();
                Dispatcher.Current.RunUntilIdle(MaxTicks);
            }
            catch (Exception exception)
            {
                if (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
                if (application == null) throw;
                if (!application.RaiseUnhandledException(exception))
                {
                    output.WriteLine("[the app closed: " + exception.GetType().Name + ": " + exception.Message + "]");
                    IsRunning = false;
                }
            }
        }

        public void Input(string line)
        {
            output.WriteLine("> " + line);
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            string command = words[0].ToLowerInvariant();
            switch (command)
            {
                case "quit":
                    Close();
                    return;
                case "deactivate":
                    Safely(() => Service()?.RaiseDeactivated());
                    break;
                case "activate":
                    Safely(() => Service()?.RaiseActivated());
                    break;
                case "back":
                    Safely(Back);
                    break;
                case "tap":
                case "hold":
                case "type":
                case "enter":
                case "swipe":
                    object target = words.Length > 1 ? Find(command == "tap" ? line.Trim().Substring(4).Trim() : words[1]) : null;
                    if (target == null)
                    {
                        output.WriteLine("[nothing on screen answers to that]");
                        return;
                    }
                    string rest = words.Length > 2 ? words[2] : "";
                    Safely(() => Act(command, target, rest));
                    break;
                case "ok":
                case "cancel":
                    output.WriteLine("[no message box is open]");
                    return;
                default:
                    output.WriteLine("[inputs: tap N|TEXT, hold N, type N TEXT, enter N, swipe N up|down, back, ok, cancel, deactivate, activate, quit]");
                    return;
            }
            if (IsRunning) Print();
        }

        /// <summary>Quits: the app gets Closing and saves.</summary>
        private void Close()
        {
            Safely(() => Service()?.RaiseClosing());
            IsRunning = false;
            output.WriteLine("[the app closed]");
        }

        private void Back()
        {
            if (ContextMenu.Opened_ != null)
            {
                ContextMenu.Opened_.IsOpen = false;
                return;
            }
            CancelEventArgs e = new CancelEventArgs();
            Page?.BackKey(e);
            if (e.Cancel) return;
            if (Frame.CanGoBack) Frame.GoBack();
            else Close();
        }

        private object Find(string key)
        {
            if (int.TryParse(key, out int number))
                return number >= 1 && number <= numbered.Count ? numbered[number - 1] : null;
            object entry = ContextMenu.Opened_?.Items.FirstOrDefault(i => string.Equals(TextOf(i), key, StringComparison.OrdinalIgnoreCase));
            if (entry != null) return entry;
            if (Page?.ApplicationBar != null && Page.ApplicationBar.IsVisible)
            {
                object button = Page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>()
                    .FirstOrDefault(b => string.Equals(b.Text, key, StringComparison.OrdinalIgnoreCase));
                if (button != null) return button;
            }
            return numbered.FirstOrDefault(n => string.Equals(TextOf(n).Trim(), key, StringComparison.OrdinalIgnoreCase));
        }

        private void Act(string command, object target, string rest)
        {
            UIElement element = target as UIElement;
            switch (command)
            {
                case "tap":
                    Tap(target);
                    break;
                case "hold":
                    if (element == null) break;
                    element.RaiseMouseDown(new MouseButtonEventArgs { OriginalSource = element });
                    Bubble(element, e => e.HasHold, (e, args) => e.RaiseHold(args));
                    for (UIElement e = element; e != null; e = (e as FrameworkElement)?.Parent as UIElement)
                    {
                        ContextMenu menu = ContextMenuService.GetContextMenu(e);
                        if (menu != null) { menu.IsOpen = true; break; }
                    }
                    break;
                case "type":
                case "enter":
                    if (!(target is TextBox box)) { output.WriteLine("[that is not a text box]"); break; }
                    box.Focus();
                    if (command == "type")
                    {
                        // Unlike a keyboard, type first empties the box and then appends each
                        // character with its key events.
                        box.Text = "";
                        foreach (char c in rest) Key(box, KeyOf(c), c.ToString());
                    }
                    else
                        Key(box, System.Windows.Input.Key.Enter, box.AcceptsReturn ? "\r" : "");
                    break;
                case "swipe":
                    if (element == null) break;
                    // The flick carries only a fixed vertical velocity of 1000 up or down, with no
                    // horizontal part, unlike a real gesture.
                    double y = rest.Trim() == "up" ? -1000 : 1000;
                    Bubble(element, e => e.HasManipulation, (e, args) => e.RaiseManipulation(new ManipulationCompletedEventArgs(new Point(0, y)) { OriginalSource = element }));
                    break;
            }
        }

        private static void Key(TextBox box, Key key, string typed)
        {
            box.RaiseKeyDown(new KeyEventArgs(key) { OriginalSource = box });
            if (typed != "")
            {
                box.Text += typed;
                box.SelectionStart = box.Text.Length;
            }
            box.RaiseKeyUp(new KeyEventArgs(key) { OriginalSource = box });
        }

        private static Key KeyOf(char c)
        {
            if (c >= 'a' && c <= 'z') return System.Windows.Input.Key.A + (c - 'a');
            if (c >= 'A' && c <= 'Z') return System.Windows.Input.Key.A + (c - 'A');
            if (c >= '0' && c <= '9') return System.Windows.Input.Key.D0 + (c - '0');
            if (c == ' ') return System.Windows.Input.Key.Space;
            return System.Windows.Input.Key.Unknown;
        }

        /// <summary>Raises a touch event on the element and then on each parent that listens,
        /// until one handles it.</summary>
        private static void Bubble(UIElement element, Func<UIElement, bool> listens, Action<UIElement, GestureEventArgs> raise)
        {
            GestureEventArgs args = new GestureEventArgs { OriginalSource = element };
            for (UIElement e = element; e != null && !args.Handled; e = (e as FrameworkElement)?.Parent as UIElement)
                if (listens(e)) raise(e, args);
        }

        private void Tap(object target)
        {
            switch (target)
            {
                case ApplicationBarIconButton button:
                    if (button.IsEnabled) button.RaiseClick();
                    return;
                case Hyperlink link:
                    if (link.HasClick) link.RaiseClick();
                    else if (link.NavigateUri != null) output.WriteLine("[opens " + link.NavigateUri.OriginalString + "]");
                    return;
            }
            UIElement element = (UIElement)target;
            if (element is Control control && !control.IsEnabled) return;
            // A button takes the focus when pressed, as on the phone, so a text box loses it.
            if (element is ButtonBase pressed) pressed.Focus();
            element.RaiseMouseDown(new MouseButtonEventArgs { OriginalSource = element });
            element.RaiseMouseUp(new MouseButtonEventArgs { OriginalSource = element });
            switch (element)
            {
                case ToggleButton toggle:
                    toggle.IsChecked = toggle.IsChecked != true;
                    toggle.RaiseClick();
                    break;
                case ButtonBase button:
                    button.RaiseClick();
                    break;
                case ToggleSwitch toggleSwitch:
                    toggleSwitch.IsChecked = toggleSwitch.IsChecked != true;
                    break;
                case TextBox box:
                    box.Focus();
                    break;
            }
            Bubble(element, e => e.HasTap, (e, args) => e.RaiseTap(args));
            if (element is MenuItem item)
            {
                item.RaiseClick();
                if (ContextMenu.Opened_ != null) ContextMenu.Opened_.IsOpen = false;
            }
            FrameworkElement parent = element as FrameworkElement;
            while (parent != null && !(parent is Selector)) parent = parent.Parent as FrameworkElement;
            if (parent is Selector selector)
            {
                object entry = element;
                while (!selector.Items.Contains(entry) && entry is FrameworkElement fe) entry = fe.Parent;
                if (selector.Items.Contains(entry)) selector.SelectedIndex = selector.Items.IndexOf(entry);
            }
        }

        /// <summary>Shows the box and waits for ok or cancel.</summary>
        private MessageBoxResult AskMessageBox(string text, string caption, MessageBoxButton buttons)
        {
            string box = "== message box: " + caption + " ==\n" + text + "\n" + (buttons == MessageBoxButton.OK ? "[ok]" : "[ok] [cancel]");
            Print(box);
            while (true)
            {
                string line = pending.Count > 0 ? pending.Dequeue() : reader?.ReadLine();
                // When the person's input ends the box is dismissed; a test that gave no answer fails.
                if (line == null && reader != null) return MessageBoxResult.Cancel;
                // The real MessageBox.Show waits for the user. Here, with no reader and no queued
                // line, it throws instead, so a scripted run must supply ok or cancel.
                if (line == null) throw new InvalidOperationException("The message box \"" + caption + "\" waits for ok or cancel.");
                output.WriteLine("> " + line);
                switch (line.Trim().ToLowerInvariant())
                {
                    case "ok":
                        return MessageBoxResult.OK;
                    case "cancel":
                    case "back":
                        return MessageBoxResult.Cancel;
                    default:
                        output.WriteLine("[the message box waits for ok or cancel]");
                        break;
                }
            }
        }

        private void Print(string messageBox = null)
        {
            StringBuilder screen = new StringBuilder();
            numbered = new List<object>();
            PhoneApplicationPage page = Page;
            screen.AppendLine("== " + (page == null ? "(no page)" : page.GetType().Name) + (light ? " (light theme)" : "") + " ==");
            foreach (Popup popup in Popup.Open.ToList())
            {
                screen.AppendLine("-- popup --");
                Write(popup.Child, screen, 1);
            }
            if (ContextMenu.Opened_ != null)
            {
                screen.AppendLine("-- context menu --");
                Write(ContextMenu.Opened_, screen, 1);
            }
            if (Popup.Open.Count > 0 || ContextMenu.Opened_ != null) screen.AppendLine("-- page --");
            if (page != null) Write(page, screen, 0);
            if (page?.ApplicationBar != null && page.ApplicationBar.IsVisible)
            {
                IEnumerable<ApplicationBarIconButton> buttons = page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>();
                screen.AppendLine("app bar: " + string.Join(" ", buttons.Select(b => "[" + b.Text + (b.IsEnabled ? "" : " (disabled)") + "]")));
            }
            if (messageBox != null) screen.AppendLine(messageBox);
            Screen = screen.ToString();
            output.Write(Screen);
        }

        private static bool Shown(UIElement element)
        {
            return element.Visibility == Visibility.Visible && element.Opacity > 0;
        }

        private static bool TakesInput(UIElement element)
        {
            return element is TextBox || element is ButtonBase || element is ToggleSwitch || element is MenuItem
                || element.HasTap || element.HasHold || element.HasManipulation || ContextMenuService.GetContextMenu(element) != null
                || ((element as FrameworkElement)?.Parent is Selector && element.Visibility == Visibility.Visible);
        }

        private static bool HoldsInput(UIElement element)
        {
            return element.Children_.Any(c => Shown(c) && (TakesInput(c) || HoldsInput(c) || c is RichTextBox));
        }

        /// <summary>Writes the visible text of the element, numbering what takes input.</summary>
        private void Write(UIElement element, StringBuilder screen, int depth)
        {
            if (element == null || !Shown(element)) return;
            string indent = new string(' ', depth * 2);
            if (element is RichTextBox rich)
            {
                foreach (Paragraph paragraph in rich.Blocks.OfType<Paragraph>())
                    screen.AppendLine(indent + string.Concat(paragraph.Inlines.Select(Inline)));
                return;
            }
            if (TakesInput(element))
            {
                numbered.Add(element);
                string state = element switch
                {
                    TextBox box => "[" + box.Text + "]",
                    ToggleButton toggle => (toggle.IsChecked == true ? "[x] " : "[ ] ") + TextOf(toggle),
                    ToggleSwitch toggleSwitch => (toggleSwitch.IsChecked == true ? "[on] " : "[off] ") + TextOf(toggleSwitch),
                    ButtonBase button => "(" + TextOf(button) + ")",
                    _ => HoldsInput(element) ? "" : TextOf(element)
                };
                if (state == "" && element is System.Windows.Controls.Image image) state = "<image " + (image.Source as System.Windows.Media.Imaging.BitmapImage)?.UriSource + ">";
                screen.AppendLine(indent + "[" + numbered.Count + "] " + state);
                if (!HoldsInput(element) || element is ButtonBase || element is ToggleSwitch) return;
                depth++;
            }
            else if (element is TextBlock block)
            {
                if (block.Shown != "") screen.AppendLine(indent + block.Shown);
                return;
            }
            foreach (UIElement child in element.Children_.ToList()) Write(child, screen, depth);
        }

        private string Inline(Inline inline)
        {
            if (inline is Hyperlink link && (link.HasClick || link.NavigateUri != null))
            {
                numbered.Add(link);
                return "[" + numbered.Count + "]<" + link.Shown + ">";
            }
            if (inline is Span span) return string.Concat(span.Inlines.Select(Inline));
            return inline.Shown;
        }

        /// <summary>The text an element shows, its children's joined by " | ".</summary>
        private static string TextOf(object item)
        {
            switch (item)
            {
                case null:
                    return "";
                case string text:
                    return text;
                case ApplicationBarIconButton button:
                    return button.Text;
                case TextBlock block:
                    return block.Shown;
                case TextBox box:
                    return box.Text;
                case MenuItem menuItem:
                    return TextOf(menuItem.Header);
                case ToggleSwitch toggleSwitch:
                    return TextOf(toggleSwitch.Header) + (toggleSwitch.Content == null ? "" : " " + TextOf(toggleSwitch.Content));
                case ContentControl content when !(content.Content is UIElement):
                    return TextOf(content.Content);
                case UIElement element:
                    if (!Shown(element)) return "";
                    return string.Join(" | ", element.Children_.Select(TextOf).Where(t => t != ""));
            }
            return item.ToString();
        }
    }
}

// Stand-in for the Windows Phone 7.1 platform: the Microsoft.Phone assemblies and the Windows
// Phone Toolkit (pages, the navigation frame, transitions that finish at once, context menus,
// the toggle switch, the application bar, the system tray, the lifetime service, tasks and the
// Marketplace licence), kept to the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;

[assembly: InternalsVisibleTo("Tests")]

namespace Microsoft.Phone.Controls
{

    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public Shell.IApplicationBar ApplicationBar { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void NavigatingFrom(NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
        internal void BackKey(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    /// <summary>Creates the page whose XAML has the path it is sent to, and keeps the pages left
    /// on a back stack. Navigation runs through the dispatcher, as on the phone.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly List<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new List<KeyValuePair<Uri, PhoneApplicationPage>>();
        private Dictionary<string, Type> pages;

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public Uri CurrentSource { get; private set; }
        public bool CanGoBack => backStack.Count > 0;
        internal PhoneApplicationPage Page => Content as PhoneApplicationPage;

        public bool Navigate(Uri source)
        {
            Dispatcher.Current.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("The back stack is empty.");
            Dispatcher.Current.BeginInvoke(GoBackNow);
        }

        private void NavigateNow(Uri source)
        {
            string text = source.OriginalString;
            int mark = text.IndexOf('?');
            string path = mark < 0 ? text : text.Substring(0, mark);
            PhoneApplicationPage old = Page;
            if (old != null)
            {
                NavigatingCancelEventArgs leaving = new NavigatingCancelEventArgs(source, NavigationMode.New);
                old.NavigatingFrom(leaving);
                if (leaving.Cancel) return;
            }
            PhoneApplicationPage page;
            try
            {
                if (!PageTypes().TryGetValue(path.TrimStart('/'), out Type type))
                    throw new InvalidOperationException("No XAML page at " + path);
                page = (PhoneApplicationPage)Activator.CreateInstance(type);
            }
            catch (Exception exception)
            {
                if (exception is TargetInvocationException) exception = exception.InnerException;
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs(source, exception);
                NavigationFailed?.Invoke(this, failed);
                return;
            }
            Dictionary<string, string> query = new Dictionary<string, string>();
            if (mark >= 0)
                foreach (string pair in text.Substring(mark + 1).Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    if (equals > 0) query[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            page.NavigationContext = new NavigationContext(query);
            page.NavigationService = new NavigationService(this);
            if (old != null)
            {
                old.NavigatedFrom(new NavigationEventArgs(page, source, NavigationMode.New));
                backStack.Add(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, old));
            }
            Show(source, page, NavigationMode.New);
        }

        private void GoBackNow()
        {
            KeyValuePair<Uri, PhoneApplicationPage> back = backStack[backStack.Count - 1];
            PhoneApplicationPage old = Page;
            NavigatingCancelEventArgs leaving = new NavigatingCancelEventArgs(back.Key, NavigationMode.Back);
            old.NavigatingFrom(leaving);
            if (leaving.Cancel) return;
            backStack.RemoveAt(backStack.Count - 1);
            old.NavigatedFrom(new NavigationEventArgs(back.Value, back.Key, NavigationMode.Back));
            Show(back.Key, back.Value, NavigationMode.Back);
        }

        private void Show(Uri source, PhoneApplicationPage page, NavigationMode mode)
        {
            CurrentSource = source;
            Content = page;
            NavigationEventArgs e = new NavigationEventArgs(page, source, mode);
            Navigated?.Invoke(this, e);
            page.NavigatedTo(e);
            Dispatcher.Current.BeginInvoke(() => { if (Page == page) RaiseLoaded(page); });
        }

        /// <summary>Raises Loaded for the element and everything it holds, parents first.</summary>
        internal static void RaiseLoaded(UIElement element)
        {
            (element as FrameworkElement)?.RaiseLoaded();
            foreach (UIElement child in element.Children_.ToList()) RaiseLoaded(child);
        }

        /// <summary>The pages of the app by the path of their XAML.</summary>
        private Dictionary<string, Type> PageTypes()
        {
            if (pages != null) return pages;
            pages = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            Assembly app = Application.Current.GetType().Assembly;
            foreach (string name in app.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                string className = System.Windows.Xaml.XamlLoader.ClassOf(app, name);
                Type type = className == null ? null : app.GetType(className);
                if (type != null && typeof(PhoneApplicationPage).IsAssignableFrom(type)) pages[name] = type;
            }
            return pages;
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }

    /// <summary>The toolkit's time picker; the project declares a list of them and uses none.</summary>
    public class TimePicker : Control { }

    public interface ITransition
    {
        event EventHandler Completed;
        void Begin();
        void Stop();
    }

    /// <summary>A transition that finishes at once: Completed is raised through the dispatcher.</summary>
    internal class Transition : ITransition
    {
        private bool running;
        public event EventHandler Completed;
        public void Begin()
        {
            running = true;
            Dispatcher.Current.BeginInvoke(() => { if (running) { running = false; Completed?.Invoke(this, EventArgs.Empty); } });
        }
        public void Stop() { running = false; }
    }

    public abstract class TransitionElement : DependencyObject
    {
        /// <summary>
        /// The element and the transition's mode are ignored: every transition here just raises
        /// Completed, unlike the toolkit's, which animate the element.
        /// </summary>
        public ITransition GetTransition(UIElement element) { return new Transition(); }
    }

    public enum SlideTransitionMode { SlideUpFadeIn, SlideUpFadeOut, SlideDownFadeIn, SlideDownFadeOut }
    public enum SwivelTransitionMode { ForwardIn, ForwardOut, FullScreenIn, FullScreenOut }
    public enum TurnstileTransitionMode { ForwardIn, ForwardOut, BackwardIn, BackwardOut }

    public class SlideTransition : TransitionElement { public SlideTransitionMode Mode { get; set; } }
    public class SwivelTransition : TransitionElement { public SwivelTransitionMode Mode { get; set; } }
    public class TurnstileTransition : TransitionElement { public TurnstileTransitionMode Mode { get; set; } }

    public class NavigationInTransition
    {
        public TransitionElement Forward { get; set; }
        public TransitionElement Backward { get; set; }
    }

    public class NavigationOutTransition
    {
        public TransitionElement Forward { get; set; }
        public TransitionElement Backward { get; set; }
    }

    public static class TransitionService
    {
        /// <summary>
        /// The value is only stored and no navigation reads it, unlike the toolkit, whose frame
        /// plays these transitions when pages change.
        /// </summary>
        public static void SetNavigationInTransition(UIElement element, NavigationInTransition value) { element.Attached["NavigationInTransition"] = value; }
        public static void SetNavigationOutTransition(UIElement element, NavigationOutTransition value) { element.Attached["NavigationOutTransition"] = value; }
    }

    /// <summary>A menu that the device opens on hold, above the page.</summary>
    public class ContextMenu : ItemsControl
    {
        /// <summary>The menu that is open, if any.</summary>
        internal static ContextMenu Opened_;
        internal UIElement Owner;


        public bool IsOpen
        {
            get { return Opened_ == this; }
            set
            {
                if (value == IsOpen) return;
                Opened_ = value ? this : null;
            }
        }
    }

    public class MenuItem : ItemsControl
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public static class ContextMenuService
    {
        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.Attached["ContextMenu"] = value;
            if (value != null) value.Owner = element as UIElement;
        }

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            return element.Attached.TryGetValue("ContextMenu", out object v) ? (ContextMenu)v : null;
        }
    }

    public class ToggleSwitch : ContentControl
    {
        public object Header { get; set; }
        public bool? IsChecked { get; set; } = false;
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        Color BackgroundColor { get; set; }
        IList Buttons { get; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public IList Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public static class SystemTray
    {
        public static bool IsVisible { get; set; } = true;
        /// <summary>
        /// The element is ignored and one static flag serves every page in this stub, unlike
        /// Windows Phone, where the tray visibility is attached to each page.
        /// </summary>
        public static void SetIsVisible(DependencyObject element, bool isVisible) { IsVisible = isVisible; }
    }

    /// <summary>The tray's progress bar; the project declares one and uses none.</summary>
    public class ProgressIndicator { }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    /// <summary>The app's lifetime events, raised by the device.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
        internal void RaiseActivated() { Activated?.Invoke(this, new ActivatedEventArgs()); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Where the tasks report what the phone would open; the device prints it.</summary>
    internal static class Opened
    {
        internal static Action<string> Report = text => Console.WriteLine(text);
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { Opened.Report("[e-mail to " + To + ": " + Subject + "]\n" + Body); }
    }

    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public void Show() { Opened.Report("[phone call to " + PhoneNumber + "]"); }
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public void Show() { Opened.Report("[Marketplace: details of " + (ContentIdentifier ?? "this app") + "]"); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { Opened.Report("[Marketplace: review of this app]"); }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The Marketplace licence: the app is a trial (not bought). Only a test may say
    /// otherwise, through its own call.</summary>
    public class LicenseInformation
    {
        internal static bool TestBought;
        public bool IsTrial() { return !TestBought; }
    }
}

// Stand-in for the Windows Phone 7.1 platform: brushes, colours, fonts, images and storyboard
// animations (which finish at once), kept to the members that the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Threading;

namespace System.Windows.Media
{
    /// <summary>
    /// Colours, brushes, fonts, images and animations that do no drawing, plus the dispatcher the
    /// device drives. Storyboards apply their end values at once and queue Completed, and timers
    /// fire on a virtual clock that jumps to the next due time whenever the work queue is empty.
    /// </summary>
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public override string ToString() { return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2"); }
    }

    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color DarkGray => Color.FromArgb(255, 169, 169, 169);
        public static Color LightGray => Color.FromArgb(255, 211, 211, 211);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);

        /// <summary>Reads "#AARRGGBB", "#RRGGBB" or a colour name, as XAML writes them.</summary>
        internal static Color Parse(string text)
        {
            if (text.StartsWith("#"))
            {
                uint value = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (text.Length == 7) value |= 0xFF000000;
                return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            }
            // Only the six names defined above are known; any other name throws here, where XAML
            // accepts every named colour.
            return (Color)typeof(Colors).GetProperty(text).GetValue(null);
        }
    }

    public class Brush
    {
        public double Opacity { get; set; } = 1;
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; }
    }

    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public event EventHandler Completed;
        internal void RaiseCompleted() { Completed?.Invoke(this, EventArgs.Empty); }
        internal virtual void Finish() { }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }

        /// <summary>Applies the final value to the target's property.</summary>
        internal override void Finish()
        {
            if (!To.HasValue) return;
            object target = Storyboard.GetTarget(this);
            PropertyPath path = Storyboard.GetTargetProperty(this);
            if (target != null && path != null)
                target.GetType().GetProperty(path.Property.Name).SetValue(target, To.Value);
        }
    }

    /// <summary>Finishes at once: the final values are applied on Begin and Completed is raised
    /// through the dispatcher.</summary>
    public class Storyboard : Timeline
    {
        private static readonly Dictionary<Timeline, DependencyObject> targets = new Dictionary<Timeline, DependencyObject>();
        private static readonly Dictionary<Timeline, PropertyPath> paths = new Dictionary<Timeline, PropertyPath>();
        private bool running;

        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTarget(Timeline timeline, DependencyObject target) { targets[timeline] = target; }
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) { paths[timeline] = path; }
        internal static DependencyObject GetTarget(Timeline timeline) { return targets.TryGetValue(timeline, out DependencyObject t) ? t : null; }
        internal static PropertyPath GetTargetProperty(Timeline timeline) { return paths.TryGetValue(timeline, out PropertyPath p) ? p : null; }

        /// <summary>
        /// Unlike Silverlight, which animates over Duration, Begin sets each DoubleAnimation's To
        /// value at once, ignoring Duration and From. Completed follows when the dispatcher next
        /// runs. Stop before then suppresses Completed but keeps the values, where Silverlight
        /// would restore them.
        /// </summary>
        public void Begin()
        {
            running = true;
            foreach (Timeline child in Children) child.Finish();
            Dispatcher.Current.BeginInvoke(() =>
            {
                if (!running) return;
                foreach (Timeline child in Children) child.RaiseCompleted();
                RaiseCompleted();
            });
        }

        public void Stop() { running = false; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Queues work and runs timers on a virtual clock; the device runs it until idle.</summary>
    public class Dispatcher
    {
        internal static Dispatcher Current { get; } = new Dispatcher();

        private readonly Queue<Action> queue = new Queue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        internal TimeSpan Now;

        public void BeginInvoke(Action action) { lock (queue) queue.Enqueue(action); }
        public void BeginInvoke(Delegate method, params object[] args) { BeginInvoke(() => method.DynamicInvoke(args)); }

        /// <summary>Runs queued work, then the timers in order of due time, for at most
        /// maxTicks timer ticks.</summary>
        internal void RunUntilIdle(int maxTicks)
        {
            int ticks = 0;
            while (true)
            {
                Action next = null;
                lock (queue) if (queue.Count > 0) next = queue.Dequeue();
                if (next != null) { next(); continue; }
                DispatcherTimer due = null;
                foreach (DispatcherTimer timer in Timers)
                    if (due == null || timer.Due < due.Due) due = timer;
                if (due == null || ticks++ >= maxTicks) return;
                if (due.Due > Now) Now = due.Due;
                due.Due = Now + (due.Interval > TimeSpan.Zero ? due.Interval : TimeSpan.FromMilliseconds(1));
                due.RaiseTick();
            }
        }

        /// <summary>Drops all work and timers, as when the app closes.</summary>
        internal void Reset()
        {
            lock (queue) queue.Clear();
            Timers.Clear();
        }
    }

    public class DispatcherTimer
    {
        internal TimeSpan Due;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled => Dispatcher.Current.Timers.Contains(this);
        public event EventHandler Tick;

        public void Start()
        {
            Due = Dispatcher.Current.Now + Interval;
            if (!IsEnabled) Dispatcher.Current.Timers.Add(this);
        }

        public void Stop() { Dispatcher.Current.Timers.Remove(this); }

        internal void RaiseTick() { Tick?.Invoke(this, EventArgs.Empty); }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Ink strokes; the project names the namespace and uses none of it.</summary>
    public class Stroke { }
}

// Stand-in for the Windows Phone 7.1 platform: the element tree of Silverlight for Windows Phone
// (System.Windows), kept to the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows.Markup
{
    /// <summary>Names the property that XAML child elements fill.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        /// <summary>
        /// Elements form a tree through Children_ and Parent, which FindName walks, first in the
        /// name table the XAML loader fills, then through each child's Name, depth first.
        /// </summary>
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { OK, Cancel }
    public enum GridUnitType { Auto, Pixel, Star }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double uniform) { Left = Top = Right = Bottom = uniform; }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public struct Point
    {
        public double X, Y;
        public Point(double x, double y) { X = x; Y = y; }
    }

    public struct Size
    {
        public double Width, Height;
        public Size(double width, double height) { Width = width; Height = height; }
    }

    public struct Rect
    {
        public double X, Y, Width, Height;
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
    }

    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Bold => new FontWeight { Weight = 700 };
        public static FontWeight ExtraBold => new FontWeight { Weight = 800 };
    }

    /// <summary>Identifies a property by name, so an animation can set it.</summary>
    public class DependencyProperty
    {
        internal DependencyProperty(string name) { Name = name; }
        internal string Name { get; }
    }

    public class PropertyPath
    {
        public PropertyPath(DependencyProperty property) { Property = property; }
        internal DependencyProperty Property { get; }
    }

    public class DependencyObject
    {
        /// <summary>Attached values (Grid.Row, context menus, transitions) kept by owner and name.</summary>
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();
        public Dispatcher Dispatcher => Dispatcher.Current;
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>
    /// A Style holds no setters here, so it changes nothing on the element it is given, unlike
    /// Silverlight's Style, which carries setters.
    /// </summary>
    public class Style { }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        /// <summary>
        /// Nothing is laid out, so the size is always zero, unlike Silverlight, which reports the
        /// arranged size.
        /// </summary>
        public Size RenderSize => new Size(0, 0);

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal bool HasTap => Tap != null;
        internal bool HasHold => Hold != null;
        internal bool HasManipulation => ManipulationCompleted != null;

        internal void RaiseTap(GestureEventArgs e) { Tap?.Invoke(this, e); }
        internal void RaiseHold(GestureEventArgs e) { Hold?.Invoke(this, e); }
        internal void RaiseMouseDown(MouseButtonEventArgs e) { MouseLeftButtonDown?.Invoke(this, e); }
        internal void RaiseMouseUp(MouseButtonEventArgs e) { MouseLeftButtonUp?.Invoke(this, e); }
        internal void RaiseManipulation(ManipulationCompletedEventArgs e) { ManipulationCompleted?.Invoke(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
        internal void RaiseLostFocus() { LostFocus?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }

        /// <summary>The elements this one holds, in tree order.</summary>
        internal virtual IEnumerable<UIElement> Children_ => Array.Empty<UIElement>();
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty HeightProperty = new DependencyProperty("Height");

        /// <summary>Names registered by the XAML loader for FindName.</summary>
        internal Dictionary<string, object> NameScope;

        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        /// <summary>
        /// This is the set Height, or 0 when none is set, not a height worked out by layout as in
        /// Silverlight.
        /// </summary>
        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public Style Style { get; set; }
        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }

        public object FindName(string name)
        {
            if (NameScope != null && NameScope.TryGetValue(name, out object found))
                return found;
            foreach (UIElement child in Children_)
            {
                FrameworkElement fe = child as FrameworkElement;
                if (fe == null) continue;
                if (fe.Name == name) return fe;
                object deeper = fe.FindName(name);
                if (deeper != null) return deeper;
            }
            return null;
        }

        /// <summary>Sets the parent of a child that enters this element.</summary>
        internal void Adopt(UIElement child)
        {
            if (child is FrameworkElement fe) fe.Parent = this;
        }
    }

    /// <summary>Resources by key; a key that is missing reads as null.</summary>
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public object this[object key]
        {
            get { return items.TryGetValue(key, out object value) ? value : null; }
            set { items[key] = value; }
        }
    }

    /// <summary>A list of elements that sets each child's parent to its owner.</summary>
    public class PresentationCollection<T> : Collection<T>
    {
        private readonly FrameworkElement owner;
        internal PresentationCollection(FrameworkElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item)
        {
            if (owner != null && item is UIElement element) owner.Adopt(element);
            base.InsertItem(index, item);
        }
        protected override void SetItem(int index, T item)
        {
            if (owner != null && item is UIElement element) owner.Adopt(element);
            base.SetItem(index, item);
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher => Dispatcher.Current;
    }
}

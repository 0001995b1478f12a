// Stand-in for the Windows Phone 7.1 platform: the Silverlight controls, panels, shapes and text
// elements, kept to the members that the project calls. Nothing is drawn: each element keeps
// its properties, children and events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }
    public enum SelectionMode { Single, Multiple, Extended }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        internal override IEnumerable<UIElement> Children_ => Children;
    }

    public class UIElementCollection : PresentationCollection<UIElement>
    {
        internal UIElementCollection(FrameworkElement owner) : base(owner) { }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length) { element.Attached["Canvas.Left"] = length; }
        public static void SetTop(UIElement element, double length) { element.Attached["Canvas.Top"] = length; }
        public static double GetLeft(UIElement element) { return element.Attached.TryGetValue("Canvas.Left", out object v) ? (double)v : 0; }
        public static double GetTop(UIElement element) { return element.Attached.TryGetValue("Canvas.Top", out object v) ? (double)v : 0; }
    }

    public class RowDefinition { public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star); }
    public class ColumnDefinition { public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star); }

    public class Grid : Panel
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public bool ShowGridLines { get; set; }

        public static void SetRow(FrameworkElement element, int value) { element.Attached["Grid.Row"] = value; }
        public static void SetColumn(FrameworkElement element, int value) { element.Attached["Grid.Column"] = value; }
        public static void SetRowSpan(FrameworkElement element, int value) { element.Attached["Grid.RowSpan"] = value; }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.Attached["Grid.ColumnSpan"] = value; }
        public static int GetRow(FrameworkElement element) { return element.Attached.TryGetValue("Grid.Row", out object v) ? (int)v : 0; }
        public static int GetColumn(FrameworkElement element) { return element.Attached.TryGetValue("Grid.Column", out object v) ? (int)v : 0; }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;
        public UIElement Child { get { return child; } set { child = value; if (value != null) Adopt(value); } }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public CornerRadius CornerRadius { get; set; }
        internal override IEnumerable<UIElement> Children_ => child == null ? Array.Empty<UIElement>() : new[] { child };
    }

    public class Control : FrameworkElement
    {
        /// <summary>The element that has the keyboard focus.</summary>
        internal static Control Focused;

        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public double FontSize { get; set; } = 20;
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsTabStop { get; set; } = true;
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }

        public bool Focus()
        {
            if (Focused == this) return true;
            Control old = Focused;
            Focused = this;
            old?.RaiseLostFocus();
            RaiseGotFocus();
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;
        public object Content { get { return content; } set { content = value; if (value is UIElement e) Adopt(e); } }
        internal override IEnumerable<UIElement> Children_ => content is UIElement e ? new[] { e } : Array.Empty<UIElement>();
    }

    public class UserControl : ContentControl { }

    public class Button : ButtonBase { }

    public class CheckBox : ToggleButton { }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string text = "";
        public string Text
        {
            get { return text; }
            set { text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this }); }
        }
        public bool AcceptsReturn { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public InputScope InputScope { get; set; }
        public int MaxLength { get; set; }
        public bool IsReadOnly { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public string SelectedText => text.Substring(SelectionStart, SelectionLength);
        public event TextChangedEventHandler TextChanged;
        public void SelectAll() { SelectionStart = 0; SelectionLength = text.Length; }
        public void Select(int start, int length) { SelectionStart = start; SelectionLength = length; }
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    [ContentProperty("Inlines")]
    public class TextBlock : FrameworkElement
    {
        private string text = "";
        public TextBlock() { Inlines = new InlineCollection(); }
        public string Text { get { return text; } set { text = value ?? ""; Inlines.Clear(); } }
        public InlineCollection Inlines { get; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 20;
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>What the element shows: its text, or the text of its inlines.</summary>
        internal string Shown => Inlines.Count > 0 ? string.Concat(Inlines.Select(i => i.Shown)) : text;
    }

    [ContentProperty("Content")]
    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; } = ScrollBarVisibility.Visible;
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; } = ScrollBarVisibility.Disabled;
        public double VerticalOffset { get; private set; }
        public double ScrollableHeight => 0;
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemCollection : PresentationCollection<object>
    {
        internal ItemCollection(FrameworkElement owner) : base(owner) { }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; }
        internal override IEnumerable<UIElement> Children_ => Items.OfType<UIElement>();
    }

    public class ListBoxItem : ContentControl { }

    public class ListBox : Selector { }

    [ContentProperty("Blocks")]
    public class RichTextBox : Control
    {
        public BlockCollection Blocks { get; } = new BlockCollection();
        public bool IsReadOnly { get; set; } = true;
        public TextWrapping TextWrapping { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value == true) Checked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                else Unchecked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
        public bool IsThreeState { get; set; }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
    }

    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                object old = SelectedItem;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old == null ? new List<object>() : new List<object> { old }, SelectedItem == null ? new List<object>() : new List<object> { SelectedItem }));
            }
        }
        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }
        public event SelectionChangedEventHandler SelectionChanged;
    }

    /// <summary>Shows its child above the page while open.</summary>
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        /// <summary>The popups that are open, oldest first.</summary>
        internal static readonly List<Popup> Open = new List<Popup>();

        private UIElement child;
        public UIElement Child { get { return child; } set { child = value; if (value != null) Adopt(value); } }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public event EventHandler Opened;
        public event EventHandler Closed;

        public bool IsOpen
        {
            get { return Open.Contains(this); }
            set
            {
                if (value == IsOpen) return;
                if (value) { Open.Add(this); Opened?.Invoke(this, EventArgs.Empty); }
                else { Open.Remove(this); Closed?.Invoke(this, EventArgs.Empty); }
            }
        }

        internal override IEnumerable<UIElement> Children_ => child == null ? Array.Empty<UIElement>() : new[] { child };
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Rectangle : Shape
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public class Ellipse : Shape { }

    public class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }
}

namespace System.Windows.Documents
{
    public class TextElement : DependencyObject
    {
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
    }

    public class Inline : TextElement
    {
        internal virtual string Shown => "";
    }

    [ContentProperty("Text")]
    public class Run : Inline
    {
        public string Text { get; set; } = "";
        internal override string Shown => Text;
    }

    public class LineBreak : Inline
    {
        internal override string Shown => "\n";
    }

    [ContentProperty("Inlines")]
    public class Span : Inline
    {
        public InlineCollection Inlines { get; } = new InlineCollection();
        internal override string Shown => string.Concat(Inlines.Select(i => i.Shown));
    }

    public class Hyperlink : Span
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }
        public Brush MouseOverForeground { get; set; }
        public event RoutedEventHandler Click;
        internal bool HasClick => Click != null;
        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class InlineCollection : List<Inline>
    {
        public void Add(string text) { Add(new Run { Text = text }); }
    }

    public class Block : TextElement { }

    [ContentProperty("Inlines")]
    public class Paragraph : Block
    {
        public InlineCollection Inlines { get; } = new InlineCollection();
    }

    public class BlockCollection : List<Block> { }
}

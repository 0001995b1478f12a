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
    /// <summary>
    /// Element types keep their properties, children and events in memory: setters raise their
    /// events directly, and putting an element into Content, Child, Children or Items sets its
    /// Parent to the owner.
    /// </summary>
    public enum Orientation { Vertical, Horizontal }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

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

    public class RowDefinition { public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star); }

    public class Grid : Panel
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        public static void SetRow(FrameworkElement element, int value) { element.Attached["Grid.Row"] = value; }
    }

    public class Control : FrameworkElement
    {
        /// <summary>The element that has the keyboard focus.</summary>
        internal static Control Focused;

        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public Thickness Padding { get; set; }
        public double FontSize { get; set; } = 20;
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// This always takes the focus and returns true, even for a disabled or collapsed control,
        /// unlike Silverlight, which returns false when the control cannot take focus.
        /// </summary>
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
        public InputScope InputScope { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public event TextChangedEventHandler TextChanged;
        public void Select(int start, int length) { SelectionStart = start; SelectionLength = length; }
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
        /// <summary>What the element shows: its text, or the text of its inlines.</summary>
        internal string Shown => Inlines.Count > 0 ? string.Concat(Inlines.Select(i => i.Shown)) : text;
    }

    [ContentProperty("Content")]
    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; } = ScrollBarVisibility.Visible;
        public double VerticalOffset { get; private set; }
        /// <summary>
        /// Nothing is measured, so there is never anything to scroll, and ScrollToVerticalOffset
        /// keeps any offset unclamped, unlike Silverlight, where both follow the content's height.
        /// </summary>
        public double ScrollableHeight => 0;
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    /// <summary>
    /// These arguments carry no AddedItems or RemovedItems, unlike Silverlight's, so a handler must
    /// read the selection from the sender.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs { }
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

    public class ListBox : Selector { }

    [ContentProperty("Blocks")]
    public class RichTextBox : Control
    {
        public BlockCollection Blocks { get; } = new BlockCollection();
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
                // Only a change to true raises an event here; Silverlight also raises Unchecked
                // and Indeterminate when the value becomes false or null.
                if (value == true) Checked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
        public event RoutedEventHandler Checked;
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
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { OriginalSource = this });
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

        public bool IsOpen
        {
            get { return Open.Contains(this); }
            set
            {
                if (value == IsOpen) return;
                if (value) Open.Add(this);
                else Open.Remove(this);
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

    public class Rectangle : Shape { }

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

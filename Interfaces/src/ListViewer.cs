/*
 * Wraps a ScrollViewer around a StackPanel that holds selectable items and plain header elements;
 * Get hands out the ScrollViewer for placing in a page. Items are tracked in list and headers in
 * headers, and selectedIndex always counts positions in list, never panel children. Each added
 * item gets tap, press and hold handlers, plus a context menu when labels were given. Events carry
 * their data as the sender: SelectionChanged the index, RightClicked a Rect, and ContextMenuTapped
 * the label's position.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Linq;
using System.Windows.Input;

namespace Interfaces
{
    public class ListViewer
    {
        #region Public fields

        public event EventHandler SelectionChanged;
        public event EventHandler RightClicked;
        public event EventHandler ContextMenuTapped;

        #endregion

        #region Private fields

        /// <summary>
        /// Selectable items in insertion order; panel children missing from this list are headers.
        /// </summary>
        List<UIElement> list;
        List<double> heights;
        List<UIElement> headers;
        ScrollViewer sv;
        StackPanel sp;
        string[] menuItems;
        int selectedIndex;

        #endregion

        #region Properties

        /// <summary>
        /// Sets only the ScrollViewer, while Width below also sets the panel so items lay out at
        /// the full width.
        /// </summary>
        public double Height
        {
            get
            {
                return sv.Height;
            }
            set
            {
                this.sv.Height = value;
            }
        }

        public double Width
        {
            get
            {
                return sv.Width;
            }
            set
            {
                this.sv.Width = value;
                sp.Width = value;
            }
        }

        public Thickness StackPanelMargin
        {
            get
            {
                return this.sp.Margin;
            }
            set
            {
                this.sp.Margin = value;
            }
        }

        /// <summary>
        /// Setting true always gives Visible, but the getter also reports true for Auto.
        /// </summary>
        public bool ScrollEnabled
        {
            get
            {
                return sv.VerticalScrollBarVisibility == ScrollBarVisibility.Auto || sv.VerticalScrollBarVisibility == ScrollBarVisibility.Visible;
            }
            set
            {
                sv.VerticalScrollBarVisibility = value ? ScrollBarVisibility.Visible : ScrollBarVisibility.Disabled;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            // An out-of-range value falls back to 0 instead of failing, and SelectionChanged fires
            // either way.
            set
            {
                if (value < 0 || value >= list.Count)
                {
                    selectedIndex = 0;
                }
                else
                {
                    selectedIndex = value;
                }
                if (SelectionChanged != null) SelectionChanged(selectedIndex, new EventArgs());
            }
        }

        /// <summary>
        /// On an empty list the getter returns null because the index 0 is not below the count. The
        /// setter ignores elements that are not items and raises no event.
        /// </summary>
        public UIElement SelectedItem
        {
            get
            {
                if (selectedIndex < list.Count)
                {
                    return list[selectedIndex];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (list.Contains(value))
                {
                    selectedIndex = list.IndexOf(value);
                }
            }
        }

        #endregion

        #region Constructors

        public ListViewer(string[] contextMenuItems)
        {
            list = new List<UIElement>();
            heights = new List<double>();
            headers = new List<UIElement>();
            sv = new ScrollViewer();
            sp = new StackPanel()
            {
                Margin = new Thickness(0, 0, 0, 50),
            };
            sv.Content = sp;
            // The labels are copied, so later edits to the caller's array leave the menus alone;
            // null means items get no context menu.
            if (contextMenuItems != null)
            {
                menuItems = new string[contextMenuItems.Length];
                for (int i = 0; i < contextMenuItems.Length; i++)
                {
                    menuItems[i] = contextMenuItems[i];
                }
            }
        }

        #endregion

        #region Methods

        public ScrollViewer Get
        {
            get
            {
                return sv;
            }
        }

        /// <summary>
        /// Each item gets its own ContextMenu built from the labels, plus Tap, press and Hold handlers.
        /// </summary>
        public void Add(UIElement item)
        {
            list.Add(item);
            sp.Children.Add(item);
            sp.Children.Last().Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(ListViewer_Tap);
            sp.Children.Last().MouseLeftButtonDown += new MouseButtonEventHandler(ListViewer_MouseLeftButtonDown);
            sp.Children.Last().Hold += new EventHandler<System.Windows.Input.GestureEventArgs>(ListViewer_Hold);
            if (menuItems != null)
            {
                ContextMenu cm = new ContextMenu();
                for (int i = 0; i < menuItems.Length; i++)
                {
                    MenuItem m = new MenuItem() { Header = menuItems[i] };
                    m.Tap +=new EventHandler<System.Windows.Input.GestureEventArgs>(menuItem_Tap);
                    cm.Items.Add(m);
                }
                ContextMenuService.SetContextMenu(sp.Children.Last(), cm);
            }
        }

        /// <summary>
        /// Maps the tapped menu entry back to its label position by comparing header text, so with
        /// duplicate labels the first match is reported.
        /// </summary>
        void menuItem_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (ContextMenuTapped != null)
            {
                for (int i = 0; i < menuItems.Length; i++)
                {
                    if (menuItems[i].Equals((sender as MenuItem).Header))
                    {
                        ContextMenuTapped(i, new EventArgs());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the selection on press without raising an event, so selectedIndex already names
        /// the pressed item when a hold or context-menu tap follows.
        /// </summary>
        void ListViewer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int index = list.IndexOf(sender as UIElement);
            if (index >= 0)
            {
                selectedIndex = index;
            }
        }

        void ListViewer_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            int index = list.IndexOf(sender as UIElement);
            if (index >= 0)
            {
                selectedIndex = index;
                // The touch's Y within the element is subtracted from its Y on the page, which
                // gives the element's top; the Rect spans 480 pixels wide and the item's rendered
                // height.
                Rect rect = new Rect(0, e.GetPosition(null).Y - e.GetPosition(sender as UIElement).Y, 480, (sender as UIElement).RenderSize.Height);
                if (RightClicked != null) RightClicked(rect, new EventArgs());
            }
        }

        void ListViewer_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            int index = list.IndexOf(sender as UIElement);
            if (index >= 0)
            {
                selectedIndex = index;
                if (SelectionChanged != null) SelectionChanged(selectedIndex, new EventArgs());
            }
        }

        /// <summary>
        /// Headers go into the panel but not into list, so they get no handlers and take no place
        /// in selection indexes.
        /// </summary>
        public void AddHeader(UIElement item)
        {
            this.headers.Add(item);
            sp.Children.Add(item);
        }

        public void Clear()
        {
            sp.Children.Clear();
            list.Clear();
            headers.Clear();
            selectedIndex = 0;
        }

        /// <summary>
        /// Works on panel positions: when the item follows a header and is either the last child or
        /// followed by another header, the header and the item are removed together; otherwise only
        /// the item goes. For children [H1, A, H2, B], removing B drops H2 and B, while removing A,
        /// followed by H2, drops H1 and A.
        /// </summary>
        public void Remove(UIElement item)
        {
            if (list.Contains(item))
            {
                // An item removed above the selection moves the selected item up one place.
                if (list.IndexOf(item) < selectedIndex)
                    selectedIndex--;
                int index = sp.Children.IndexOf(item);
                if (index > 0 && !list.Contains(sp.Children[index - 1]))
                {
                    if (index + 1 >= sp.Children.Count)
                    {
                        // The first RemoveAt drops the header, which moves the item down into the
                        // same position for the second.
                        sp.Children.RemoveAt(index - 1);
                        sp.Children.RemoveAt(index - 1);
                        list.Remove(item);
                        return;
                    }
                    else if (!list.Contains(sp.Children[index + 1]))
                    {
                        sp.Children.RemoveAt(index - 1);
                        sp.Children.RemoveAt(index - 1);
                        list.Remove(item);
                        return;
                    }
                    else
                    {
                        sp.Children.RemoveAt(index);
                        list.Remove(item);
                        return;
                    }
                }
                else
                {
                    sp.Children.RemoveAt(index);
                    list.Remove(item);
                }
            }
        }

        #endregion
    }
}

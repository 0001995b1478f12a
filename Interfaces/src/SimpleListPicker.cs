/*
 * Shows a list of objects as a full-screen phone popup and reports the tapped item as the
 * selection. Items are collected into a list, and GeneratePopup turns them into a stack of text
 * rows. A bold title row sits at child 0 and item i at child i + 1, so every index mapping between
 * the list and the panel is offset by one. Show rebuilds the rows when items have changed, opens
 * the popup and hides the system tray, and Close reverses that. Each one either swivels the whole
 * panel once or, with fast animation off, uses a timer to swivel rows one by one inside a ten-row
 * window.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Interfaces
{
    public class SimpleListPicker
    {
        /// <summary>
        /// Source items; each row shows its item's ToString text.
        /// </summary>
        private List<object> list = new List<object>();
        private Popup popup;
        private event EventHandler selectionChanged;
        /// <summary>
        /// Cleared by the constructors and by item additions, set by GeneratePopup; Show rebuilds
        /// the rows only when it is false.
        /// </summary>
        private bool isUpToDate;
        private ScrollViewer sv = new ScrollViewer { Width = 480, Height = 800, Background = (Brush)Application.Current.Resources["PhoneChromeBrush"] };
        private StackPanel sp = new StackPanel { Width = 480 };
        private string title;
        private bool useFastAnimation = true;
        private int selectedIndex;
        private DispatcherTimer animateTimer;
        private int animateIndex;
        /// <summary>
        /// Row window for the row-by-row animation, start inclusive and end exclusive. Close moves
        /// it to the scrolled-to rows and the next Show reuses it, so the first Show covers
        /// children 0 to 9, title included.
        /// </summary>
        int end = 10;
        int start;
        /// <summary>
        /// Counts finished close transitions, separately from animateIndex, which counts started
        /// ones.
        /// </summary>
        int currAnimateCloseIndex;

        public event EventHandler SelectionChanged { add { selectionChanged += value; } remove { selectionChanged -= value; } }
        private event EventHandler opening;
        public event EventHandler Opening { add { opening += value; } remove { opening -= value; } }
        private event EventHandler closing;
        public event EventHandler Closing { add { closing += value; } remove { closing -= value; } }
        public bool IsOpen { get { return popup != null && popup.IsOpen; } }        
        public bool UseFastAnimation
        {
            get { return useFastAnimation; }
            set
            {
                // The row-by-row close leaves rows at opacity 0, and the row-by-row open hides its
                // window before fading it back in, so switching modes first makes every row
                // visible again.
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    sp.Children[i].Opacity = 1;
                }
                useFastAnimation = value;
            }
        }

        public string Title { get { return title; } set { title = value; } }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // The child index is selectedIndex + 1 because of the title row; the check skips
                // recoloring when that row has not been generated yet.
                if (selectedIndex < sp.Children.Count - 1) (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
                // Out-of-range values are clamped. With 4 items a value of 7 becomes 3 and -2
                // becomes 0, and an empty list gives 0.
                if (value < 0 || list.Count == 0) selectedIndex = 0;
                else if (value >= list.Count) selectedIndex = list.Count - 1;
                else selectedIndex = value;
                if (selectedIndex < sp.Children.Count - 1) (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                // The handler receives the new index, boxed, as its sender argument rather than
                // this picker. It fires on every set, even when the index does not change.
                if (selectionChanged != null) selectionChanged(selectedIndex, new EventArgs());
            }
        }

        public SimpleListPicker(string title, List<object> items)
        {
            list.AddRange(items);
            this.title = title;
            isUpToDate = false;
        }
        public SimpleListPicker(string title)
        {
            this.title = title;
            isUpToDate = false;
        }
        public SimpleListPicker() { title = ""; isUpToDate = false; }
        public void AddItem(object item) { list.Add(item); isUpToDate = false; }
        public void AddItems(List<object> items) { list.AddRange(items); isUpToDate = false; }
        public void GeneratePopup()
        {
            // The popup, scroll viewer and panel are built once and reused; only the rows are
            // rebuilt on each call.
            if (popup == null)
            {
                popup = new Popup { Width = 480, Height = 800};
                sv.Content = sp;
                popup.Child = sv;
            }
            sp.Children.Clear();
            sp.Children.Add(new TextBlock { Text = title, Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"], Margin = new Thickness(20, 50, 0, 22), FontWeight = FontWeights.Bold });
            for (int i = 0; i < list.Count; i++)
            {
                // Each row is 92 high, which Close relies on to turn the scroll offset into a row
                // index. The last row gets extra bottom margin so it can scroll clear of the
                // screen edge.
                sp.Children.Add(new TextBlock { Text = list[i].ToString(), Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"], Height = 92, Margin = i == list.Count - 1 ? new Thickness(20, 0, 12, 50) : new Thickness(20, 0, 12, 0), Foreground = (Brush)(i == selectedIndex ? Application.Current.Resources["PhoneAccentBrush"] : Application.Current.Resources["PhoneForegroundBrush"]) });
                sp.Children.Last().Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(SimpleListPicker_Tap);
            }
            isUpToDate = true;
        }
        void SimpleListPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Subtracts the title row, so the first item maps to 0.
            int selected = sp.Children.IndexOf(sender as TextBlock) - 1;
            if (selected >= 0 && selected < list.Count)
            {
                (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
                selectedIndex = selected;
                (sender as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                if (selectionChanged != null) selectionChanged(selectedIndex, new EventArgs());
                // The selection is committed and announced before the closing animation starts.
                Close();
            }
        }
        public void Show()
        {
            if ((popup == null || !popup.IsOpen))
            {
                // Raised before the rebuild, so items added by a handler are shown, since adding
                // clears isUpToDate. The sender is null.
                if (opening != null) opening(null, new EventArgs());
                if (!isUpToDate) GeneratePopup();
                popup.IsOpen = true;
                SystemTray.IsVisible = false;
                if (useFastAnimation)
                {
                    var swivelScaleIn = new SwivelTransition
                    {
                        Mode = SwivelTransitionMode.ForwardIn
                    };

                    // The fast open swivels the whole panel once and stops the transition when it
                    // completes.
                    ITransition transition = swivelScaleIn.GetTransition(sp);
                    transition.Completed += delegate { transition.Stop(); };
                    transition.Begin();
                }
                else
                {
                    // Hides the window's rows first, so each appears only when its tick reaches
                    // it, one row every 15 ms.
                    animateIndex = start;
                    for (int i = start; i < sp.Children.Count && i < end; i++) sp.Children[i].Opacity = 0;
                    // A new timer is created on every Show and Close, and each one stops itself
                    // once its index passes the window; Close first stops one still running.
                    animateTimer = new DispatcherTimer();
                    animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 15);
                    animateTimer.Tick += new EventHandler(animateTimer_Tick);
                    animateTimer.Start();
                }
            }
        }
        void animateTimer_Tick(object sender, EventArgs e)
        {
            // Stops once the window end or the last row is passed. With 4 items there are 5
            // children, so ticks run for indexes 0 to 4 and the sixth tick stops the timer.
            if (animateIndex >= sp.Children.Count || animateIndex >= end)
            {
                animateTimer.Stop();
                return;
            }
            sp.Children[animateIndex].Opacity = 1;
            var swivelScaleIn = new SwivelTransition { Mode = SwivelTransitionMode.ForwardIn };
            ITransition transition = swivelScaleIn.GetTransition(sp.Children[animateIndex]);
            transition.Completed += delegate { transition.Stop(); };
            transition.Begin();
            animateIndex++;
        }
        public void Close()
        {
            if (popup != null)
            {
                // In fast mode the popup stays open until the swivel-out completes; only then does
                // the tray return and Closing fire.
                if (useFastAnimation)
                {
                    var swivelScaleOut = new SwivelTransition
                    {
                        Mode = SwivelTransitionMode.ForwardOut
                    };
                    ITransition transition = swivelScaleOut.GetTransition(sp);
                    transition.Completed += delegate
                    {
                        popup.IsOpen = false;
                        transition.Stop();
                        SystemTray.IsVisible = true;
                        if (closing != null) closing(null, new EventArgs());
                    };
                    transition.Begin();
                }
                else
                {
                    // Integer division by the 92-high row turns the scroll offset into the first
                    // row to animate. An offset of 460 gives start 5 and end 15.
                    start = (int)sv.VerticalOffset / 92;
                    animateIndex = start;
                    currAnimateCloseIndex = start;
                    end = start + 10;
                    // Stops the open animation if it is still ticking before its timer is
                    // replaced.
                    if (animateTimer != null) animateTimer.Stop();
                    animateTimer = new DispatcherTimer();
                    animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                    animateTimer.Tick += new EventHandler(animateTimerClose_Tick);
                    animateTimer.Start();
                }
            }
        }
        void animateTimerClose_Tick(object sender, EventArgs e)
        {
            // Each 10 ms tick only starts one row's swivel-out; completions are counted separately
            // below.
            if (animateIndex >= sp.Children.Count || animateIndex >= end)
            {
                animateTimer.Stop();
                return;
            }
            var swivelScaleOut = new SwivelTransition
            {
                Mode = SwivelTransitionMode.ForwardOut
            };
            ITransition transition = swivelScaleOut.GetTransition(sp.Children[animateIndex]);
            transition.Completed += delegate
            {
                transition.Stop();
                // Rows are hidden in completion order, by counter rather than by which transition
                // finished. The popup closes once the counter reaches the window end or the child
                // count.
                sp.Children[currAnimateCloseIndex].Opacity = 0;
                currAnimateCloseIndex++;
                if (currAnimateCloseIndex >= sp.Children.Count || currAnimateCloseIndex >= end)
                {
                    popup.IsOpen = false;
                    SystemTray.IsVisible = true;
                    if (closing != null) closing(null, new EventArgs());
                }
            };
            transition.Begin();
            animateIndex++;
        }
    }
}

/*
 * Shows a full-screen popup listing Monday to Sunday and reports the tapped day through
 * DayChanged. The constructor builds the ScrollViewer and StackPanel once, and GeneratePopup fills
 * the panel with a bold title row followed by one row per day. Show and Close animate the popup in
 * or out, either with one swivel over the whole panel or with a DispatcherTimer that swivels rows
 * one at a time. Panel child 0 is the title, so list position i is child i + 1, and selectedIndex
 * 0 means Monday. Every selection path repaints the old and new rows and raises DayChanged with
 * the DayOfWeek value as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Shell;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Interfaces
{
    public class DayOfWeekPicker
    {
        #region Public fields

        public event EventHandler DayChanged;
        public event EventHandler Closing;
        public event EventHandler Opening;

        #endregion

        #region Members

        /// <summary>
        /// Chooses between the single whole-panel swivel and the timed row-by-row animation in Show
        /// and Close.
        /// </summary>
        bool useFastAnimation;
        Popup popup;
        List<string> list;
        ScrollViewer sv;
        StackPanel sp;
        string title;
        /// <summary>
        /// Position in the day list, 0 to 6 with Monday at 0, kept in step with selectedDay.
        /// </summary>
        int selectedIndex;
        DayOfWeek selectedDay;
        DispatcherTimer animateTimer;
        int animateIndex;
        /// <summary>
        /// start and end bound the panel children animated by the timer; end stops the sweep at ten
        /// rows even when the panel holds more children.
        /// </summary>
        int end;
        int start;
        /// <summary>
        /// Next child to hide as each closing swivel completes; it trails animateIndex, which only
        /// starts the swivels.
        /// </summary>
        int currAnimateCloseIndex;

        #endregion

        #region Constructors

        public DayOfWeekPicker()
        {
            list = new List<string>();
            sv = new ScrollViewer()
            {
                Width = 480,
                Height = 800,
                Background = (SolidColorBrush)Application.Current.Resources["PhoneChromeBrush"]
            };
            sp = new StackPanel()
            {
                Width = 480,
            };
            title = "DAY OF WEEK";
            useFastAnimation = true;
            selectedDay = DayOfWeek.Monday;
            // With start still 0, the first slow Show reveals children 0 to 9, which the panel's
            // eight children cut to the title plus seven days.
            end = 10;

            list = new List<string> {
                        "Monday",
                        "Tuesday",
                        "Wednesday",
                        "Thursday",
                        "Friday",
                        "Saturday",
                        "Sunday"};

            GeneratePopup();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the rows from title, list and selectedIndex, so a new Title appears only after
        /// this runs again; the popup and its content wiring are created only on the first call.
        /// </summary>
        public void GeneratePopup()
        {
            if (popup == null)
            {
                popup = new Popup()
                {
                    Width = 480,
                    Height = 800
                };
                sv.Content = sp;
                popup.Child = sv;
            }
            sp.Children.Clear();
            sp.Children.Add(new TextBlock()
            {
                Text = title,
                Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"],
                Margin = new Thickness(20, 50, 0, 22),
                FontWeight = FontWeights.Bold
            });
            for (int i = 0; i < list.Count; i++)
            {
                sp.Children.Add(new TextBlock()
                {
                    Text = list[i].ToString(),
                    Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"],
                    Height = 92,
                    Margin = i == list.Count - 1 ? new Thickness(20, 0, 12, 50) : new Thickness(20, 0, 12, 0),
                    Foreground = i == selectedIndex ? (Brush)Application.Current.Resources["PhoneAccentBrush"] : (Brush)Application.Current.Resources["PhoneForegroundBrush"]
                });
                sp.Children.Last().Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(DayOfWeekPicker_Tap);
            }
        }

        /// <summary>
        /// The sender's panel position minus the title row gives the list index. DayOfWeek numbers
        /// Sunday as 0 and Monday as 1, so index 6 maps to Sunday and the rest to i + 1; tapping
        /// child 3 gives index 2, which casts from 3 to Wednesday.
        /// </summary>
        void DayOfWeekPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            int i = sp.Children.IndexOf((sender as TextBlock)) - 1;
            if (i == 6)
            {
                selectedDay = DayOfWeek.Sunday;
            }
            else
            {
                selectedDay = (DayOfWeek)(i + 1);
            }
            (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
            selectedIndex = i;
            (sender as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneAccentBrush"];
            // Raised before Close starts, so handlers see the new day while the popup is still
            // open.
            if (DayChanged != null) DayChanged(selectedDay, new EventArgs());
            Close();
        }

        /// <summary>
        /// Does nothing while the popup is already open. Opening fires before the popup opens, and
        /// the system tray is hidden for as long as it is shown.
        /// </summary>
        public void Show()
        {
            if (popup == null || !popup.IsOpen)
            {
                if (Opening != null) Opening(null, new EventArgs());
                popup.IsOpen = true;
                SystemTray.IsVisible = false;
                if (useFastAnimation)
                {
                    SwivelTransition st = new SwivelTransition();
                    st.Mode = SwivelTransitionMode.FullScreenIn;
                    ITransition trans = st.GetTransition(sp);
                    trans.Completed += delegate
                    {
                        // Stopping the finished transition clears the swivel it left on the panel.
                        trans.Stop();
                    };
                    trans.Begin();
                }
                else
                {
                    // Rows from start to end are made transparent first, and each timer tick then
                    // brings one back and swivels it in.
                    animateIndex = start;
                    for (int i = start; i < sp.Children.Count && i < end; i++)
                    {
                        sp.Children[i].Opacity = 0;
                    }
                    // Each Show creates a new timer every 15 ms and replaces the field reference;
                    // Close stops the one still running before it does the same.
                    animateTimer = new DispatcherTimer();
                    animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 15);
                    animateTimer.Tick += new EventHandler(animateTimer_Tick);
                    animateTimer.Start();
                }
            }
        }

        /// <summary>
        /// Reveals one row per tick and stops the timer once it passes end or the last child.
        /// </summary>
        void animateTimer_Tick(object sender, EventArgs e)
        {
            if (animateIndex >= sp.Children.Count || animateIndex >= end)
            {
                animateTimer.Stop();
                return;
            }
            sp.Children[animateIndex].Opacity = 1;
            SwivelTransition st = new SwivelTransition();
            st.Mode = SwivelTransitionMode.FullScreenIn;
            ITransition trans = st.GetTransition(sp.Children[animateIndex]);
            trans.Completed += delegate
            {
                trans.Stop();
            };
            trans.Begin();
            animateIndex++;
        }

        /// <summary>
        /// Popup closing, tray restoring and the Closing event all wait for the out-animation to
        /// finish, not for this call.
        /// </summary>
        public void Close()
        {
            if (popup != null)
            {
                if (useFastAnimation)
                {
                    SwivelTransition st = new SwivelTransition();
                    st.Mode = SwivelTransitionMode.FullScreenOut;
                    ITransition trans = st.GetTransition(sp);
                    trans.Completed += delegate
                    {
                        popup.IsOpen = false;
                        trans.Stop();
                        SystemTray.IsVisible = true;
                        if (Closing != null) Closing(null, new EventArgs());
                    };
                    trans.Begin();
                }
                else
                {
                    // Turns the scroll offset into the first visible child, using the 92-pixel row
                    // height; an offset of 200 gives child 2, so children 2 to 11 are animated,
                    // cut to those that exist.
                    start = (int)sv.VerticalOffset / 92;
                    animateIndex = start;
                    currAnimateCloseIndex = start;
                    end = start + 10;
                    if (animateTimer != null) animateTimer.Stop();
                    animateTimer = new DispatcherTimer();
                    animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                    animateTimer.Tick += new EventHandler(animateTimerClose_Tick);
                    animateTimer.Start();
                }
            }
        }

        /// <summary>
        /// Each tick starts one row's swivel-out; completions then hide rows in order through
        /// currAnimateCloseIndex, and the last completion closes the popup.
        /// </summary>
        void animateTimerClose_Tick(object sender, EventArgs e)
        {
            if (animateIndex >= sp.Children.Count || animateIndex >= end)
            {
                animateTimer.Stop();
                return;
            }
            SwivelTransition st = new SwivelTransition();
            st.Mode = SwivelTransitionMode.FullScreenOut;
            ITransition trans = st.GetTransition(sp.Children[animateIndex]);
            trans.Completed += delegate
            {
                trans.Stop();
                sp.Children[currAnimateCloseIndex].Opacity = 0;
                currAnimateCloseIndex++;
                if (currAnimateCloseIndex >= sp.Children.Count || currAnimateCloseIndex >= end)
                {
                    popup.IsOpen = false;
                    SystemTray.IsVisible = true;
                    if (Closing != null) Closing(null, new EventArgs());
                }
            };
            trans.Begin();
            animateIndex++;
        }

        #endregion

        #region Properties

        public bool IsOpen
        {
            get
            {
                return popup != null && popup.IsOpen;
            }
        }

        public bool UseFastAnimation
        {
            get
            {
                return useFastAnimation;
            }
            set
            {
                // Every row is made opaque again, so switching away from the slow mode cannot
                // leave rows that a timed animation had hidden.
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    sp.Children[i].Opacity = 1;
                }
                useFastAnimation = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// The setter uses the same Sunday mapping in reverse: Sunday becomes index 6 and any other
        /// day becomes its enum value minus 1, so Friday (5) becomes 4. It repaints both rows and
        /// raises DayChanged even when the day is unchanged.
        /// </summary>
        public DayOfWeek SelectedDay
        {
            get
            {
                return selectedDay;
            }
            set
            {
                selectedDay = value;
                (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
                if (value == DayOfWeek.Sunday)
                {
                    selectedIndex = 6;
                }
                else
                {
                    selectedIndex = (int)value - 1;
                }
                (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                if (DayChanged != null) DayChanged(selectedDay, new EventArgs());
            }
        }

        /// <summary>
        /// The getter gives the enum name. The setter matches only the seven exact English names;
        /// any other string leaves day and index as they were, yet the current row is still
        /// repainted and DayChanged still fires.
        /// </summary>
        public string SelectedDayAsString
        {
            get
            {
                return selectedDay.ToString();
            }
            set
            {
                (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
                switch (value)
                {
                    case "Monday":
                        selectedDay = DayOfWeek.Monday;
                        selectedIndex = 0;
                        break;
                    case "Tuesday":
                        selectedDay = DayOfWeek.Tuesday;
                        selectedIndex = 1;
                        break;
                    case "Wednesday":
                        selectedIndex = 2;
                        selectedDay = DayOfWeek.Wednesday;
                        break;
                    case "Thursday":
                        selectedIndex = 3;
                        selectedDay = DayOfWeek.Thursday;
                        break;
                    case "Friday":
                        selectedIndex = 4;
                        selectedDay = DayOfWeek.Friday;
                        break;
                    case "Saturday":
                        selectedDay = DayOfWeek.Saturday;
                        selectedIndex = 5;
                        break;
                    case "Sunday":
                        selectedIndex = 6;
                        selectedDay = DayOfWeek.Sunday;
                        break;
                }
                (sp.Children[selectedIndex + 1] as TextBlock).Foreground = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                if (DayChanged != null) DayChanged(selectedDay, new EventArgs());
            }
        }

        #endregion
    }
}

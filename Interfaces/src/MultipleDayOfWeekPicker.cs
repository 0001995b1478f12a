/*
 * Shows a full-screen popup that lists Monday through Sunday as check-box rows, lets the user tick
 * several days, and reports the choice as DayOfWeek values. The constructor builds the popup
 * through GeneratePopup. Show opens it, and Close reads the boxes back into selectedDays and
 * selectedIndexes, staying open while none is ticked. The setters and the row tap handler wrap
 * their check-box writes in allowCheckChange so that the Checked handler lets them stand. Opening
 * and closing either swivel the whole panel at once or, when UseFastAnimation is false, swivel
 * rows one by one from a DispatcherTimer bounded by start and end.
 */
namespace Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using System.Windows.Threading;
    
    /// <summary>
    /// Picker shown in a full screen popup.
    /// 
    /// Enables the functionality of choosing multiple days of the week.
    /// </summary>
    public class MultipleDayOfWeekPicker
    {
        #region Events

        /// <summary>
        /// Event handler for when selection changes
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Event handler for when picker closes
        /// </summary>
        public event EventHandler Closing;

        /// <summary>
        /// Event handler for when picker opens
        /// </summary>
        public event EventHandler Opening;

        #endregion

        #region Variables

        /// <summary>
        /// Options list of day names.
        /// </summary>
        private List<string> list;

        /// <summary>
        /// ScrollViewer holding stack panel.
        /// </summary>
        private ScrollViewer sv;

        /// <summary>
        /// Stack panel holding popup control
        /// </summary>
        private StackPanel sp;

        /// <summary>
        /// Popup to simulate Page for picker
        /// </summary>
        private Popup popup;

        /// <summary>
        /// Whether or not to update check marks
        /// </summary>
        private bool allowCheckChange;

        /// <summary>
        /// Title for options page
        /// </summary>
        private string title;

        /// <summary>
        /// Whether or not to use a fast animation (default = true)
        /// </summary>
        private bool useFastAnimation;

        /// <summary>
        /// List of selected indexes within view
        /// </summary>
        private List<int> selectedIndexes;

        /// <summary>
        /// List of selected days
        /// </summary>
        private List<DayOfWeek> selectedDays;

        /// <summary>
        /// Timer for animations
        /// </summary>
        private DispatcherTimer animateTimer;

        /// <summary>
        /// Index for sequential animations;
        /// </summary>
        private int animateIndex;

        /// <summary>
        /// Last index for sequential animations;
        /// </summary>
        private int end;

        /// <summary>
        /// First index for sequential animation;
        /// </summary>
        private int start;

        /// <summary>
        /// Current last index for sequential animation closing;
        /// </summary>
        private int currAnimateCloseIndex;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a boolean which determines whether or not the popup
        /// is currently displayed.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Returns false when no popup exists, and otherwise mirrors the popup's own
                // IsOpen.
                if (this.popup != null)
                {
                    return this.popup.IsOpen;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a boolean that determines whether animation
        /// effects are used while the selector is open.  Uses a very fast transition.
        /// </summary>
        public bool UseFastAnimation
        {
            get
            {
                return this.useFastAnimation;
            }

            set
            {
                // Every child, title included, gets full opacity back, so rows left at opacity 0
                // by a row-by-row Show or Close become visible again before the mode changes.
                for (int i = 0; i < this.sp.Children.Count; i++)
                {
                    this.sp.Children[i].Opacity = 1;
                }

                this.useFastAnimation = value;
            }
        }

        /// <summary>
        /// Gets or sets the title of the list of days.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                // The value is only stored here. The title TextBlock is built from it in
                // GeneratePopup, which the constructor already ran with "DAY OF WEEK", so a new
                // title shows only once GeneratePopup runs again.
                this.title = value;
            }
        }

        /// <summary>
        /// Gets or sets the List of Selected Days.
        /// </summary>
        public List<DayOfWeek> SelectedDays
        {
            get
            {
                return this.selectedDays;
            }

            set
            {
                // The caller's list reference is kept and returned by the getter. value must not
                // be null, since value.Count is read below.
                this.selectedDays = value;

                // Raised so that the Checked handler built in GeneratePopup does not undo the
                // ticks set below.
                this.allowCheckChange = true;

                // Unticks the rows of the previous selection. Entry i of selectedIndexes lives at
                // sp.Children[i + 1] because child 0 is the title.
                for (int i = 0; i < this.selectedIndexes.Count; i++)
                {
                    (((this.sp.Children[this.selectedIndexes[i] + 1] as StackPanel).Children[0] as CheckBox).IsChecked) = false;
                }

                this.selectedIndexes = new List<int>();

                // DayOfWeek numbers Sunday as 0 and Monday as 1, while the rows run from Monday to
                // Sunday. Sunday therefore maps to index 6 and every other day to its value minus
                // one: Wednesday (3) becomes 2, which is the row at sp.Children[3].
                for (int i = 0; i < value.Count; i++)
                {
                    if (value[i] == DayOfWeek.Sunday)
                    {
                        this.selectedIndexes.Add(6);
                    }
                    else
                    {
                        this.selectedIndexes.Add((int)value[i] - 1);
                    }
                }

                for (int i = 0; i < this.selectedIndexes.Count; i++)
                {
                    (((this.sp.Children[this.selectedIndexes[i] + 1] as StackPanel).Children[0] as CheckBox).IsChecked) = true;
                }

                // Lowered again so that afterwards only a row tap or a setter can tick a box.
                this.allowCheckChange = false;

                // Listeners receive the selected list itself as the sender, not this picker.
                if (this.SelectionChanged != null)
                {
                    this.SelectionChanged(this.selectedDays, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of selected days as strings.
        /// </summary>
        public List<string> SelectedDaysAsString
        {
            get
            {
                // Builds a new list on each call from the enum names, such as "Monday", so
                // changing the returned list leaves the selection as it is.
                List<string> Days = new List<string>();

                for (int i = 0; i < this.selectedDays.Count; i++)
                {
                    Days.Add(this.selectedDays[i].ToString());
                }

                return Days;
            }

            set
            {
                this.allowCheckChange = true;

                for (int i = 0; i < this.selectedIndexes.Count; i++)
                {
                    (((this.sp.Children[this.selectedIndexes[i] + 1] as StackPanel).Children[0] as CheckBox).IsChecked) = false;
                }

                this.selectedIndexes = new List<int>();
                // Unlike SelectedDays, this setter fills lists of its own rather than keeping the
                // caller's list.
                this.selectedDays = new List<DayOfWeek>();

                for (int i = 0; i < value.Count; i++)
                {
                    // Matching is exact and case-sensitive. A string that is not one of the seven
                    // English day names adds nothing, and a repeated name is added twice to both
                    // lists.
                    switch (value[i])
                    {
                        case "Monday":
                            this.selectedDays.Add(DayOfWeek.Monday);
                            this.selectedIndexes.Add(0);
                            break;
                        case "Tuesday":
                            this.selectedDays.Add(DayOfWeek.Tuesday);
                            this.selectedIndexes.Add(1);
                            break;
                        case "Wednesday":
                            this.selectedIndexes.Add(2);
                            this.selectedDays.Add(DayOfWeek.Wednesday);
                            break;
                        case "Thursday":
                            this.selectedIndexes.Add(3);
                            this.selectedDays.Add(DayOfWeek.Thursday);
                            break;
                        case "Friday":
                            this.selectedIndexes.Add(4);
                            this.selectedDays.Add(DayOfWeek.Friday);
                            break;
                        case "Saturday":
                            this.selectedDays.Add(DayOfWeek.Saturday);
                            this.selectedIndexes.Add(5);
                            break;
                        case "Sunday":
                            this.selectedIndexes.Add(6);
                            this.selectedDays.Add(DayOfWeek.Sunday);
                            break;
                    }
                }

                for (int i = 0; i < this.selectedIndexes.Count; i++)
                {
                    (((this.sp.Children[this.selectedIndexes[i] + 1] as StackPanel).Children[0] as CheckBox).IsChecked) = true;
                }

                this.allowCheckChange = false;
                
                if (this.SelectionChanged != null)
                {
                    this.SelectionChanged(this.selectedDays, new EventArgs());
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MultipleDayOfWeekPicker()
        {
            // Holds the seven row labels in display order, Monday first. Their positions are the
            // values stored in selectedIndexes.
            this.list = new List<string>();

            // The 480 by 800 size matches the popup created in GeneratePopup. The background comes
            // from the application's PhoneChromeBrush resource.
            this.sv = new ScrollViewer() { Width = 480, Height = 800, Background = Application.Current.Resources["PhoneChromeBrush"] as Brush };
            this.sp = new StackPanel() { Width = 480 };
            this.title = "DAY OF WEEK";
            this.useFastAnimation = true;
            // Index 0 makes GeneratePopup tick the Monday row at first, while selectedDays stays
            // empty until a setter or Close fills it.
            this.selectedIndexes = new List<int>() { 0 };
            this.selectedDays = new List<DayOfWeek>();
            // With start at 0 and end at 10, a row-by-row Show animates all eight children: the
            // title plus the seven day rows.
            this.end = 10;

            this.list.Add("Monday");
            this.list.Add("Tuesday");
            this.list.Add("Wednesday");
            this.list.Add("Thursday");
            this.list.Add("Friday");
            this.list.Add("Saturday");
            this.list.Add("Sunday");

            GeneratePopup();
        }

        #endregion

        #region Methods

        public void GeneratePopup()
        {
            // The popup and its ScrollViewer are made once, but the rows below are rebuilt on
            // every call. Ticks come from selectedIndexes, not from the boxes' earlier state.
            if (this.popup == null)
            {
                this.popup = new Popup() { Width = 480, Height = 800 };
                this.sv.Content = this.sp;
                this.popup.Child = this.sv;
            }

            // Child 0 becomes the title and children 1 to 7 the day rows. The setters, Close and
            // the tap handler all index into this layout.
            this.sp.Children.Clear();

            // Title
            TextBlock title = new TextBlock() { Text = this.title, Style = Application.Current.Resources["PhoneTextNormalStyle"] as Style };
            title.Margin = new Thickness(20, 50, 0, 22);
            title.FontWeight = FontWeights.Bold;
            this.sp.Children.Add(title);

            // Option stack panels
            for (int i = 0; i < list.Count; i++)
            {
                StackPanel item = new StackPanel() { Orientation = Orientation.Horizontal };
                CheckBox checkBox = new CheckBox() { IsChecked = this.selectedIndexes.Contains(i), Margin = new Thickness(20, 8, 0, 0), VerticalAlignment = VerticalAlignment.Top };

                // Ticking a box while allowCheckChange is false is reverted at once. Unticking is
                // not guarded, because only the Checked event is handled.
                checkBox.Checked += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
                {
                    if (!allowCheckChange)
                    {
                        checkBox.IsChecked = !checkBox.IsChecked;
                    }
                });

                item.Children.Add(checkBox);
                
                TextBlock text = new TextBlock() { Text = this.list[i].ToString(), Style = Application.Current.Resources["PhoneTextExtraLargeStyle"] as Style };
                // 92 is the same row height that Close divides the scroll offset by.
                text.Height = 92;
                // Only the last row, Sunday, gets a bottom margin of 50.
                text.Margin = (i == list.Count - 1) ? new Thickness(12, 12, 12, 50) : new Thickness(12, 12, 12, 0);
                text.Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush;

                item.Children.Add(text);

                this.sp.Children.Add(item);

                // A tap anywhere in the row toggles its box through DayOfWeekPicker_Tap.
                this.sp.Children.Last().Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(DayOfWeekPicker_Tap);
            }
        }

        private void DayOfWeekPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The toggle runs with allowCheckChange raised, so the Checked handler keeps a new
            // tick.
            this.allowCheckChange = true;

            // sender is the row StackPanel, whose first child is its CheckBox.
            CheckBox checkBox = (sender as StackPanel).Children[0] as CheckBox;

            checkBox.IsChecked = !checkBox.IsChecked;

            this.allowCheckChange = false;
        }

        /// <summary>
        /// Shows the pop up.
        /// </summary>
        public void Show()
        {
            // Does nothing while the popup is already open, so Opening fires once per opening,
            // with a null sender.
            if (this.popup == null || !(this.popup.IsOpen))
            {
                if (this.Opening != null)
                {
                    this.Opening(null, new EventArgs());
                }

                popup.IsOpen = true;

                // The system tray stays hidden while the picker is open. Close shows it again once
                // its animation finishes.
                SystemTray.IsVisible = false;

                // Fast mode swivels the whole panel in with one transition and skips the timer.
                if (this.useFastAnimation)
                {
                    SwivelTransition transition = new SwivelTransition();
                    transition.Mode = SwivelTransitionMode.ForwardIn;

                    ITransition to = transition.GetTransition(this.sp);

                    to.Completed += new EventHandler((object sender, EventArgs e) => 
                    {
                        to.Stop();
                    });

                    to.Begin();

                    return;
                }

                // Slow mode begins at start, which is 0 until a row-by-row Close sets it from the
                // scroll offset.
                this.animateIndex = this.start;

                // Children from start up to end, capped at the child count, are hidden first so
                // that the timer can reveal them one at a time.
                for (int i = this.start; i < this.sp.Children.Count && i < this.end; i++)
                {
                    this.sp.Children[i].Opacity = 0;
                }

                this.animateTimer = new DispatcherTimer();
                // animateTimer_Tick runs every 15 ms and reveals one child per tick.
                this.animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 15);
                this.animateTimer.Tick += new EventHandler(animateTimer_Tick);
                this.animateTimer.Start();
            }
        }

        /// <summary>
        /// Animates the reveal of each of the grid items
        /// </summary>
        private void animateTimer_Tick(object sender, EventArgs e)
        {
            // Stops once animateIndex passes the last child or reaches end. With start 0 and end
            // 10, that happens after all eight children.
            if (this.animateIndex >= this.sp.Children.Count || this.animateIndex >= this.end)
            {
                this.animateTimer.Stop();

                return;
            }

            // Opacity is restored before the swivel starts, so the child is visible during its own
            // transition.
            this.sp.Children[animateIndex].Opacity = 1;

            SwivelTransition transition = new SwivelTransition();
            transition.Mode = SwivelTransitionMode.ForwardIn;

            ITransition to = transition.GetTransition(this.sp.Children[animateIndex]);

            to.Completed += new EventHandler((object c, EventArgs ee) =>
            {
                to.Stop();
            });

            to.Begin();
            this.animateIndex++;
        }

        /// <summary>
        /// Closes the Picker.
        /// </summary>
        public void Close()
        {
            if (this.popup != null)
            {
                // The selection is rebuilt from the boxes, so the user's ticks reach SelectedDays
                // only here.
                this.selectedDays = new List<DayOfWeek>();
                this.selectedIndexes = new List<int>();

                // Children 1 to 6 are Monday to Saturday, whose DayOfWeek values equal the child
                // index; for example, child 2 casts to Tuesday. Child 7 is Sunday, whose value is
                // 0, so it is handled separately.
                for (int i = 1; i < 8; i++)
                {
                    if (((this.sp.Children[i] as StackPanel).Children[0] as CheckBox).IsChecked.Value)
                    {
                        if (i == 7)
                        {
                            this.selectedDays.Add(DayOfWeek.Sunday);
                            this.selectedIndexes.Add(i - 1);
                        }
                        else
                        {
                            this.selectedDays.Add((DayOfWeek)i);
                            this.selectedIndexes.Add(i - 1);
                        }
                    }
                }

                // With nothing ticked, the message is shown and the popup stays open. No event
                // fires, and both lists are left empty.
                if (this.selectedDays.Count == 0)
                {
                    MessageBox.Show("You must select at least one day!", "No Day Selected", MessageBoxButton.OK);
                    return;
                }

                // SelectionChanged fires before any closing animation, again with the list as the
                // sender.
                if (this.SelectionChanged != null)
                {
                    this.SelectionChanged(this.selectedDays, new EventArgs());
                }

                // Fast mode closes the popup, restores the tray and raises Closing only after the
                // panel's swivel-out completes.
                if (this.useFastAnimation)
                {
                    SwivelTransition transition = new SwivelTransition();
                    transition.Mode = SwivelTransitionMode.ForwardOut;

                    ITransition to = transition.GetTransition(this.sp);

                    to.Completed += new EventHandler((object sender, EventArgs e) =>
                    {
                        this.popup.IsOpen = false;
                        to.Stop();
                        SystemTray.IsVisible = true;

                        if (this.Closing != null)
                        {
                            this.Closing(null, new EventArgs());
                        }
                    });

                    to.Begin();

                    return;
                }

                // The cast to int happens before the division, so an offset of 200.7 gives 200 /
                // 92 = 2, and the first child swiveled out is child 2.
                this.start = (int)this.sv.VerticalOffset / 92;
                this.animateIndex = this.start;

                // currAnimateCloseIndex counts completed transitions, while animateIndex counts
                // started ones.
                this.currAnimateCloseIndex = this.start;

                // A new timer is made on each call, once one still running is stopped.
                // animateIndex and end limit the rows animated to ten.
                this.end = this.start + 10;
                if (this.animateTimer != null) this.animateTimer.Stop();
                this.animateTimer = new DispatcherTimer();
                this.animateTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                this.animateTimer.Tick += new EventHandler(animateTimerClose_Tick);
                this.animateTimer.Start();
            }
        }

        /// <summary>
        /// Animates the removal of each of the grid items.
        /// </summary>
        private void animateTimerClose_Tick(object sender, EventArgs e)
        {
            // Each tick starts a swivel-out on the next child until end or the last child is
            // reached. The popup is closed from the completion handlers, not from here.
            if (this.animateIndex >= this.sp.Children.Count || this.animateIndex >= this.end)
            {
                this.animateTimer.Stop();

                return;
            }

            SwivelTransition transition = new SwivelTransition();
            transition.Mode = SwivelTransitionMode.ForwardOut;

            ITransition to = transition.GetTransition(this.sp.Children[animateIndex]);

            to.Completed += new EventHandler((object c, EventArgs ee) =>
            {
                to.Stop();
                // Completions hide children in start order through their own counter, so the child
                // faded is the next one in sequence, not necessarily the one whose transition just
                // ended.
                this.sp.Children[this.currAnimateCloseIndex].Opacity = 0;
                this.currAnimateCloseIndex++;

                // The counter reaches end or the child count only after as many completions as
                // transitions were started, so the popup closes, the tray returns and Closing
                // fires once the last one is done.
                if (this.currAnimateCloseIndex >= this.sp.Children.Count || this.currAnimateCloseIndex >= this.end)
                {
                    this.popup.IsOpen = false;
                    SystemTray.IsVisible = true;

                    if (this.Closing != null)
                    {
                        this.Closing(null, new EventArgs());
                    }
                }
            });

            to.Begin();
            this.animateIndex++;
        }

        #endregion
    }
}

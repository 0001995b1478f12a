/*
 * Puts one instance of each Interfaces control, plus a ClassLibrary slide animation, behind the
 * page's buttons and writes every event they raise to the console. The constructor adds a calendar
 * label, subscribes the console handlers and gives the note text box to the keyboard popup. After
 * that, the button handlers only open their control. Focus on the note box shows the keyboard
 * popup, and losing focus schedules its close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using ClassLibrary;
using Interfaces;

namespace InterfacesExample
{
    /// <summary>
    /// Opens each control of the Interfaces library, and slides a panel with ClassLibrary's
    /// Animate, and prints what it reports.
    /// </summary>
    public partial class MainPage : PhoneApplicationPage
    {
        private Calendar calendar = new Calendar();
        private DayOfWeekPicker dayPicker = new DayOfWeekPicker();
        private MultipleDayOfWeekPicker daysPicker = new MultipleDayOfWeekPicker();
        private static readonly string[] Fruit = { "apple", "pear", "plum" };
        /// <summary>
        /// SelectionChanged passes an index into this list as its sender, so the handler reads the
        /// name from Fruit and both must keep the same order.
        /// </summary>
        private SimpleListPicker listPicker = new SimpleListPicker("FRUIT", Fruit.ToList<object>());
        private KeyboardPopup keyboard;
        private static readonly string[] Menu = { "edit", "delete" };
        /// <summary>
        /// ContextMenuTapped reports the tapped entry's index in this array, so Menu[(int)sender]
        /// gives its label.
        /// </summary>
        private ListViewer listViewer = new ListViewer(Menu);
        private Animate animate = new Animate();

        public MainPage()
        {
            InitializeComponent();

            // The label goes on the 15th of next month, the month a swipe up shows.
            DateTime nextMonth = DateTime.Today.AddMonths(1);
            // AddEvent keeps only days from 730 back to 729 ahead of today, and next month's 15th
            // always falls inside that.
            calendar.AddEvent("exam", new DateTime(nextMonth.Year, nextMonth.Month, 15));
            // Calendar raises DateSelected with the date as its sender, hence the cast.
            calendar.DateSelected += (sender, e) => Console.WriteLine("Calendar: date selected " + ((DateTime)sender).ToString("yyyy-MM-dd"));
            calendar.Closing += (sender, e) => Console.WriteLine("Calendar: closing");

            dayPicker.DayChanged += (sender, e) => Console.WriteLine("DayOfWeekPicker: day " + (DayOfWeek)sender);
            daysPicker.SelectionChanged += (sender, e) => Console.WriteLine("MultipleDayOfWeekPicker: days " + string.Join(", ", (List<DayOfWeek>)sender));
            listPicker.SelectionChanged += (sender, e) => Console.WriteLine("SimpleListPicker: entry " + (int)sender + " (" + Fruit[(int)sender] + ")");

            // The popup records now whether tbNote accepts returns, and only a box that did not
            // can have its line breaks toggled.
            keyboard = new KeyboardPopup(new List<TextBox> { tbNote });
            keyboard.SelectionChanged += (sender, e) => Console.WriteLine("KeyboardPopup: keyboard " + ((InputScope)sender).Names[0].NameValue);
            keyboard.LineBreakChanged += (sender, e) => Console.WriteLine("KeyboardPopup: line breaks changed");
            keyboard.Closing += (sender, e) => Console.WriteLine("KeyboardPopup: closing, the text box takes line breaks: " + tbNote.AcceptsReturn);

            foreach (string name in new[] { "alpha", "beta", "gamma" })
            {
                listViewer.Add(new TextBlock { Text = name });
            }
            // The cast holds because only TextBlocks are added above.
            listViewer.SelectionChanged += (sender, e) => Console.WriteLine("ListViewer: entry " + (int)sender + " (" + ((TextBlock)listViewer.SelectedItem).Text + ")");
            listViewer.ContextMenuTapped += (sender, e) => Console.WriteLine("ListViewer: context menu " + (int)sender + " (" + Menu[(int)sender] + ") on entry " + listViewer.SelectedIndex + " (" + ((TextBlock)listViewer.SelectedItem).Text + ")");
            ContentPanel.Children.Add(listViewer.Get);

            // Once open, the panel slides closed again.
            animate.OpenCompleted += (sender, e) =>
            {
                Console.WriteLine("Animate: open completed, height " + spSlide.Height);
                // The close is started from the open handler, so each SlideOpen runs on into a
                // slide closed.
                animate.SlideClosed(spSlide, 200);
            };
            animate.CloseCompleted += (sender, e) => Console.WriteLine("Animate: close completed, " + spSlide.Visibility);
        }

        private void Calendar_Click(object sender, RoutedEventArgs e)
        {
            calendar.Show();
        }

        private void Day_Click(object sender, RoutedEventArgs e)
        {
            dayPicker.Show();
        }

        private void Days_Click(object sender, RoutedEventArgs e)
        {
            daysPicker.Show();
        }

        private void List_Click(object sender, RoutedEventArgs e)
        {
            listPicker.Show();
        }

        private void Slide_Click(object sender, RoutedEventArgs e)
        {
            animate.SlideOpen(spSlide, svSlide, 100, 200);
        }

        private void tbNote_GotFocus(object sender, RoutedEventArgs e)
        {
            // Show shades the lines button when tbNote already accepts returns.
            keyboard.Show();
        }

        private void tbNote_LostFocus(object sender, RoutedEventArgs e)
        {
            // Close only starts the popup's 100 ms timer. A keyboard button tapped before the tick
            // makes it refocus tbNote instead of closing.
            keyboard.Close();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The back key closes the days picker, which then reports the ticked days.
            if (daysPicker.IsOpen)
            {
                daysPicker.Close();
                // Cancelling stops the back key's default action. When the picker is not open,
                // back behaves as usual.
                e.Cancel = true;
            }
        }
    }
}

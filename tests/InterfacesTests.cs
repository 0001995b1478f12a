using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Interfaces;
using Microsoft.Phone.Controls;
using Xunit;

namespace Tests
{
    public class InterfacesTests
    {
        private static Brush Accent => (Brush)Application.Current.Resources["PhoneAccentBrush"];

        /// <summary>The rows of the list in the popup that opened last, after its title.</summary>
        private static List<TextBlock> PopupRows()
        {
            StackPanel panel = (StackPanel)((ScrollViewer)Popup.Open.Last().Child).Content;
            return panel.Children.Skip(1).Cast<TextBlock>().ToList();
        }

        /// <summary>Taps every day cell of the page on show and checks that it selects the date it
        /// shows where it stands: six rows of seven from the Sunday before the 1st (a whole week
        /// before when the 1st is a Sunday), the month's own days in the normal style.</summary>
        private static void CheckPage(Interfaces.Calendar calendar, Grid main, DateTime month)
        {
            Grid page = main.Children.OfType<Grid>().Single(g => g.Visibility == Visibility.Visible);
            string name = month.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
            Assert.Equal(name, string.Join(" ", page.Children.OfType<TextBlock>().Select(t => t.Text).Reverse()));
            DateTime first = month.AddDays(-(int)month.DayOfWeek - (month.DayOfWeek == DayOfWeek.Sunday ? 7 : 0));
            List<Grid> days = page.Children.OfType<Grid>().ToList();
            Assert.True(days.Count == 42, name + " has " + days.Count + " day cells");
            for (int i = 0; i < days.Count; i++)
            {
                days[i].RaiseTap(new GestureEventArgs());
                TextBlock text = (TextBlock)days[i].Children[0];
                int row = (int)Math.Round((text.Margin.Top - 254) / (400.0 / 6)), column = (int)(text.Margin.Left / (480.0 / 7));
                string cell = name + ", row " + row + " column " + column;
                Assert.True(row == i / 7 && column == i % 7, cell + " is cell " + i);
                Assert.True(first.AddDays(i) == calendar.SelectedDate, cell + " gave " + calendar.SelectedDate.ToShortDateString());
                Assert.Equal(calendar.SelectedDate.Day.ToString(), text.Text);
                TextBlock label = (TextBlock)days[i].Children[1];
                Assert.True(label.Margin.Top == text.Margin.Top + 30, cell + " has its label at " + label.Margin.Top);
                bool normal = text.Style == Application.Current.Resources["PhoneTextNormalStyle"];
                Assert.Equal(calendar.SelectedDate.Month == month.Month, normal);
            }
        }

        /// <summary>Each of the five ways a page is built, for fourteen months from this one (they
        /// start on every day of the week): as first shown, and after swipes up (1, the next
        /// month) or down (-1), which alternate the two pages.</summary>
        [Theory]
        [InlineData(new int[0])]
        [InlineData(new[] { 1 })]
        [InlineData(new[] { 1, 1 })]
        [InlineData(new[] { 1, -1 })]
        [InlineData(new[] { -1 })]
        public void CalendarDayTapsSelectTheDateShownOnEitherPage(int[] swipes)
        {
            Phone.Start();
            DateTime thisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            for (int m = 0; m < 14; m++)
            {
                DateTime month = thisMonth.AddMonths(m);
                Interfaces.Calendar calendar = new Interfaces.Calendar(month.AddDays(9));
                // Every day gets a label; those past the two years each side are not kept.
                for (int d = -1000; d < 1000; d++)
                    calendar.AddEvent("label", DateTime.Today.AddDays(d));
                calendar.Show();
                Grid main = (Grid)Popup.Open.Last().Child;
                foreach (int step in swipes)
                {
                    main.RaiseManipulation(new ManipulationCompletedEventArgs(new Point(0, -step * 1000)));
                    Dispatcher.Current.RunUntilIdle(100);
                    month = month.AddMonths(step);
                }
                CheckPage(calendar, main, month);
            }
        }

        /// <summary>Rows run Monday first while DayOfWeek counts from Sunday: a tapped row gives its
        /// day, and a day set in code lights its own row.</summary>
        [Fact]
        public void DayOfWeekPickerMapsMondayFirstRowsToDays()
        {
            Phone.Start();
            DayOfWeekPicker picker = new DayOfWeekPicker();
            List<DayOfWeek> changed = new List<DayOfWeek>();
            picker.DayChanged += (s, e) => changed.Add((DayOfWeek)s);
            picker.Show();
            List<TextBlock> rows = PopupRows();
            Assert.Equal("Monday", rows[0].Text);
            foreach (TextBlock row in rows)
            {
                row.RaiseTap(new GestureEventArgs());
                DayOfWeek day = Enum.Parse<DayOfWeek>(row.Text);
                Assert.Equal(day, changed.Last());
                Assert.Equal(day, picker.SelectedDay);
                Assert.Same(row, Assert.Single(rows, r => r.Foreground == Accent));
            }
            foreach (DayOfWeek day in Enum.GetValues<DayOfWeek>())
            {
                picker.SelectedDay = day;
                Assert.Equal(day.ToString(), Assert.Single(rows, r => r.Foreground == Accent).Text);
                Assert.Equal(day, changed.Last());
            }
        }

        /// <summary>In slow mode rows swivel in and out one a tick: a close made while the rows are
        /// still opening closes each picker.</summary>
        [Fact]
        public void PickersInSlowModeCloseWhenClosedWhileOpening()
        {
            Phone.Start();
            int closed = 0;
            DayOfWeekPicker day = new DayOfWeekPicker { UseFastAnimation = false };
            SimpleListPicker list = new SimpleListPicker("PICK", new List<object> { "a", "b" }) { UseFastAnimation = false };
            MultipleDayOfWeekPicker days = new MultipleDayOfWeekPicker { UseFastAnimation = false };
            day.Closing += (s, e) => closed++;
            list.Closing += (s, e) => closed++;
            days.Closing += (s, e) => closed++;
            day.Show();
            day.Close();
            list.Show();
            list.Close();
            days.Show();
            days.Close();
            Dispatcher.Current.RunUntilIdle(1000);
            Assert.False(day.IsOpen || list.IsOpen || days.IsOpen);
            Assert.Equal(3, closed);
        }

        /// <summary>Close shuts the keyboard popup on the timer's tick and tells its subscribers.</summary>
        [Fact]
        public void KeyboardPopupClosesOnTheTickAndRaisesClosing()
        {
            Phone.Start();
            KeyboardPopup keyboard = new KeyboardPopup(new List<TextBox> { new TextBox() });
            int closed = 0;
            keyboard.Closing += (s, e) => closed++;
            keyboard.Show();
            keyboard.Close();
            Assert.NotEmpty(Popup.Open);
            Dispatcher.Current.RunUntilIdle(100);
            Assert.Empty(Popup.Open);
            Assert.Equal(1, closed);
        }

        /// <summary>The title is child 0, so a tapped row gives its index in the list; a set index is
        /// clamped to the list and lights its row.</summary>
        [Fact]
        public void SimpleListPickerIndexesSkipTheTitleAndClamp()
        {
            Phone.Start();
            SimpleListPicker picker = new SimpleListPicker("PICK", new List<object> { "a", "b", "c" });
            List<int> changed = new List<int>();
            picker.SelectionChanged += (s, e) => changed.Add((int)s);
            picker.Show();
            List<TextBlock> rows = PopupRows();
            rows[2].RaiseTap(new GestureEventArgs());
            Assert.Equal(new[] { 2 }, changed);
            Assert.Equal(2, picker.SelectedIndex);
            Assert.Same(rows[2], Assert.Single(rows, r => r.Foreground == Accent));
            Dispatcher.Current.RunUntilIdle(100);
            Assert.False(picker.IsOpen);

            picker.SelectedIndex = -3;
            Assert.Same(rows[0], Assert.Single(rows, r => r.Foreground == Accent));
            picker.SelectedIndex = 7;
            Assert.Same(rows[2], Assert.Single(rows, r => r.Foreground == Accent));
            Assert.Equal(new[] { 2, 0, 2 }, changed);
        }

        /// <summary>Headers sit among the items in the panel but not in the indexes: a tap, a
        /// context menu after a hold and removal all work on items only.</summary>
        [Fact]
        public void ListViewerIndexesCountItemsNotHeaders()
        {
            Phone.Start();
            ListViewer list = new ListViewer(new[] { "edit", "delete" });
            TextBlock h1 = new TextBlock { Text = "H1" }, a = new TextBlock { Text = "a" }, b = new TextBlock { Text = "b" };
            TextBlock h2 = new TextBlock { Text = "H2" }, c = new TextBlock { Text = "c" };
            list.AddHeader(h1);
            list.Add(a);
            list.Add(b);
            list.AddHeader(h2);
            list.Add(c);
            List<int> selected = new List<int>(), menu = new List<int>();
            list.SelectionChanged += (s, e) => selected.Add((int)s);
            list.ContextMenuTapped += (s, e) => menu.Add((int)s);

            c.RaiseTap(new GestureEventArgs());
            Assert.Equal(new[] { 2 }, selected);
            Assert.Same(c, list.SelectedItem);

            a.RaiseMouseDown(new MouseButtonEventArgs());
            a.RaiseHold(new GestureEventArgs());
            ContextMenu contextMenu = ContextMenuService.GetContextMenu(a);
            Assert.Equal(new object[] { "edit", "delete" }, contextMenu.Items.Cast<MenuItem>().Select(i => i.Header));
            ((MenuItem)contextMenu.Items[1]).RaiseTap(new GestureEventArgs());
            Assert.Equal(new[] { 1 }, menu);
            Assert.Equal(0, list.SelectedIndex);
            Assert.Same(a, list.SelectedItem);

            // c is alone under H2, which goes with it; a leaves H1, as b follows.
            list.Remove(c);
            list.Remove(a);
            Assert.Equal(new UIElement[] { h1, b }, ((StackPanel)list.Get.Content).Children);
            list.SelectedIndex = 1;
            Assert.Equal(0, list.SelectedIndex);
            Assert.Same(b, list.SelectedItem);
        }
    }
}

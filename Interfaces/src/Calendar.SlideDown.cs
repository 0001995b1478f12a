/*
 * Builds the next month grid for the month held in currentMonth and swaps it in with slide
 * animations. The old calendar grid slides down and fades out, and a fresh calendarNext grid is
 * filled with 42 date cells, six rows of seven starting on a Sunday. Trailing days of the previous
 * month and leading days of the following month are drawn in the subtle style. Each cell gets its
 * events from the shared events collection and a Tap handler. The method leaves calendarNext,
 * currentNextMonth (the date of the first cell) and nextMonthDays (the cells in grid order) set
 * for other members of the partial class.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
#endregion
namespace Interfaces
{
    public partial class Calendar
    {
        /// <summary>
        /// Cells are laid out by margins inside one Grid rather than by rows and columns. A column
        /// is 68.5714 px wide (480 / 7) and a row is 400 / 6 ≈ 66.667 px tall. Row 0 starts at y =
        /// 254, and each later row is heightOfDates (320.667, which is 254 + 66.667) plus a row
        /// offset.
        /// </summary>
        private void slideCalendarDown()
        {
            // Slide the main page down
            SlideTransition mainPageSlideDownTransition = new SlideTransition();
            // The outgoing grid moves down while fading, matching the fade-in on the new grid at
            // the end of the method.
            mainPageSlideDownTransition.Mode = SlideTransitionMode.SlideDownFadeOut;

            ITransition transition = mainPageSlideDownTransition.GetTransition(calendar);
            // The handler runs only when the animation ends, so the old grid stays visible while
            // it slides. It is then collapsed so it no longer takes space or input.
            transition.Completed += delegate
            {
                calendar.Visibility = Visibility.Collapsed;
                transition.Stop();
            };
            transition.Begin();

            // Create a new one to use
            main.Children.Remove(calendarNext);
            // A brand-new Grid replaces any previous calendarNext, which was removed from main
            // just above. Without this, cells from earlier calls would pile up on top of each
            // other.
            calendarNext = new Grid();
            main.Children.Add(calendarNext);

            // The time of day is zero here, which keeps the later day differences with
            // DateTime.Today whole.
            currentNextMonth = new DateTime(currentMonth.Year, currentMonth.Month, 1);
            DateTime currentDateTime = currentNextMonth;
            // Cells are appended in the order they are drawn. The list therefore runs from the
            // first Sunday cell to the last Saturday cell.
            nextMonthDays = new List<Grid>();

            int currentMonthNumber = currentDateTime.Month;
            // This is set only when the month starts on a Sunday. In that case a full week of the
            // previous month fills row 0, so the month's own days begin one row lower.
            Boolean weirdStart = false;

            // The year and the month name form the header above the grid. Both are placed by top
            // margin, at 80 and 110.
            calendarNext.Children.Add(new TextBlock { Text = currentNextMonth.Year.ToString(), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"], Margin = new Thickness(25, 80, 20, 20) });
            calendarNext.Children.Add(new TextBlock { Text = getMonthName(currentNextMonth.Month), Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"], Margin = new Thickness(25, 110, 20, 20) });

            // The switch compares the enum's identifier text, which does not depend on the current
            // culture. Each case moves currentNextMonth back to the Sunday that opens row 0. It
            // then draws the rest of the first week or weeks.
            switch (currentDateTime.DayOfWeek.ToString())
            {
                case "Sunday":
                    // A month starting on Sunday gets a whole previous week in row 0. For example,
                    // if the 1st is a Sunday, the grid starts 7 days earlier. Row 0 is all
                    // previous-month days and row 1 is the 1st to the 7th.
                    currentNextMonth = currentNextMonth.AddDays(-7);
                    currentDateTime = currentNextMonth;
                    weirdStart = true;

                    // Row 0 here holds only previous-month days, so every cell uses the subtle
                    // style.
                    for (int _day = 0; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        // The label's left margin is column × 480 / 7 plus a small inset. For
                        // example, column 3 gives 4 + 205.71 = 209.71.
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        // Index 730 stands for today, so the index is the day offset from today
                        // plus 730. Yesterday is 729, and a date 10 days ahead is 740.
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    // This is the month's first week, the 1st to the 7th, drawn in row 1 at the
                    // heightOfDates y position.
                    for (int _day = 0; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 320.6666666666667, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 320.6666666666667);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Monday":
                    // Monday is one day after Sunday, so one previous-month day fills column 0.
                    currentNextMonth = currentNextMonth.AddDays(-1);
                    currentDateTime = currentNextMonth;

                    // Only one leading cell is needed here, so it is built outside a loop at
                    // column 0.
                    Grid grid1 = new Grid();
                    grid1.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                    addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid1, 4, 254);
                    nextMonthDays.Add(grid1);
                    nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                    calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);

                    currentDateTime = currentDateTime.AddDays(1);
                    // Columns 1 to 6 of row 0 hold the 1st to the 6th of the month.
                    for (int _day = 1; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Tuesday":
                    // Each remaining case follows the same pattern. It goes back as many days as
                    // the weekday's distance from Sunday, draws that many subtle cells, and then
                    // fills the rest of row 0 with the month's first days.
                    currentNextMonth = currentNextMonth.AddDays(-2);
                    currentDateTime = currentNextMonth;

                    // For a Tuesday start this gives two subtle cells, the last Sunday and Monday
                    // of the previous month.
                    for (int _day = 0; _day < 2; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    for (int _day = 2; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Wednesday":
                    currentNextMonth = currentNextMonth.AddDays(-3);
                    currentDateTime = currentNextMonth;

                    for (int _day = 0; _day < 3; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    for (int _day = 3; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Thursday":
                    currentNextMonth = currentNextMonth.AddDays(-4);
                    currentDateTime = currentNextMonth;

                    for (int _day = 0; _day < 4; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    for (int _day = 4; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(8 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 8 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Friday":
                    currentNextMonth = currentNextMonth.AddDays(-5);
                    currentDateTime = currentNextMonth;

                    for (int _day = 0; _day < 5; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    for (int _day = 5; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(6 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 6 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
                case "Saturday":
                    // Saturday is the furthest from Sunday, so six previous-month days come before
                    // the 1st in column 6.
                    currentNextMonth = currentNextMonth.AddDays(-6);
                    currentDateTime = currentNextMonth;
                    for (int _day = 0; _day < 6; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(4 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 4 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }

                    // This loop runs once, for column 6 only, which holds the 1st of the month.
                    for (int _day = 6; _day < 7; _day++)
                    {
                        Grid grid = new Grid();
                        grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(6 + (_day) * 68.57142857142857, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 6 + (_day) * 68.57142857142857, 254);
                        nextMonthDays.Add(grid);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        currentDateTime = currentDateTime.AddDays(1);
                    }
                    break;
            }

            // This is the y position of row 1. The row offset currentDate is counted from here, so
            // row 0 at 254 is not part of that count.
            double heightOfDates = 320.6666666666667;
            int currentDate = 0;
            int numberOfCurrentDaysInRow = 0;
            // When Sunday already used rows 0 and 1, the main loop must start one row further
            // down, at offset 1.
            if(weirdStart)
                currentDate = 1;
            // This fills whole rows with the rest of the month. It stops as soon as
            // currentDateTime crosses into the next month, even in the middle of a row.
            while (currentDateTime.Month == currentMonthNumber)
            {
                numberOfCurrentDaysInRow = 0;
                // The counter is declared outside the for statement so its final value is still
                // known after the loop. It is 7 if the last row filled completely, or fewer if the
                // month ended part way through.
                for (; numberOfCurrentDaysInRow < 7 && currentDateTime.Month == currentMonthNumber; numberOfCurrentDaysInRow++)
                {
                    Grid grid = new Grid();
                    // Both the x and y positions here depend only on the column and the row
                    // offset. For example, column 2 at offset 3 gives x = 143.14 and y = 320.667 +
                    // 200 = 520.667.
                    grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(6 + numberOfCurrentDaysInRow * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                    addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 6 + numberOfCurrentDaysInRow * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0);
                    nextMonthDays.Add(grid);
                    nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                    calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                    currentDateTime = currentDateTime.AddDays(1);
                }
                currentDate++;
            }
            // The while loop has already advanced currentDate past a partly filled last row.
            // Stepping back puts the following-month days on that same row.
            if (numberOfCurrentDaysInRow != 7)
            {
                currentDate--;
            }

            // The following month's first days fill the remaining columns of the last row in the
            // subtle style. If the row was full, the start value is 7 and nothing is drawn.
            for (int column = numberOfCurrentDaysInRow; column < 7; column++)
            {
                Grid grid = new Grid();
                grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(6 + column * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 6 + column * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0);
                nextMonthDays.Add(grid);
                nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                currentDateTime = currentDateTime.AddDays(1);
            }
            // This restores the row offset to the next empty row after the partly filled row was
            // completed.
            if (numberOfCurrentDaysInRow != 7)
            {
                currentDate++;
            }

            // Fewer than six rows have been drawn when the offset is below 5, because rows drawn
            // equals offset plus 1. One extra row of next-month days then brings the grid to six
            // rows. For example, a 28-day February starting on Sunday ends the loop at offset 4
            // and gets this sixth row.
            if (currentDate < 5)
            {
                for (int _day = 0; _day < 7; _day++)
                {
                    Grid grid = new Grid();
                    grid.Children.Add(new TextBlock { Text = currentDateTime.Day.ToString(), Margin = new Thickness(6 + (_day) * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                    addEventsToGrid(events[(currentDateTime - DateTime.Today).Days + 730], grid, 6 + (_day) * 68.57142857142857, heightOfDates + (currentDate) * 400.0 / 6.0);
                    nextMonthDays.Add(grid);
                    nextMonthDays[nextMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(nextMonthDays_Tap);
                    calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                    currentDateTime = currentDateTime.AddDays(1);
                }
            }

            // Add highlight for Today if visible in the window (within 42 days)
            int todayDifference = (DateTime.Today - currentNextMonth).Days;
            // The difference counts days from the first cell. Only values from 0 to 41 land on one
            // of the 42 cells.
            if (todayDifference < 42 && todayDifference >= 0)
            {
                Rectangle rect = new Rectangle();
                rect.Width = 66.57142857142857;
                rect.Height = 64.66666666666667;
                rect.Fill = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
                // The column is the difference modulo 7 and the row is the difference divided by 7
                // with integer division. For example, a difference of 17 gives column 3 and row 2,
                // so x = 206.71 and y = 251 + 133.33 = 384.33.
                rect.Margin = new Thickness((todayDifference % 7) * 68.57142857142857 + 1, 251 + (todayDifference / 7) * 400.0 / 6.0, 0, 0);
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.HorizontalAlignment = HorizontalAlignment.Left;
                // Inserting at index 0 puts the rectangle before every date cell in the child
                // list. The Grid therefore draws it underneath the labels and event content.
                calendarNext.Children.Insert(0, rect);
            }
            // Add Highlight for Selected Day if visible in the window (within 42 days)
            int selectedDifference = (selectedDate - currentNextMonth).Days;
            // The selected date uses the same cell arithmetic as today, measured from the same
            // first cell.
            if (selectedDifference < 42 && selectedDifference >= 0)
            {
                Rectangle rect = new Rectangle();
                rect.Width = 66.57142857142857;
                rect.Height = 64.66666666666667;
                rect.Fill = (System.Windows.Media.Brush)Application.Current.Resources["PhoneAccentBrush"];
                rect.Margin = new Thickness((selectedDifference % 7) * 68.57142857142857 + 1, 251 + (selectedDifference / 7) * 400.0 / 6.0, 0, 0);
                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.HorizontalAlignment = HorizontalAlignment.Left;
                // Partial opacity makes the selected day paler than today's solid accent fill.
                rect.Opacity = .35;
                // This is also inserted at index 0, after today's rectangle. So when today is the
                // selected day, the solid today highlight draws over this one.
                calendarNext.Children.Insert(0, rect);
            }

            // Slide the new one up visible on screen
            SlideTransition mainPageSlideUpTransition = new SlideTransition();
            // The new grid comes in with a downward slide and fade-in, following the old grid out
            // in the same direction.
            mainPageSlideUpTransition.Mode = SlideTransitionMode.SlideDownFadeIn;

            ITransition inTransition = mainPageSlideUpTransition.GetTransition(calendarNext);
            // Stopping the transition on completion mirrors the handling of the outgoing
            // animation. Unlike that one, it leaves the new grid visible.
            inTransition.Completed += delegate
            {
                inTransition.Stop();
            };
            inTransition.Begin();
        }
    }
}

/*
 * Rebuilds the month grid for the month two months after currentNextMonth's month, sliding
 * calendarNext up and out and the rebuilt calendar grid up and in. The old calendar grid is
 * dropped from main and replaced by a new one. The new grid gets a year and month-name header,
 * then day cells in Sunday-to-Saturday rows: greyed days back to the Sunday before the 1st, the
 * month itself, and greyed days of the following month until six rows are filled. Each day cell is
 * a Grid added both to calendar and to thisMonthDays in grid order, wired to thisMonthDays_Tap and
 * filled from the shared events array. Accent rectangles then mark today's cell and, fainter,
 * selectedDate's cell, and currentMonth is left holding the grid's first date rather than the
 * first of the month.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

namespace Interfaces
{
    public partial class Calendar
    {
        /// <summary>
        /// Reads currentNextMonth, selectedDate and events, and replaces calendar, currentMonth and
        /// thisMonthDays. After it returns, thisMonthDays[k] is the cell for
        /// currentMonth.AddDays(k), counted row by row from the top-left cell, because every cell
        /// is appended in drawing order.
        /// </summary>
        private void slideCalendarNextUp()
        {
            SlideTransition next = new SlideTransition();
            next.Mode = SlideTransitionMode.SlideUpFadeOut;
            // The outgoing animation runs on calendarNext only; the old calendar grid is removed
            // below without any animation.
            ITransition transition = next.GetTransition(calendarNext);
            // When the fade-out ends, calendarNext is collapsed so it stops taking part in layout
            // and hit testing, and the finished transition is stopped.
            transition.Completed += (c, e) =>
            {
                calendarNext.Visibility = Visibility.Collapsed;
                transition.Stop();
            };
            transition.Begin();

            // A fresh Grid is used so no cells, headers or rectangles from the previous month
            // remain; anything else holding the old grid no longer sees it on screen.
            main.Children.Remove(calendar);
            calendar = new Grid();
            main.Children.Add(calendar);

            // Building from day 1 drops currentNextMonth's day part, so AddMonths never has to
            // clamp a day such as the 31st. If currentNextMonth is anywhere in month M, this is
            // day 1 of month M+2 at midnight, and AddMonths carries the year over when needed.
            currentMonth = new DateTime(currentNextMonth.Year, currentNextMonth.Month, 1).AddMonths(2);
            DateTime currentDate = currentMonth;
            thisMonthDays = new List<Grid>();

            // The headers must be written here, while currentMonth is still the 1st; the switch
            // below moves it back to a Sunday that can lie in the previous month or year.
            calendar.Children.Add(new TextBlock { Text = "" + currentMonth.Year, Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"], Margin = new Thickness(25, 80, 20, 20) });
            calendar.Children.Add(new TextBlock { Text = getMonthName(currentMonth.Month), Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"], Margin = new Thickness(25, 110, 20, 20) });

            // Kept before the shift so the loops below can tell the month's own days from the
            // neighbouring months' days.
            int monthCurrent = currentDate.Month;
            bool startAtNextRow = false;

            // Columns run Sunday to Saturday. Each case moves currentMonth back to the Sunday that
            // starts row 0 and draws that row, greying days before the 1st. Example: a 1st on a
            // Wednesday moves back 3 days; columns 0 to 2 are greyed previous-month days and
            // columns 3 to 6 hold days 1 to 4.
            switch (currentDate.DayOfWeek.ToString())
            {
                // A 1st on a Sunday would fill row 0 with no earlier days, so a full greyed week
                // of the previous month takes row 0, days 1 to 7 take row 1, and startAtNextRow
                // tells the main loop to start one row lower.
                case "Sunday":
                    currentMonth = currentMonth.AddDays(-7);
                    currentDate = currentMonth;
                    startAtNextRow = true;
                    for (int i = 0; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        // A cell's x is its margin offset plus column × 68.571 (480/7), and row
                        // 0's top is 254. PhoneTextSubtleStyle marks days outside the displayed
                        // month.
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        // events is indexed by days from today, with today at 730: a cell 5 days
                        // before today reads events[725], one 5 days after reads events[735]. The
                        // shown dates must therefore stay inside the array's span around today, or
                        // the index falls outside it.
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 0; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        // Row 1's top is 254 + 400/6 ≈ 320.67, the same value held in spacer
                        // below.
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254 + 400.0 / 6, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254 + 400.0 / 6);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                case "Monday":
                    currentMonth = currentMonth.AddDays(-1);
                    currentDate = currentMonth;
                    // Only the Sunday before the 1st is greyed, so it is drawn singly in column 0
                    // and the loop continues from column 1.
                    Grid g = new Grid();
                    g.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                    addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], g, 4, 254);
                    thisMonthDays.Add(g);
                    thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                    calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                    currentDate = currentDate.AddDays(1);
                    for (int i = 1; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                // Tuesday to Saturday share one pattern: the first loop greys the N days before
                // the 1st in columns 0 to N−1, and the second puts day 1 onward in the remaining
                // columns of row 0.
                case "Tuesday":
                    currentMonth = currentMonth.AddDays(-2);
                    currentDate = currentMonth;
                    for (int i = 0; i < 2; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 2; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                case "Wednesday":
                    currentMonth = currentMonth.AddDays(-3);
                    currentDate = currentMonth;
                    for (int i = 0; i < 3; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 3; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                case "Thursday":
                    currentMonth = currentMonth.AddDays(-4);
                    currentDate = currentMonth;
                    for (int i = 0; i < 4; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 4; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(8 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 8 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                case "Friday":
                    currentMonth = currentMonth.AddDays(-5);
                    currentDate = currentMonth;
                    for (int i = 0; i < 5; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 5; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(6 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 6 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
                case "Saturday":
                    currentMonth = currentMonth.AddDays(-6);
                    currentDate = currentMonth;
                    for (int i = 0; i < 6; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(4 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 4 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    for (int i = 6; i < 7; i++)
                    {
                        Grid innerGrid = new Grid();
                        innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(6 + i * 68.5714285714285714285714285714286, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                        addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 6 + i * 68.5714285714285714285714285714286, 254);
                        thisMonthDays.Add(innerGrid);
                        thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                        calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                        currentDate = currentDate.AddDays(1);
                    }
                    break;
            }

            // spacer is 254 + 400/6, the top of grid row 1. above counts rows below that, so a
            // cell drawn with above = n sits in grid row n + 1, 400/6 pixels per row.
            double spacer = 320.66666666666666666666666666667;
            int above = 0;
            int column = 0;

            // In the Sunday case rows 0 and 1 are already filled, so the month's remaining days
            // start in grid row 2.
            above = startAtNextRow ? 1 : 0;

            // Row 0 always ends on a Saturday, so each pass of this loop starts a new row in the
            // Sunday column. above is incremented after every row, including a final partial one.
            while (currentDate.Month == monthCurrent)
            {
                // The inner loop stops early when the month ends mid-row. column is then the first free
                // column of that last row, or 7 if the row was filled exactly.
                for (column = 0; column < 7 && (currentDate.Month == monthCurrent); column++, currentDate = currentDate.AddDays(1))
                {
                    Grid innerGrid = new Grid();
                    innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(6 + column * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
                    addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 6 + column * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6));
                    thisMonthDays.Add(innerGrid);
                    thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                    calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                }
                above++;
            }
            // When the month ends mid-row, above has already moved past that row; stepping back
            // lets the next month's greyed days finish the same row.
            if (column != 7)
                above--;
            // Fill the rest of the last row with greyed days of the following month. When column is 7
            // this loop does nothing.
            for (int i = column; i < 7; i++)
            {
                Grid innerGrid = new Grid();
                innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(6 + i * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 6 + i * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6));
                thisMonthDays.Add(innerGrid);
                thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                currentDate = currentDate.AddDays(1);
            }
            // Restores above to the first unused row after the partial row was completed.
            if (column != 7)
                above++;

            // For months of 28 to 31 days, above is 4 or 5 here. At 4 only five rows exist, so a
            // sixth greyed row is added and the grid always holds 42 cells. Example: a 30-day
            // month starting on a Tuesday ends with day 30 in column 3 of above 3. Columns 4 to 6
            // get the next month's days 1 to 3, above becomes 4, and this row adds days 4 to 10.
            if (above < 5)
                for (int i = 0; i < 7; i++)
                {
                    Grid innerGrid = new Grid();
                    innerGrid.Children.Add(new TextBlock { Text = "" + currentDate.Day, Margin = new Thickness(6 + i * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
                    addEventsToGrid(events[(currentDate - DateTime.Today).Days + 730], innerGrid, 6 + i * 68.5714285714285714285714285714286, spacer + above * (400.0 / 6));
                    thisMonthDays.Add(innerGrid);
                    thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<GestureEventArgs>(thisMonthDays_Tap);
                    calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
                    currentDate = currentDate.AddDays(1);
                }

            // currentCell is the offset in days from the grid's first date, giving column
            // currentCell % 7 and row currentCell / 7. Both dates are at midnight, so Days is
            // exact. Example: cell 10 is column 3, row 1, placed at x ≈ 206.7, y ≈ 317.7. Dates
            // outside 0 to 41 are not on this grid and get no rectangle.
            int currentCell = (DateTime.Today - currentMonth).Days;
            if (currentCell < 42 && currentCell >= 0)
            {
                Rectangle rec = new Rectangle();
                // The rectangle is 2 pixels narrower and shorter than the column and row steps,
                // leaving a gap between neighbouring highlighted cells.
                rec.Width = 66.5714285714285714285714285714286;
                rec.Height = 64.6666666666666666666666666666667;
                rec.Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                rec.Margin = new Thickness((currentCell % 7) * 68.5714285714285714285714285714286 + 1, 251 + (currentCell / 7) * (400.0 / 6), 0, 0);
                rec.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                rec.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                // Inserting at index 0 puts the rectangle first in Children, so it is drawn
                // beneath the day text and event content.
                calendar.Children.Insert(0, rec);
            }
            // The same cell arithmetic is applied to selectedDate, reusing currentCell.
            currentCell = (selectedDate - currentMonth).Days;
            if (currentCell < 42 && currentCell >= 0)
            {
                Rectangle rec = new Rectangle();
                rec.Width = 66.5714285714285714285714285714286;
                rec.Height = 64.6666666666666666666666666666667;
                rec.Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"];
                rec.Margin = new Thickness((currentCell % 7) * 68.5714285714285714285714285714286 + 1, 251 + (currentCell / 7) * (400.0 / 6), 0, 0);
                rec.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                rec.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                // Reduced opacity distinguishes the selected day from today's full-strength
                // highlight. This rectangle is inserted at index 0 after today's, so when both
                // fall on the same cell it lies beneath it.
                rec.Opacity = 0.35;
                calendar.Children.Insert(0, rec);
            }

            // The incoming animation starts only after every cell and rectangle has been added, so
            // the finished month slides in as a whole; its Completed handler just stops the
            // transition.
            SlideTransition slideIn = new SlideTransition();
            slideIn.Mode = SlideTransitionMode.SlideUpFadeIn;
            ITransition inTransition = slideIn.GetTransition(calendar);
            inTransition.Completed += (c, e) =>
            {
                inTransition.Stop();
            };
            inTransition.Begin();
        }
    }
}

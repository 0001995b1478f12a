/*
 * Builds the calendar page for the month two months after the first of currentMonth, and slides it
 * up into view while the visible calendar grid slides up and fades out. The single method starts
 * the outgoing animation first. It then replaces calendarNext in main with a fresh Grid and fills
 * it with a year title, a month title and a six-row, seven-column grid of day cells, before
 * animating that grid in. Each cell is a Grid holding a day-number TextBlock; it gets items from
 * the shared events collection through addEventsToGrid, is appended to nextMonthDays and is wired
 * to nextMonthDays_Tap. currentNextMonth ends up holding the date of the top-left cell, and the
 * today and selectedDate highlights are positioned from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;

namespace Interfaces
{
    public partial class Calendar
    {
        /// <summary>
        /// Reads currentMonth, events, selectedDate and DateTime.Today, and writes calendarNext,
        /// currentNextMonth and nextMonthDays. Every cell is placed by absolute margins: column i
        /// sits at x = offset + i * (68 + 4/7), so seven columns span 480. Each row is 400/6 tall,
        /// starting from a top row at y 254. Days outside the shown month use the subtle text
        /// style, and days inside it use the normal style.
        /// </summary>
        private void slideCalendarUp()
        {
            // The outgoing page animates on its own while the rebuild below runs. The Completed
            // handler collapses calendar so it drops out of layout once hidden, then stops the
            // transition it belongs to.
            SlideTransition outT = new SlideTransition();
            outT.Mode = SlideTransitionMode.SlideUpFadeOut;
            ITransition transition = outT.GetTransition(calendar);
            transition.Completed += delegate
            {
                calendar.Visibility = System.Windows.Visibility.Collapsed;
                transition.Stop();
            };
            // Begin returns before the animation ends, so the new page is built while the old one
            // is still sliding away.
            transition.Begin();
            //Now we take the next calendar page and do our thing
            main.Children.Remove(calendarNext);
            // The previous calendarNext was removed from main just above, so repeated calls leave
            // only one next-page grid in main. The new one is appended last, so it draws over
            // earlier children.
            calendarNext = new Grid();
            main.Children.Add(calendarNext);
            // If currentMonth falls in month 3, this is day 1 of month 5. Its time is midnight, as
            // is DateTime.Today, so the day differences used to index events come out whole.
            currentNextMonth = new DateTime(currentMonth.Year, currentMonth.Month, 1).AddMonths(2);
            //So add on the new page
            DateTime counter = currentNextMonth;
            // Cells are appended in date order starting at the top-left cell. Once the switch
            // below has moved currentNextMonth back, index n of this list is the cell for
            // currentNextMonth plus n days.
            nextMonthDays = new List<Grid>();
            //Big ass title!!
            TextBlock currentMonthTxtYear = new TextBlock
            {
                Text = currentNextMonth.Year + ""
            };
            // The year and month titles sit at fixed margins above the day grid, whose first row
            // starts at y 254.
            currentMonthTxtYear.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
            currentMonthTxtYear.Margin = new Thickness(25, 80, 20, 20);
            calendarNext.Children.Add(currentMonthTxtYear);

            TextBlock currentMonthTxt = new TextBlock
            {
                Text = getMonthName(currentNextMonth.Month)
            };
            currentMonthTxt.Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"];
            currentMonthTxt.Margin = new Thickness(25, 110, 20, 20);
            calendarNext.Children.Add(currentMonthTxt);

            // The month being shown. The later loops compare against it to tell in-month days from
            // the leading and trailing days of the neighbouring months.
            int currentMonthNumber = counter.Month;

            string firstDayName;
            // Set only when the first falls on a Sunday. In that case a whole leading row of the
            // previous month is drawn, and the first week moves down to the second row.
            bool addedPrevRow = false;
            //Two main possibilities, that the first of a month is the first day of the week
            //Or it isn't. 
            if ((firstDayName = counter.DayOfWeek.ToString()) != null)
            {
                // The dictionary maps the DayOfWeek name to its column, Sunday first, matching the
                // enum's English names. The case number is how many leading days of the previous
                // month fill the top row. For example, a first on Wednesday gives 3:
                // currentNextMonth steps back three days, columns 0 to 2 get the previous month's
                // last three days, and columns 3 to 6 get days 1 to 4.
                switch (new Dictionary<string, int>(7)
                { {"Sunday",0}
                , {"Monday",1}
                , {"Tuesday",2}
                , {"Wednesday",3}
                , {"Thursday",4}
                , {"Friday",5}
                , {"Saturday",6}}[firstDayName])
                {
                    case 0:
                        // A Sunday first gets a full week of the previous month above it rather
                        // than no leading days. The grid therefore starts seven days earlier, and
                        // currentNextMonth becomes that first cell's date.
                        currentNextMonth = currentNextMonth.AddDays(-7);
                        counter = currentNextMonth;
                        addedPrevRow = true;
                        for (int i = 0; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            // x = 4 + i * 68.571..., so column 3 lands at about 209.7; y 254 is
                            // the top row.
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            // events is indexed by days from today plus 730, so index 730 is today
                            // and a cell ten days ahead reads events[740]. addEventsToGrid
                            // receives the same coordinates as the day label.
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            // The handler is attached to the list's last element, which is the g
                            // just added.
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        //Now make the semi current row
                        for (int i = 0; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            // Second row, at y = 254 + 66.67, holding days 1 to 7. The loop after
                            // the switch starts below it because addedPrevRow is set.
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254 + 400.0/6.0, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254 + 400.0 / 6.0);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 1:
                        // A Monday first leaves one leading day, the previous month's last day,
                        // which goes in column 0.
                        currentNextMonth = currentNextMonth.AddDays(-1);
                        counter = currentNextMonth;
                        //first is addded manually
                        Grid gMon = new Grid();
                        TextBlock tMon = new TextBlock
                        {
                            Text = counter.Day + ""
                        };
                        // Column 0 of the top row. The remaining six columns of this row take days
                        // 1 to 6.
                        tMon.Margin = new Thickness(4 + 0 * (68 + 4.0 / 7.0), 254, 0, 0);
                        tMon.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                        gMon.Children.Add(tMon);
                        addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], gMon, 4 + 0 * (68 + 4.0 / 7.0), 254);

                        nextMonthDays.Add(gMon);
                        nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                        calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                        counter = counter.AddDays(1);
                        // Starts at column 1 because column 0 was filled just above. counter now
                        // points at day 1.
                        for (int i = 1; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 2:
                        // From here the cases follow one pattern: step back k days, draw k subtle
                        // cells for the end of the previous month, then put the first 7 - k days
                        // of the month on the same top row in normal style.
                        currentNextMonth = currentNextMonth.AddDays(-2);
                        counter = currentNextMonth;
                        // Leading cells: the last two days of the previous month, in columns 0 and
                        // 1.
                        for (int i = 0; i < 2; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        // Continues from column k so the top row is completed. When it ends,
                        // counter points at the first day not yet drawn.
                        for (int i = 2; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 3:
                        currentNextMonth = currentNextMonth.AddDays(-3);
                        counter = currentNextMonth;
                        for (int i = 0; i < 3; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        for (int i = 3; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 4:
                        // Thursday first: columns 0 to 3 take the previous month's last four days,
                        // and days 1 to 3 fill columns 4 to 6.
                        currentNextMonth = currentNextMonth.AddDays(-4);
                        counter = currentNextMonth;
                        for (int i = 0; i < 4; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        for (int i = 4; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(8 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g,8 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 5:
                        currentNextMonth = currentNextMonth.AddDays(-5);
                        counter = currentNextMonth;
                        for (int i = 0; i < 5; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        for (int i = 5; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(6 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 6 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                    case 6:
                        // Saturday first: six leading days and only day 1 on the top row, so this
                        // case leaves the most days for the rows below.
                        currentNextMonth = currentNextMonth.AddDays(-6);
                        counter = currentNextMonth;
                        for (int i = 0; i < 6; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(4 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 4 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        for (int i = 6; i < 7; i++)
                        {
                            Grid g = new Grid();
                            TextBlock t = new TextBlock
                            {
                                Text = counter.Day + ""
                            };
                            t.Margin = new Thickness(6 + i * (68 + 4.0 / 7.0), 254, 0, 0);
                            t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                            g.Children.Add(t);
                            addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 6 + i * (68 + 4.0 / 7.0), 254);
                            nextMonthDays.Add(g);
                            nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                            calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                            counter = counter.AddDays(1);
                        }
                        break;
                }
            }


            //Now to add the rest of the days

            double yLoc = 254 + 400.0 / 6.0;
            // rowIndex counts rows below yLoc, which is the second row. With addedPrevRow it
            // starts at 1, because the Sunday case already filled the second row.
            int rowIndex = 0;
            int column = 0;
            //Add however many rows and days we need starting at the row after the one we just completed
            if (addedPrevRow) rowIndex = 1;
            // Draws the rest of the month one row at a time. The inner loop can stop partway
            // through a row when the month ends, leaving column below 7.
            while (counter.Month == currentMonthNumber)
            {
                // The condition ends a row either at column 7 or when counter leaves the month.
                // counter advances in the increment, so after the loop it is the first day not
                // drawn. If the month ends on a Saturday, column reaches 7 and counter already
                // points at day 1 of the following month.
                for (column = 0; column < 7 && counter.Month == currentMonthNumber; column++, counter = counter.AddDays(1))
                {
                    Grid g = new Grid();
                    TextBlock t = new TextBlock
                    {
                        Text = counter.Day + ""
                    };
                    t.Margin = new Thickness(6 + column * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)), 0, 0);
                    t.Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"];
                    g.Children.Add(t);
                    addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 6 + column * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)));
                    nextMonthDays.Add(g);
                    nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                    calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                }
                // Incremented after every row, even a partial one, so after the while loop
                // rowIndex is one past the last row touched.
                rowIndex++;
            }
            // When the last row was partial, rowIndex is moved back onto it so the trailing days
            // can fill the rest of that row. For example, a month ending in column 3 leaves column
            // at 4, and the loop below fills columns 4 to 6. When column is 7 the row was full,
            // and the loop below draws nothing.
            if (column != 7) rowIndex--;

            //Partial week after the month is finished
            for (int i = column; i < 7; i++)
            {
                // Trailing days belong to the following month and use the subtle style. counter
                // keeps advancing so the padding row below continues the dates.
                Grid g = new Grid();
                TextBlock t = new TextBlock
                {
                    Text = counter.Day + ""
                };
                t.Margin = new Thickness(6 + i * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)), 0, 0);
                t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                g.Children.Add(t);
                addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 6 + i * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)));
                nextMonthDays.Add(g);
                nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);
                counter = counter.AddDays(1);
            }
            // Steps from the filled partial row to the next empty row.
            if (column != 7) rowIndex++;

            // Pads the page to six rows. A month has at least 28 days, so rowIndex is 4 or 5 here
            // and at most one row is added. For example, a 28-day month starting on Sunday
            // finishes its days with rowIndex at 4 and gets this row, giving the top row plus five
            // rows, 42 cells.
            if (rowIndex < 5)
            {
                for (int i = 0; i < 7; i++)
                {
                    Grid g = new Grid();
                    TextBlock t = new TextBlock
                    {
                        Text = counter.Day + ""
                    };
                    t.Margin = new Thickness(6 + i * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)), 0, 0);
                    t.Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"];
                    g.Children.Add(t);
                    addEventsToGrid(events[(int)((counter - DateTime.Today).TotalDays) + 730], g, 6 + i * (68 + 4.0 / 7.0), yLoc + (rowIndex * (400.0 / 6.0)));
                    nextMonthDays.Add(g);
                    nextMonthDays[nextMonthDays.Count - 1].Tap += nextMonthDays_Tap;
                    calendarNext.Children.Add(nextMonthDays[nextMonthDays.Count - 1]);

                    counter = counter.AddDays(1);
                }

            }


            // currentNextMonth is now the top-left cell's date, so this is today's cell index; a
            // value from 0 to 41 means today is on this page. For example, difference 10 gives
            // column 10 % 7 = 3 and row 10 / 7 = 1.
            int difference = (int)(DateTime.Today - currentNextMonth).TotalDays;

            if (difference < 7 * 6 && difference >= 0)
            {
                // Inserting at index 0 puts the rectangle first among the children, so it draws
                // beneath the day labels. For difference 10, x = 3 * 68.571 + 1 ≈ 206.7 and y =
                // 251 + 66.67 ≈ 317.7, 3 above the label's row. Its size of 66.57 by 64.67 leaves
                // a gap between neighbouring cells.
                calendarNext.Children.Insert(0, new Rectangle
                {
                    Width = 66 + 4.0 / 7.0,
                    Height = 400.0 / 6.0 - 2,
                    Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"],
                    Margin = new Thickness(difference % 7 * (68 + 4.0 / 7.0) + 1, 251 + (difference / 7 * (400.0 / 6.0)), 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                });
            }
            // Uses the same cell arithmetic for selectedDate. Counting from the page's first cell
            // means only a date within the 42 shown days gets a rectangle.
            difference = (int)(selectedDate - currentNextMonth).TotalDays;

            if (difference < 7 * 6 && difference >= 0)
            {
                // Inserted at index 0 after the today rectangle, so it draws beneath that one, at
                // 35% opacity. When selectedDate is today, both rectangles cover the same cell.
                calendarNext.Children.Insert(0, new Rectangle
                {
                    Width = 66 + 4.0 / 7.0,
                    Height = 400.0 / 6.0 - 2,
                    Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"],
                    Margin = new Thickness(difference % 7 * (68 + 4.0 / 7.0) + 1, 251 + (difference / 7 * (400.0 / 6.0)), 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Opacity = .35
                });
            }
            // The new page slides up and fades in while the outgoing one may still be animating.
            // Its handler only stops the transition once it completes.
            SlideTransition inT = new SlideTransition();
            inT.Mode = SlideTransitionMode.SlideUpFadeIn;
            ITransition inTransition = inT.GetTransition(calendarNext);
            inTransition.Completed += delegate
            {
                inTransition.Stop();
            };
            inTransition.Begin();
        }
    }
}

/*
 * Builds a month view inside a popup: the first call creates the fixed frame of weekday headers
 * and grid lines, and every call replaces the day cells with a fresh grid for the month that
 * contains selectedDate. The cells run from the first week's leading days of the previous month to
 * trailing days of the next month, six rows of seven, each a small Grid with the day number, that
 * day's entry from events, and the shared thisMonthDays_Tap handler. Days outside the month use
 * the subtle text style and days inside it use the normal style. When the method finishes, the
 * currentMonth field holds the date of the top-left cell rather than the first of the month, and
 * the cell offsets of today and selectedDate from that date place two accent rectangles behind the
 * cells.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Interfaces
{
    public partial class Calendar
    {
        /// <summary>
        /// Needs selectedDate, events, calendar and calendarNext to be usable before the call;
        /// calendar and calendarNext are added to main on the first call, so they must not be null
        /// then.
        /// </summary>
        private void generateCalendar()
        {
            // The frame is built only once per instance; later calls reuse main and only rebuild
            // the day grid.
            if (calendarPopup == null)
            {
                calendarPopup = new Popup();
                // The 480 by 800 canvas fixes the geometry used below: columns are 480/7 ≈ 68.57
                // wide, and six rows of 400/6 ≈ 66.67 fill y = 250 to 650.
                main = new Grid() { Background = (Brush)Application.Current.Resources["PhoneChromeBrush"], Width = 480, Height = 800 };
                // Each header's left margin is 3 plus its column index times 480/7, so for example
                // Wed at column 3 sits at 3 + 205.71 = 208.71.
                main.Children.Add(new TextBlock() { Text = "Sun", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(3, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Mon", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(71.5714285714285714, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Tue", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(140.1428571428571428, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Wed", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(208.7142857142857142, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Thu", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(277.2857142857143, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Fri", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(345.8571428571428, 220, 0, 0) });
                main.Children.Add(new TextBlock() { Text = "Sat", Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"], Margin = new Thickness(414.4285714285714285, 220, 0, 0) });
    
                // Six vertical lines at x = i * 68.57 for i = 1 to 6 split the width into seven
                // columns; the outer edges need no line.
                for (int i = 1; i < 7; i++)
                    main.Children.Add(new Line() { X1 = i * (480.0 / 7), X2 = i * (480.0 / 7), Y1 = 250, Y2 = 650, Stroke = (Brush)Application.Current.Resources["PhoneForegroundBrush"], StrokeThickness = 2 });
                
                // Seven horizontal lines for i = 0 to 6 run from y = 250 to y = 650 and bound the
                // six rows of cells.
                for (int i = 0; i < 7; i++)
                    main.Children.Add(new Line() { X1 = 0, X2 = 480, Y1 = 250 + i * (400.0 / 6), Y2 = 250 + i * (400.0 / 6), Stroke = (Brush)Application.Current.Resources["PhoneForegroundBrush"], StrokeThickness = 2 });

                // Children added after the headers and lines draw on top of them, so the day grids
                // added later cover the grid lines rather than sit under them.
                calendarPopup.Child = main;
                main.Children.Add(calendar);
                main.Children.Add(calendarNext);
                // The gesture handler is attached inside the null check, so repeated calls do not
                // attach it again.
                main.ManipulationCompleted += main_ManipulationCompleted;
            }

            // On every call, including the first, the previous day grid is detached so main holds
            // only the one about to be built.
            main.Children.Remove(calendar);
            calendarNext.Visibility = Visibility.Collapsed;

            // The new grid is added last, so it is drawn above the frame.
            calendar = new Grid();
            main.Children.Add(calendar);
            
            // The day part is dropped, so the month always starts from its first day whatever day
            // of the month selectedDate holds.
            currentMonth = new DateTime(selectedDate.Year, selectedDate.Month, 1);
            DateTime day = currentMonth;

            // Cells are appended in display order, left to right and top to bottom, so a cell's
            // list index equals its offset in days from the top-left cell.
            thisMonthDays = new List<Grid>();

            calendar.Children.Add(new TextBlock() { Text = currentMonth.Year.ToString(), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"], Margin = new Thickness(25, 80, 20, 20) });
            calendar.Children.Add(new TextBlock() { Text = getMonthName(currentMonth.Month), Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"], Margin = new Thickness(25, 110, 20, 20) });

            // Kept because currentMonth and day are moved back into the previous month below, and
            // the loops further down stop when day leaves this month number.
            int currentMonthInt = day.Month;
            bool firstWeekProcessed = false;

            // Each case moves back as many days as the first of the month is after Sunday, so the
            // first row starts on a Sunday; those leading days get the subtle style and the rest
            // of the row gets the normal style.
            switch (day.DayOfWeek.ToString())
            {
                // When the first falls on a Sunday, the whole first row shows the previous week
                // and the month starts on the second row, which firstWeekProcessed reports to the
                // row counter below.
                case "Sunday":
                    currentMonth = currentMonth.AddDays(-7);
                    day = currentMonth;
                    firstWeekProcessed = true;

                    for (int i = 0; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        // The events index is the day's distance from today plus 730, so today
                        // maps to 730, yesterday to 729, and a day 730 days before today to 0.
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    // Second row: y is 254 plus one row height, 66.67, giving the first seven days
                    // of the month.
                    for (int i = 0; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254 + 400.0 / 6, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254 + 400.0 / 6);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                // Example: if the first is a Wednesday, the grid starts three days earlier on
                // Sunday, three subtle cells fill columns 0 to 2, and days 1 to 4 fill columns 3
                // to 6 of row 0; every weekday case follows this pattern with its own split.
                case "Monday":
                    currentMonth = currentMonth.AddDays(-1);
                    day = currentMonth;

                    // Monday needs only one leading cell, so it is built outside a loop at column
                    // 0.
                    thisMonthDays.Add(new Grid()
                    {
                        Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4, 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                    });
                    addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4, 254);
                    thisMonthDays.Last().Tap += thisMonthDays_Tap;
                    calendar.Children.Add(thisMonthDays.Last());
                    day = day.AddDays(1);

                    for (int i = 1; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                case "Tuesday":
                    currentMonth = currentMonth.AddDays(-2);
                    day = currentMonth;

                    for (int i = 0; i < 2; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }

                    for (int i = 2; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                case "Wednesday":
                    currentMonth = currentMonth.AddDays(-3);
                    day = currentMonth;

                    for (int i = 0; i < 3; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }

                    for (int i = 3; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                case "Thursday":
                    currentMonth = currentMonth.AddDays(-4);
                    day = currentMonth;

                    for (int i = 0; i < 4; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }

                    for (int i = 4; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    // From the Thursday case on, the in-month cells of the first
                                    // row use a left offset of 6 rather than 4, the same offset
                                    // the later rows use.
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(6 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                case "Friday":
                    currentMonth = currentMonth.AddDays(-5);
                    day = currentMonth;

                    for (int i = 0; i < 5; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }

                    for (int i = 5; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(6 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;

                case "Saturday":
                    currentMonth = currentMonth.AddDays(-6);
                    day = currentMonth;

                    for (int i = 0; i < 6; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(4 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 4 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }

                    for (int i = 6; i < 7; i++)
                    {
                        thisMonthDays.Add(new Grid()
                        {
                            Children = 
                            {
                                new TextBlock()
                                {
                                    Text = day.Day.ToString(),
                                    Margin = new Thickness(6 + i * (480.0 / 7), 254, 0, 0),
                                    Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                                }
                            }
                        });
                        addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + i * (480.0 / 7), 254);
                        thisMonthDays.Last().Tap += thisMonthDays_Tap;
                        calendar.Children.Add(thisMonthDays.Last());
                        day = day.AddDays(1);
                    }
                    break;
            }

            // Row numbers from here on count from the second grid row, so row 0 is drawn at y ≈
            // 320.67 and row r at that plus r * 66.67.
            double topOffset = 254 + 400.0 / 6;
            int row = 0;
            int column = 0;
            // After the Sunday case the second grid row is already full, so filling starts one row
            // lower.
            row += firstWeekProcessed ? 1 : 0;

            // Each pass of the outer loop fills one row; the inner loop stops either after seven
            // columns or as soon as day moves into the next month, leaving column at the first
            // unused slot.
            while (day.Month == currentMonthInt)
            {
                for (column = 0; column < 7 && day.Month == currentMonthInt; column++)
                {
                    thisMonthDays.Add(new Grid()
                    {
                        Children = 
                        {
                            new TextBlock()
                            {   
                                // All cells from here on use a left offset of 6 plus the column
                                // times 480/7.
                                Text = day.Day.ToString(),
                                Margin = new Thickness(6 + column * (480.0 / 7), topOffset + row * 400.0 / 6, 0, 0),
                                Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"]
                            }
                        }
                    });
                    addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + column * (480.0 / 7), topOffset + row * 400.0 / 6);
                    thisMonthDays.Last().Tap += thisMonthDays_Tap;
                    calendar.Children.Add(thisMonthDays.Last());
                    day = day.AddDays(1);
                }
                // The row advances even when the month ended partway through it, which is undone
                // below.
                row++;
            }

            // column below 7 means the last row is only partly filled, so row moves back to it for
            // the trailing cells; column equal to 7 means the month ended exactly at a Saturday
            // and no undo is needed.
            if (column != 7)
                row--;

            // Fills the rest of the last row with the first days of the next month; this loop does
            // nothing when column is 7.
            for (int i = column; i < 7; i++)
            {
                thisMonthDays.Add(new Grid()
                {
                    Children = 
                        {
                            new TextBlock()
                            {
                                Text = day.Day.ToString(),
                                Margin = new Thickness(6 + i * (480.0 / 7), topOffset + row * 400.0 / 6, 0, 0),
                                Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                            }
                        }
                });
                addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + i * (480.0 / 7), topOffset + row * 400.0 / 6);
                thisMonthDays.Last().Tap += thisMonthDays_Tap;
                calendar.Children.Add(thisMonthDays.Last());
                day = day.AddDays(1);
            }

            // Moves past the row just completed so that row names the next empty row.
            if (column != 7)
                row++;

            // row 5 here would be grid row 6, past the frame, so a padding row is added only when
            // grid row 5 is still empty. Example: a 28-day month that starts on a Monday ends on
            // grid row 4, which makes row 4 here, and the next month's days 7 to 13 fill the last
            // row, giving 42 cells in all.
            if (row < 5)
                for (int i = 0; i < 7; i++)
                {
                    thisMonthDays.Add(new Grid()
                    {
                        Children = 
                        {
                            new TextBlock()
                            {   
                                Text = day.Day.ToString(),
                                Margin = new Thickness(6 + i * (480.0 / 7), topOffset + row * 400.0 / 6, 0, 0),
                                Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"]
                            }
                        }
                    });
                    addEventsToGrid(events[(day - DateTime.Today).Days + 730], thisMonthDays.Last(), 6 + i * (480.0 / 7), topOffset + row * 400.0 / 6);
                    thisMonthDays.Last().Tap += thisMonthDays_Tap;
                    calendar.Children.Add(thisMonthDays.Last());
                    day = day.AddDays(1);
                }

            // currentMonth now holds the top-left cell's date, so this difference is today's cell
            // offset; any value from 0 to 41 lies inside the six-by-seven grid.
            int dateIndex = (DateTime.Today - currentMonth).Days;

            // Inserting at index 0 places the highlight first in the children, so it is drawn
            // beneath the day cells. Column is dateIndex % 7 and row is dateIndex / 7 with integer
            // division; for example dateIndex 10 gives column 3 and row 1, so x ≈ 206.71 and y ≈
            // 317.67. The width and height are one cell less 2 so the highlight stays inside the
            // grid lines.
            if (dateIndex < 42 && dateIndex >= 0)
                calendar.Children.Insert(0, new Rectangle()
                {
                    Width = 480.0 / 7 - 2,
                    Height = 400.0 / 6 - 2,
                    Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"],
                    Margin = new Thickness((dateIndex % 7) * (480.0 / 7) + 1, 251 + dateIndex / 7 * 400.0 / 6, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left
                });

            // The same offset math is reused for selectedDate.
            dateIndex = (selectedDate - currentMonth).Days;

            // This rectangle is inserted at index 0 after today's, so it is drawn beneath today's
            // highlight; at 0.35 opacity it marks the selected day more faintly than today's full
            // accent fill.
            if (dateIndex < 42 && dateIndex >= 0)
                calendar.Children.Insert(0, new Rectangle()
                {
                    Width = 480.0 / 7 - 2,
                    Height = 400.0 / 6 - 2,
                    Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"],
                    Margin = new Thickness((dateIndex % 7) * (480.0 / 7) + 1, 251 + dateIndex / 7 * 400.0 / 6, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Opacity = 0.35
                });
        }
    }
}

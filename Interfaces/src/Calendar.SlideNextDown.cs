/*
 * Rebuilds the month calendar for the month in currentNextMonth, sliding calendarNext down and out
 * while a freshly built calendar grid slides down and fades in. The method lays out a 42-cell grid
 * of seven columns. The first row starts with trailing days of the previous month, then the
 * month's own days follow row by row, then leading days of the next month, with outside-month days
 * in the subtle text style. Each cell is a Grid added to both thisMonthDays and calendar, wired to
 * thisMonthDays_Tap and filled by addEventsToGrid with the events entry for its date. Afterwards
 * currentMonth holds the date of the top-left cell, which the today and selected-date highlights
 * use to find their cells.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Interfaces
{
	public partial class Calendar
	{
		/// <summary>
		/// Reads calendarNext, main, calendar, events, selectedDate and currentNextMonth without
		/// checks. Cells are placed by absolute margins: columns are 480/7 ≈ 68.57 wide and rows
		/// 400/6 ≈ 66.67 tall, and the first row's text sits at top 254.
		/// </summary>
		private void slideCalendarNextDown()
		{
			SlideTransition t = new SlideTransition();
			t.Mode = SlideTransitionMode.SlideDownFadeOut;
			ITransition transition = t.GetTransition(calendarNext);
			// calendarNext is collapsed only when the slide-out finishes, so it stays visible
			// while it animates; Stop then ends the transition.
			transition.Completed += delegate(object c, EventArgs e)
			{
				calendarNext.Visibility = Visibility.Collapsed;
				transition.Stop();
			};
			transition.Begin();
			// The old calendar grid leaves main before a new empty one is added, so the cells
			// built below never mix with the previous month's.
			main.Children.Remove(calendar);
			calendar = new Grid();
			main.Children.Add(calendar);
			// Only the year and month of currentNextMonth are used, and the day is reset to 1.
			currentMonth = new DateTime(currentNextMonth.Year, currentNextMonth.Month, 1);
			DateTime currentDay = currentMonth;
			thisMonthDays = new List<Grid>();
			// Year title in the smaller style at top 80, with the month name below it at top 110.
			calendar.Children.Add(new TextBlock() { Text = currentMonth.Year.ToString(), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"], Margin = new Thickness(25, 80, 20, 20) });
			calendar.Children.Add(new TextBlock() { Text = getMonthName(currentMonth.Month), Style = (Style)Application.Current.Resources["PhoneTextExtraLargeStyle"], Margin = new Thickness(25, 110, 20, 20) });
			// currentMonth is moved back to the grid's first cell in the switch below, so the
			// month number is kept here for the loops that test whether a day still belongs to
			// this month.
			int currentMonthInt = currentDay.Month;
			bool overflow = false;
			// Each case moves currentMonth back by the number of previous-month days shown before
			// the 1st (Monday 1, Tuesday 2 … Saturday 6) and draws the first row.
			// DayOfWeek.ToString gives the enum name, so matching does not depend on the UI
			// culture.
			switch (currentDay.DayOfWeek.ToString())
			{
				// A 1st on Sunday would leave no previous-month days, so the whole first row shows
				// the week before and the first seven days go to the second row. Example: the 1st
				// on a Sunday moves currentMonth back 7 days to the previous Sunday. overflow
				// records that the second row is already used.
				case "Sunday":
					currentMonth = currentMonth.AddDays(-7);
					currentDay = currentMonth;
					overflow = true;
					for (int i = 0; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						// The events index is the day's offset from today plus 730, so today is
						// entry 730 and yesterday 729. Every cell below uses the same key.
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						// Cells enter thisMonthDays in drawing order, so list position n is the
						// cell n days after the grid origin held in currentMonth.
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 0; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						// 320.67 is the first row's top of 254 plus one row height of 400/6.
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 320.6666666666667, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 320.6666666666667);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Monday":
					// Monday: one previous-month day in column 0, then the 1st through the 6th in
					// columns 1 to 6.
					currentMonth = currentMonth.AddDays(-1);
					currentDay = currentMonth;
					Grid tempGrid1 = new Grid();
					tempGrid1.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness(4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
					addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid1, 4, 254);
					thisMonthDays.Add(tempGrid1);
					thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
					calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
					currentDay = currentDay.AddDays(1);
					for (int i = 1; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Tuesday":
					currentMonth = currentMonth.AddDays(-2);
					currentDay = currentMonth;
					// In each remaining case the first loop draws previous-month days in subtle
					// style, and the second continues the same row from the 1st in normal style.
					for (int i = 0; i < 2; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 2; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Wednesday":
					currentMonth = currentMonth.AddDays(-3);
					currentDay = currentMonth;
					for (int i = 0; i < 3; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 3; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Thursday":
					currentMonth = currentMonth.AddDays(-4);
					currentDay = currentMonth;
					for (int i = 0; i < 4; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 4; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 8, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 8, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Friday":
					currentMonth = currentMonth.AddDays(-5);
					currentDay = currentMonth;
					for (int i = 0; i < 5; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 5; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 6, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 6, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
				case "Saturday":
					currentMonth = currentMonth.AddDays(-6);
					currentDay = currentMonth;
					for (int i = 0; i < 6; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 4, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 4, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					for (int i = 6; i < 7; i++)
					{
						Grid tempGrid = new Grid();
						tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((i * ((double)480 / 7)) + 6, 254, 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
						addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (i * ((double)480 / 7)) + 6, 254);
						thisMonthDays.Add(tempGrid);
						thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
						calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
						currentDay = currentDay.AddDays(1);
					}
					break;
			}
			// currentTop is the second row's top, and j counts rows below it. When overflow is
			// set, the Sunday case has already filled that row, so j starts at 1.
			double currentTop = 320.6666666666667;
			int j = 0, column = 0;
			if (overflow)
			{
				j++;
			}
			// Each pass fills one row left to right until column 7 or the end of the month. j
			// advances after every row, including a partial last row.
			while (currentDay.Month == currentMonthInt)
			{
				column = 0;
				for (; column < 7 && currentDay.Month == currentMonthInt; column++)
				{
					Grid tempGrid = new Grid();
					// Rows from the second onward place text 6 in from the column's left edge.
					tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((column * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextNormalStyle"] });
					addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (column * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6));
					thisMonthDays.Add(tempGrid);
					thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
					calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
					currentDay = currentDay.AddDays(1);
				}
				j++;
			}
			// Example: if the last day lands in column 3, column ends at 4. j steps back so the
			// loop below fills columns 4 to 6 of that same row with next-month days, then j
			// advances again. If the last day is in column 6, column is 7 and the loop draws
			// nothing.
			if (column != 7)
			{
				j--;
			}
			for (int remainder = column; remainder < 7; remainder++)
			{
				Grid tempGrid = new Grid();
				// These are days of the following month, so they use the subtle style.
				tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((remainder * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
				addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (remainder * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6));
				thisMonthDays.Add(tempGrid);
				thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
				calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
				currentDay = currentDay.AddDays(1);
			}
			if (column != 7)
			{
				j++;
			}
			// The first row plus j rows have been drawn; with j under 5, one more full row of
			// next-month days is added. Example: a 28-day February starting on Sunday ends with j
			// at 4, so a sixth row follows.
			if (j < 5)
			{
				for (int remainder = 0; remainder < 7; remainder++)
				{
					Grid tempGrid = new Grid();
					tempGrid.Children.Add(new TextBlock() { Text = currentDay.Day.ToString(), Margin = new Thickness((remainder * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6), 0, 0), Style = (Style)Application.Current.Resources["PhoneTextSubtleStyle"] });
					addEventsToGrid(events[(currentDay - DateTime.Today).Days + 730], tempGrid, (remainder * ((double)480 / 7)) + 6, currentTop + (j * (double)400 / 6));
					thisMonthDays.Add(tempGrid);
					thisMonthDays[thisMonthDays.Count - 1].Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(thisMonthDays_Tap);
					calendar.Children.Add(thisMonthDays[thisMonthDays.Count - 1]);
					currentDay = currentDay.AddDays(1);
				}
			}
			// dateIndex counts days from the top-left cell, giving column dateIndex % 7 and row
			// dateIndex / 7. Example: a month starting on Wednesday has its origin 3 days before
			// the 1st, so today being the 10th gives 12. That is row 1, column 5, with left 5 ×
			// 68.57 + 1 ≈ 343.9 and top 251 + 66.67 ≈ 317.7.
			int dateIndex = (DateTime.Today - currentMonth).Days;
			// The range is 0 to 41, the 42 cells of the grid. The highlight for today sits at full
			// accent opacity.
			if (dateIndex < 42 && dateIndex >= 0)
			{
				Rectangle r = new Rectangle();
				// The rectangle is 2 smaller than a cell each way and starts 1 right of the column
				// edge and 3 above the text top of 254, so adjacent highlights keep a 2-unit gap.
				r.Width = ((double)480 / 7) - 2;
				r.Height = ((double)400 / 6) - 2;
				r.Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"];
				r.Margin = new Thickness(((dateIndex % 7) * ((double)480 / 7)) + 1, 251 + ((dateIndex / 7) * (double)400 / 6), 0, 0);
				r.VerticalAlignment = VerticalAlignment.Top;
				r.HorizontalAlignment = HorizontalAlignment.Left;
				// Inserting at index 0 makes the rectangle the first child of calendar, so it
				// renders behind the day cells drawn over it.
				calendar.Children.Insert(0, r);
			}
			// The selected date gets the same cell placement at 0.35 opacity. It is inserted at
			// index 0 after today's rectangle, so when both dates share a cell it renders beneath
			// today's.
			dateIndex = (selectedDate - currentMonth).Days;
			if (dateIndex < 42 && dateIndex >= 0)
			{
				Rectangle r = new Rectangle();
				r.Width = ((double)480 / 7) - 2;
				r.Height = ((double)400 / 6) - 2;
				r.Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"];
				r.Margin = new Thickness(((dateIndex % 7) * ((double)480 / 7)) + 1, 251 + ((dateIndex / 7) * (double)400 / 6), 0, 0);
				r.VerticalAlignment = VerticalAlignment.Top;
				r.HorizontalAlignment = HorizontalAlignment.Left;
				r.Opacity = 0.35;
				calendar.Children.Insert(0, r);
			}
			// The new calendar slides down and fades in only after it is fully built; the handler
			// just stops the transition once it completes.
			SlideTransition t1 = new SlideTransition();
			t1.Mode = SlideTransitionMode.SlideDownFadeIn;
			ITransition inTransition = t1.GetTransition(calendar);
			inTransition.Completed += delegate(object c, System.EventArgs e)
			{
				inTransition.Stop();
			};
			inTransition.Begin();
		}
	}
}

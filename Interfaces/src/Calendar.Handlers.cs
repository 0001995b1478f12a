/*
 * Handles input for the calendar popup. Tapping a day cell turns the cell's position in its list
 * into a date offset from that month's start, stores it in selectedDate, raises DateSelected and
 * closes the popup. A vertical swipe picks one of four slide animations. Close plays a swivel-out
 * animation and hides the popup only when the animation ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;

namespace Interfaces
{
	public partial class Calendar
	{
		private void nextMonthDays_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			// The cell's index in nextMonthDays is the day offset, so the first cell gives
			// currentNextMonth itself and the fifth gives four days later.
			selectedDate = currentNextMonth.AddDays(nextMonthDays.IndexOf(sender as Grid));

			if (DateSelected != null)
				DateSelected(selectedDate, new EventArgs());

			Close();
		}

		private void main_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			// A swipe with no vertical speed does nothing. A negative Y (upward) slides up and a
			// positive one slides down, each picking the calendar or the next-month variant by
			// whether calendar is visible.
			if (e.FinalVelocities.LinearVelocity.Y == 0)
				return;

			if (e.FinalVelocities.LinearVelocity.Y < 0)
			{
				if (calendar.Visibility == Visibility.Visible)
					slideCalendarUp();
				else
					slideCalendarNextUp();
			}
			else
			{
				if (calendar.Visibility == Visibility.Visible)
					slideCalendarDown();
				else
					slideCalendarNextDown();
			}
		}

		private void thisMonthDays_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			selectedDate = currentMonth.AddDays(thisMonthDays.IndexOf(sender as Grid));
			
			if (DateSelected != null)
				DateSelected(selectedDate, new EventArgs());

			Close();
		}

		public void Close()
		{
			// Does nothing when the popup was never made or is already shut.
			if (calendarPopup != null && calendarPopup.IsOpen)
			{
				SwivelTransition swivelTransition = new SwivelTransition()
				{
					Mode = SwivelTransitionMode.ForwardOut
				};
				ITransition transition = swivelTransition.GetTransition(main);

				// The popup is hidden here rather than after Begin, so it stays on screen until
				// the swivel has played.
				transition.Completed += delegate(object s, EventArgs ea)
				{
					calendarPopup.IsOpen = false;
					transition.Stop();
				};

				transition.Begin();
				// The tray and Closing are set and raised straight away, before the
				// animation has finished.
				SystemTray.IsVisible = true;

				if (Closing != null)
					Closing(null, new EventArgs());
			}
		}

		private string getMonthName(int month)
		{
			switch (month)
			{
				case 1:
					return "January";
				case 2:
					return "February";
				case 3:
					return "March";
				case 4:
					return "April";
				case 5:
					return "May";
				case 6:
					return "June";
				case 7:
					return "July";
				case 8:
					return "August";
				case 9:
					return "September";
				case 10:
					return "October";
				case 11:
					return "November";
				case 12:
					return "December";
				default:
					return "";
			}
		}

		private void addEventsToGrid(List<string> strings, Grid grid, double left, double top)
		{
			if (strings != null)
			{
				// Shows no more than three entries, each 10 units lower than the last, so with top
				// 0 the third starts at 50 (0 + 30 + 2 × 10). A null list adds nothing.
				for (int i = 0; i < strings.Count && i < 3; i++)
				{
					grid.Children.Add(new TextBlock()
					{
						Text = strings[i],
						Margin = new Thickness(left + 2, top + 30 + (i * 10), 0, 0),
						Style = Application.Current.Resources["PhoneTextSubtleStyle"] as Style,
						FontSize = 5,
						Width = 55,
						HorizontalAlignment = HorizontalAlignment.Left
					});
				}
			}
		}
	}
}

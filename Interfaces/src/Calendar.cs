/*
 * Keeps a selected date and a table of event titles indexed by their day offset from today, and
 * shows the calendar in a popup with a swivel-in transition. Setting SelectedDate notifies
 * DateSelected listeners. Show calls generateCalendar, then opens the popup, hides the system tray
 * and raises Opening.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Controls;
using System.Windows.Documents;

namespace Interfaces
{
	/* CALENDAR WIDGET */
	public partial class Calendar
	{
		//Properties
		public event EventHandler DateSelected;
		public event EventHandler Opening;
		public event EventHandler Closing;
		Popup calendarPopup;
		List<Grid> thisMonthDays = new List<Grid>();
		List<Grid> nextMonthDays = new List<Grid>();
		Grid calendar = new Grid() { Visibility = Visibility.Collapsed };
		Grid calendarNext = new Grid() { Visibility = Visibility.Collapsed };
		Grid main;
		DateTime currentMonth;
		DateTime currentNextMonth;
		/// <summary>
		/// Slot 730 is today, with one slot per day, so yesterday is 729 and the last day kept is
		/// 729 days ahead (index 1459).
		/// </summary>
		List<string>[] events = new List<string>[4 * 365];
		DateTime selectedDate;
		public bool IsOpen { get { return (calendarPopup != null && calendarPopup.IsOpen); } }
		public DateTime SelectedDate
		{
			get { return selectedDate; }
			set
			{
				selectedDate = value;
				// The new date is passed as the sender, not this object; the constructors write
				// the field directly, so construction raises no event.
				if (DateSelected != null)
					DateSelected(selectedDate, new EventArgs());
			}
		}
		public Calendar(DateTime selectedDate) { this.selectedDate = selectedDate; }
		public Calendar() { selectedDate = DateTime.Today; }

		//Add Events
		public void AddEvent(string title, DateTime day)
		{
			// The slot list is created on the first title for a day and appended to after that. A
			// day outside the four years of slots is not kept.
			if ((day.Date - DateTime.Today).Days + 730 < 0 || (day.Date - DateTime.Today).Days + 730 >= events.Length)
				return;
			if (events[(day.Date - DateTime.Today).Days + 730] == null)
				events[(day.Date - DateTime.Today).Days + 730] = new List<string>(new String[] { title });
			else
				events[(day.Date - DateTime.Today).Days + 730].Add(title);
		}

		//Show Calendar Widget
		public void Show()
		{
			generateCalendar();

			// A second Show while the popup is open still calls generateCalendar but raises no
			// second Opening.
			if (!calendarPopup.IsOpen)
			{
				calendarPopup.IsOpen = true;
				SystemTray.IsVisible = false;
				SwivelTransition dt = new SwivelTransition() { Mode = SwivelTransitionMode.FullScreenIn };
				ITransition it = dt.GetTransition(main);
				// The handler stops the transition once it has played through.
				it.Completed += delegate
				{
					it.Stop();
				};
				it.Begin();
				if (Opening != null)
					Opening(null, new EventArgs());
			}
		}
	}
}

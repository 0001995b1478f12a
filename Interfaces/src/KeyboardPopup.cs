/*
 * Builds a semi-opaque popup with a row of four buttons that changes the keyboard for a shared
 * list of text boxes. Three buttons set one InputScope on every box, and the fourth toggles line
 * breaks on the boxes that did not accept returns when the popup was built. Hiding is deferred
 * through a 100 ms DispatcherTimer: Close only starts it, Show stops it, and the tick either
 * refocuses the current box or hides the popup. Events are raised with a null sender, except
 * SelectionChanged, whose sender is the chosen InputScope.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Interfaces
{
	public class KeyboardPopup
	{
		private EventHandler selectionChanged;
		public event EventHandler SelectionChanged
		{
			add
			{
				selectionChanged += value;
			}
			remove
			{
				selectionChanged -= value;
			}
		}

		private EventHandler opening;
		public event EventHandler Opening
		{
			add
			{
				opening += value;
			}
			remove
			{
				opening -= value;
			}
		}

		private EventHandler closing;
		public event EventHandler Closing
		{
			add
			{
				closing += value;
			}
			remove
			{
				closing -= value;
			}
		}

		private EventHandler lineBreakChanged;
		public event EventHandler LineBreakChanged
		{
			add
			{
				lineBreakChanged += value;
			}
			remove
			{
				lineBreakChanged -= value;
			}
		}

		private EventHandler resetFocus;
		public event EventHandler ResetFocus
		{
			add
			{
				resetFocus += value;
			}
			remove
			{
				resetFocus -= value;
			}
		}

		private Popup popup;
		private StackPanel sp;
		private InputScope inputScopeNormal, inputScopePlain, inputScopeNum;
		private DispatcherTimer timer;
		private bool setFocus;
		private List<TextBox> textBoxes;
		/// <summary>
		/// Holds one flag per box, by index, recording whether that box had AcceptsReturn off at
		/// construction. Only boxes flagged true are ever toggled by the line button.
		/// </summary>
		private List<bool> changeLineBreaks;
		private Button lineKeyboard;
		/// <summary>
		/// Index into textBoxes of the box that Show reads and the tick refocuses.
		/// </summary>
		private int currentTextBox;

		public int CurrentTextBox
		{
			get
			{
				return currentTextBox;
			}
			set
			{
				// An out-of-range index falls back to 0, so with three boxes, setting 5 or -1
				// selects the first box.
				if (value < 0 || value >= textBoxes.Count)
					currentTextBox = 0;
				else
					currentTextBox = value;
			}
		}

		public bool IsLinesButtonEnabled
		{
			set
			{
				lineKeyboard.IsEnabled = value;
			}
			get
			{
				return lineKeyboard.IsEnabled;
			}
		}

		public bool IsOpen
		{
			get
			{
				return popup != null ? popup.IsOpen : false;
			}
		}

		public KeyboardPopup(List<TextBox> textBoxes)
		{
			popup = new Popup();
			sp = new StackPanel()
			{
				Width = 480,
				Background = Application.Current.Resources["PhoneBackgroundBrush"] as Brush,
				Opacity = 0.9
			};
			timer = new DispatcherTimer();
			this.textBoxes = new List<TextBox>();
			changeLineBreaks = new List<bool>();

			// The caller's list is copied, so later adds or removes on it do not reach the popup.
			// Show and the tick index this copy, so it needs at least one box.
			this.textBoxes.AddRange(textBoxes);

			for (int i = 0; i < textBoxes.Count; i++)
			{
				changeLineBreaks.Add(!textBoxes[i].AcceptsReturn);
			}

			sp.Children.Add(new TextBlock()
			{
				Text = "Change your keyboard...",
				FontSize = 18,
				Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
				Margin = new Thickness(24, 12, 12, 12)
			});

			StackPanel keyboards = new StackPanel() { Orientation = Orientation.Horizontal };
			{
				Button keyboard = new Button()
				{
					Content = "TXT",
					Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
					Width = 114,
					Margin = new Thickness(12, 0, 0, 9)
				};

				keyboard.Tap += textKeyboard_Tap;

				keyboards.Children.Add(keyboard);
				{
					keyboard = new Button()
					{
						Content = "abc",
						Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
						Width = 114,
						Margin = new Thickness(0, 0, 0, 9)
					};

					keyboard.Tap += plainKeyboard_Tap;

					keyboards.Children.Add(keyboard);

					{
						keyboard = new Button()
						{
							Content = "123",
							Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
							Width = 114,
							Margin = new Thickness(0, 0, 0, 9)
						};

						keyboard.Tap += numKeyboard_Tap;

						keyboards.Children.Add(keyboard);

						{
							// Kept in a field because IsLinesButtonEnabled and Show read or change
							// it after construction.
							lineKeyboard = new Button()
							{
								Content = "≔",
								Foreground = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
								Width = 114,
								FontSize = 55,
								Padding = new Thickness(0, -18, 0, 0),
								Margin = new Thickness(0, 0, 0, 9),
								Height = 78
							};

							lineKeyboard.Tap += lineKeyboard_Tap;

							keyboards.Children.Add(lineKeyboard);

							sp.Children.Add(keyboards);
							popup.Child = sp;
							inputScopeNormal = new InputScope();
							inputScopeNormal.Names.Add(new InputScopeName() { NameValue = InputScopeNameValue.Text });

							inputScopePlain = new InputScope();
							inputScopePlain.Names.Add(new InputScopeName() { NameValue = InputScopeNameValue.Default });

							inputScopeNum = new InputScope();
							inputScopeNum.Names.Add(new InputScopeName() { NameValue = InputScopeNameValue.CurrencyAmountAndSymbol });
							// The 100 ms between Close and the tick is the window in which a
							// button tap can set setFocus and so turn the coming hide into a
							// refocus.
							timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
							timer.Tick += timer_Tick;
						}
					}
				}
			}
		}

		public void Show()
		{
			if (opening != null)
				opening(null, new EventArgs());

			popup.IsOpen = true;
			// Stopping the timer cancels a hide still pending from an earlier Close.
			timer.Stop();
			SystemTray.IsVisible = false;

			// The line button is shaded when the current box accepts returns, so its look matches
			// that box's state at the moment of opening.
			if (textBoxes[currentTextBox].AcceptsReturn)
				lineKeyboard.Background = Application.Current.Resources["PhoneSemitransparentBrush"] as Brush;
			else
				lineKeyboard.Background = Application.Current.Resources["PhoneBackgroundBrush"] as Brush;
		}

		/// <summary>
		/// Does not hide anything itself; the hide happens on the next tick unless a button was
		/// tapped first.
		/// </summary>
		public void Close()
		{
			timer.Start();
		}

		private void lineKeyboard_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (lineBreakChanged != null)
				lineBreakChanged(null, new EventArgs());

			// Boxes that accepted returns at construction are skipped. For example, two other
			// boxes with AcceptsReturn off both turn it on at the first tap and off at the second.
			for (int i = 0; i < textBoxes.Count; i++)
			{
				if (changeLineBreaks[i])
					textBoxes[i].AcceptsReturn = !textBoxes[i].AcceptsReturn;
			}

			// Tells the next tick to give focus back to the current box instead of hiding the
			// popup; each of the other three buttons sets the same flag.
			setFocus = true;
		}

		private void numKeyboard_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (selectionChanged != null)
				selectionChanged(inputScopeNum, new EventArgs());

			for (int i = 0; i < textBoxes.Count; i++)
			{
				textBoxes[i].InputScope = inputScopeNum;
			}

			setFocus = true;
		}

		private void plainKeyboard_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (selectionChanged != null)
				selectionChanged(inputScopePlain, new EventArgs());

			for (int i = 0; i < textBoxes.Count; i++)
			{
				textBoxes[i].InputScope = inputScopePlain;
			}

			setFocus = true;
		}

		private void textKeyboard_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (selectionChanged != null)
				selectionChanged(inputScopeNormal, new EventArgs());

			for (int i = 0; i < textBoxes.Count; i++)
			{
				textBoxes[i].InputScope = inputScopeNormal;
			}

			setFocus = true;
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// ResetFocus is raised before Focus is called, and the flag is cleared so that a later
			// tick can hide the popup.
			if (setFocus)
			{
				if (resetFocus != null)
					resetFocus(null, new EventArgs());

				textBoxes[currentTextBox].Focus();
				setFocus = false;
			}
			else
			{
				// Undoes what Show set, reopening the tray and raising Closing along with the
				// hide.
				popup.IsOpen = false;
				SystemTray.IsVisible = true;
				if (closing != null)
					closing(null, new EventArgs());
			}

			// The timer fires once per start in either branch, so after a refocus the popup stays
			// open until Close is called again.
			timer.Stop();
		}
	}
}

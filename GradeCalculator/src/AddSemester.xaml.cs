/*
 * Collects a new semester's name, GPA and credits for the year index passed in the "year" query
 * parameter, and adds it to the shared App.Data store. The year is read when the page is navigated
 * to. The save handler checks the text boxes in order and stops at the first bad field. Only when
 * all pass does it store the semester and go back to the previous page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Grade_Calculator
{
    public partial class AddSemester : PhoneApplicationPage
    {
        /// <summary>
        /// Year index taken from the query string; it stays 0 when no "year" parameter arrives.
        /// </summary>
        private int year;

        public AddSemester()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            String value = "";
            if (this.NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // Int32.Parse throws on text that is not an integer, so the caller must pass a
                // numeric index.
                year = Int32.Parse(value);
            }
        }

        private void appBarSave_Click(object sender, EventArgs e)
        {
            if (tbSemester.Text.Equals(""))
            {
                MessageBox.Show("You must enter a name for the semester.", "No Name", MessageBoxButton.OK);
                return;
            }

            double GPA;
            if (tbGPA.Text.Equals(""))
            {
                // A blank box becomes -1, the value MainPage's totals treat as "not set"; blank
                // credits below get the same value.
                GPA = -1;
            }
            else if (!Double.TryParse(tbGPA.Text, out GPA))
            {
                MessageBox.Show("Your GPA value must be a valid number. If you don't want to set your GPA, simply leave the box blank.", "GPA Error", MessageBoxButton.OK);
                return;
            }

            float Credits;
            if (tbCredits.Text.Equals(""))
            {
                Credits = -1;
            }
            else if (!float.TryParse(tbCredits.Text, out Credits))
            {
                MessageBox.Show("Your credits value must be a valid number. If you don't want to set your credits, simply leave the box blank!", "Credits Error", MessageBoxButton.OK);
                return;
            }

            // The slide-down exit is set before going back so that it is the animation played when
            // leaving this page.
            TransitionService.SetNavigationOutTransition(this, App.navOutSlide);
            App.Data.AddSemester(this.year, tbSemester.Text, GPA, Credits);
            NavigationService.GoBack();
        }

        private void appBarCancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void tbSemester_GotFocus(object sender, RoutedEventArgs e)
        {
            tbSemester.SelectionStart = 0;
            // Selects the whole name on focus, so typing replaces it instead of appending.
            tbSemester.SelectionLength = tbSemester.Text.Length;
        }

        private void tbSemester_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Moving focus to the page takes it off the text box, so Enter ends editing the
                // name.
                this.Focus();
            }
        }

        private void tbSemester_Loaded(object sender, RoutedEventArgs e)
        {
            tbSemester.Focus();
        }
    }
}

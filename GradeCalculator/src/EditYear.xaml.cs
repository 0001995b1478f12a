/*
 * Edits an existing year's name, GPA and credits. The year index arrives as the whole "year" query
 * value, and OnNavigatedTo fills only the name box from App.Data. Saving uses the same checks as
 * adding a year: an empty name is refused, a blank number becomes -1, and an unparsable number
 * shows a message and aborts before App.Data.EditYear is called.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Grade_Calculator
{
    public partial class EditYear : PhoneApplicationPage
    {
        private int year;
        public EditYear()
        {
            InitializeComponent();
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value;
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // Unlike the combined year/semester strings on other pages, this value is just the
                // index, for example "year=2" gives 2.
                year = int.Parse(value);
                tbYear.Text = App.Data.Years[year].Name.ToString();
            }
        }
        private void appBarSave_Click(object sender, EventArgs e)
        {
            if (tbYear.Text.Equals(""))
            { MessageBox.Show("You must enter a name for your year! Enter something like Freshman or 2012 for example.", "No Name", MessageBoxButton.OK); return; }
            double gpa;
            float credits;
            // A blank box sends -1 to EditYear; it is not skipped.
            if (tbGPA.Text.Equals(""))
            { gpa = -1; }
            else if (!Double.TryParse(tbGPA.Text, out gpa))
            { MessageBox.Show("Your GPA value must be a valid number. If you don't want to set your GPA, simply leave the box blank.", "GPA Error", MessageBoxButton.OK); return; }
            if (tbCredits.Text.Equals(""))
            { credits = -1; }
            else if (!float.TryParse(tbCredits.Text, out credits))
            { MessageBox.Show("Your credits value must be a valid number. If you don't want to set your credits, simply leave the box blank!", "Credits Error", MessageBoxButton.OK); return; }
            // The index stored in OnNavigatedTo tells EditYear which year to change.
            App.Data.EditYear(year, tbYear.Text, gpa, credits);
            TransitionService.SetNavigationOutTransition(this, App.navOutSlide);
            NavigationService.GoBack();
        }
        private void appBarCancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Selecting all the text on focus makes typing replace the whole name.
        /// </summary>
        private void tbYear_GotFocus(object sender, RoutedEventArgs e)
        {
            tbYear.SelectionStart = 0;
            tbYear.SelectionLength = tbYear.Text.Length;
        }

        private void tbYear_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Focus();//This will remove the focus from the text box, thus causing a LostFocus event
        }

        /// <summary>
        /// The GPA box is selected the same way, so a new value overwrites the old one.
        /// </summary>
        private void tbGPA_GotFocus(object sender, RoutedEventArgs e)
        {
            tbGPA.SelectionStart = 0;
            tbGPA.SelectionLength = tbGPA.Text.Length;
        }

        /// <summary>
        /// The credits box also selects all its text on focus.
        /// </summary>
        private void tbCredits_GotFocus(object sender, RoutedEventArgs e)
        {
            tbCredits.SelectionStart = 0;
            tbCredits.SelectionLength = tbCredits.Text.Length;
        }
    }
}

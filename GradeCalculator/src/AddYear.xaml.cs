/*
 * Collects a year name and optional GPA and credit values from three text boxes, checks them, and
 * passes them to App.Data.AddYear before returning to the previous page. A blank GPA or credits
 * box becomes -1 rather than an error. Any failed check shows a message and returns early, so
 * nothing is added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Grade_Calculator
{
    public partial class AddYear : PhoneApplicationPage
    {
        public AddYear()
        {
            InitializeComponent();
        }

        private void appBarSave_Click(object sender, EventArgs e)
        {
            // The name is checked first, so an empty name stops the save before either number is
            // parsed.
            if (tbYear.Text.Equals(""))
            { MessageBox.Show("You must enter a name for your year! Enter something like Freshman or 2012 for example.", "No Name", MessageBoxButton.OK); return; }
            double gpa;
            float credits;
            // Examples: "" gives -1, "3.5" gives 3.5, and "abc" shows the error and returns.
            if (tbGPA.Text.Equals(""))
            { gpa = -1; }
            else if (!Double.TryParse(tbGPA.Text, out gpa))
            { MessageBox.Show("Your GPA value must be a valid number. If you don't want to set your GPA, simply leave the box blank.", "GPA Error", MessageBoxButton.OK); return; }
            if (tbCredits.Text.Equals(""))
            { credits = -1; }
            else if (!float.TryParse(tbCredits.Text, out credits))
            { MessageBox.Show("Your credits value must be a valid number. If you don't want to set your credits, simply leave the box blank!", "Credits Error", MessageBoxButton.OK); return; }
            App.Data.AddYear(tbYear.Text, gpa, credits);
            // The slide transition is set only on a successful save, so cancelling leaves with the
            // default transition.
            TransitionService.SetNavigationOutTransition(this, App.navOutSlide);
            NavigationService.GoBack();
        }
        private void appBarCancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Selecting all the text on focus makes typing replace the current name.
        /// </summary>
        private void tbYear_GotFocus(object sender, RoutedEventArgs e)
        {
            tbYear.SelectionStart = 0;
            tbYear.SelectionLength = tbYear.Text.Length;
        }

        /// <summary>
        /// Focusing the box on load lets the user type straight away, without tapping it first.
        /// </summary>
        private void tbYear_Loaded(object sender, RoutedEventArgs e)
        {
            tbYear.Focus();
        }

        private void tbYear_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Focus();//This will remove the focus from the text box, thus causing a LostFocus event
        }
    }
}

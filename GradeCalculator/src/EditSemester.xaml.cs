/*
 * A Windows Phone page for renaming a semester and optionally setting its GPA and credits. On
 * arrival it reads the year and semester indexes from the query string and shows the semester's
 * current name. Save checks the fields, writes them through App.Data.EditSemester and goes back.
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
    public partial class EditSemester : PhoneApplicationPage
    {
        /// <summary>
        /// Index into App.Data.Years; set on navigation and reused when saving.
        /// </summary>
        private int year;
        private int semester;

        public EditSemester()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value;
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // The year is the digits before the first "s" and the semester is whatever follows
                // the first "=", so a value like "2s=1" gives year 2 and semester 1.
                year = Int32.Parse(value.Substring(0, value.IndexOf("s")));
                semester = Int32.Parse(value.Substring(value.IndexOf("=") + 1));
                
                tbSemester.Text = App.Data.Years[year].Semesters[semester].Name;
            }

        }
        private void tbSemester_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the whole name so typing replaces it.
            tbSemester.SelectionStart = 0;
            tbSemester.SelectionLength = tbSemester.Text.Length;
        }

        private void tbSemester_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter moves focus off the text box to the page.
            if (e.Key == Key.Enter)
                Focus();
        }

        private void appBarSave_Click(object sender, EventArgs e)
        {
            if (tbSemester.Text.Equals(""))
            {
                MessageBox.Show("You must enter a name for the semester.", "No Name", MessageBoxButton.OK);
                return;
            }

            double gpa = 0;
            // A blank GPA is stored as -1, meaning not set; credits use the same convention.
            if (tbGPA.Text.Equals(""))
                gpa = -1;
            else if (!Double.TryParse(tbGPA.Text, out gpa))
            {
                MessageBox.Show("Your GPA value must be a valid number. If you don't want to set your GPA, simply leave the box blank.", "GPA Error", MessageBoxButton.OK);
                return;
            }

            float credits = 0;
            if (tbCredits.Text.Equals(""))
                credits = -1;
            else if (!float.TryParse(tbCredits.Text, out credits))
            {
                MessageBox.Show("Your credits value must be a valid number. If you don't want to set your credits, simply leave the box blank!", "Credits Error", MessageBoxButton.OK);
                return;
            }


            // The slide-out transition is set before GoBack so it applies to this departure.
            TransitionService.SetNavigationOutTransition(this, App.navOutSlide);
            App.Data.EditSemester(year, semester, tbSemester.Text, gpa, credits);
            NavigationService.GoBack();
        }

        private void appBarCancel_Click(object sender, EventArgs e)
        {
            // Nothing is saved on cancel.
            NavigationService.GoBack();
        }
    }
}

/*
 * Shows one semester's name, its total credits, its GPA and its list of classes, with an
 * edit/delete menu on each list item. The year and semester indexes are parsed from the query
 * string in OnNavigatedTo and kept in fields. These fields are reused to build the URIs for the
 * view, edit, add and edit-semester pages. The display is rebuilt only while App.IsClassUpdated is
 * true; the constructor sets it true so the first navigation fills the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Grade_Calculator
{
    public partial class Classes : PhoneApplicationPage
    {
        /// <summary>
        /// The order of the menu entries fixes the indexes the switch in
        /// classList_ContextMenuTapped tests: 0 is edit and 1 is delete.
        /// </summary>
        Interfaces.ListViewer classList = new Interfaces.ListViewer(new String[] { "edit", "delete" }) { StackPanelMargin = new Thickness(0, 24, 0, 50) };

        public Classes()
        {
            InitializeComponent();
            App.IsClassUpdated = true;
            classList.SelectionChanged += new EventHandler(classList_SelectionChanged);
            classList.ContextMenuTapped += new EventHandler(classList_ContextMenuTapped);
            ContentPanel.Children.Add(classList.Get);
        }

        void classList_ContextMenuTapped(object sender, EventArgs e)
        {
            // The sender is the tapped menu entry's index, not a control.
            int index = (int)sender;
            switch (index)
            {
                case 0:
                    TransitionService.SetNavigationOutTransition(this, null);
                    TransitionService.SetNavigationInTransition(this, null);
                    // Only "year" is a real query parameter; the semester and class are appended
                    // to its value without '&', for example "year=1semester=2class=3". The
                    // receiving page must split that single value.
                    NavigationService.Navigate(new Uri("/EditClass.xaml?year=" + year + "semester=" + semester + "class=" + classList.SelectedIndex, UriKind.Relative));
                    break;
                case 1:
                    App.Data.DeleteClass(year, semester, classList.SelectedIndex);
                    // The list is refreshed by calling OnNavigatedTo directly, which never reads
                    // its argument. The rebuild still happens only if App.IsClassUpdated is true.
                    OnNavigatedTo(null);
                    break;
            }
        }

        void classList_SelectionChanged(object sender, EventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutTurn);
            TransitionService.SetNavigationInTransition(this, App.navInTurn);
            // Here the sender carries the selected class index.
            NavigationService.Navigate(new Uri("/ViewClass.xaml?year=" + year + "semester=" + semester + "class=" + (int)sender, UriKind.Relative));
        }

        int year, semester;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value;
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // For the value "1semester=2", the text before the first 's' gives year 1 and the
                // text after '=' gives semester 2.
                year = int.Parse(value.Substring(0, value.IndexOf("s")));
                semester = int.Parse(value.Substring(value.IndexOf("=") + 1));
            }
            // When the flag is false, the list and text blocks keep their previous contents.
            if (App.IsClassUpdated)
            {
                textBlockHeader.Text = App.Data.Years[year].Semesters[semester].Name.ToUpper();
                // A value of -1 means no credits are set, and shows as NONE.
                textBlockCredits.Text = App.Data.Years[year].Semesters[semester].Credits != -1 ? "Total Credits: " + App.Data.Years[year].Semesters[semester].Credits : "Total Credits: NONE";
                // The "0.0##" format always shows one decimal and up to three: 4 shows as "4.0"
                // and 3.6667 as "3.667".
                textBlockGPA.Text = App.Data.Years[year].Semesters[semester].GPA != -1 ? "Total GPA: " + App.Data.Years[year].Semesters[semester].GPA.ToString("0.0##") : "Total GPA: --";
                // The list is cleared before refilling so the classes are not added twice.
                classList.Clear();
                for(int i = 0; i < App.Data.Years[year].Semesters[semester].Classes.Count; i++)
                {
                    classList.Add(Tools.ClassItem(year,semester,i));
                }
            }
        }

        private void appBarAdd_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null);
            NavigationService.Navigate(new Uri("/AddClass.xaml?year=" + year + "semester=" + semester, UriKind.Relative));
        }

        private void appBarDelete_Click(object sender, EventArgs e)
        {
            // If the user presses Cancel, nothing is deleted and the page stays open.
            if (MessageBox.Show("Are you sure you want to delete this semester (" + App.Data.Years[year].Semesters[semester].Name + ")?", "Delete Semester", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                TransitionService.SetNavigationOutTransition(this, App.navOutTurn);
                TransitionService.SetNavigationInTransition(this, App.navInTurn);
                // The semester is deleted before GoBack, so the previous page sees it already
                // removed.
                App.Data.DeleteSemester(year, semester);
                NavigationService.GoBack();
            }
        }

        private void appBarEdit_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null);
            NavigationService.Navigate(new Uri("/EditSemester.xaml?year=" + year+ "semester=" + semester, UriKind.Relative));
        }
    }
}

/*
 * Shows the semesters of one year, with the year's name, total credits and GPA in the header, and
 * lets the user open, edit, delete or add semesters, or edit or delete the year itself. The list
 * lives in a ListViewer built in the constructor. OnNavigatedTo rebuilds it from App.Data only
 * while App.IsSemesterUpdated is set. The navigation URIs append "semester=" straight after the
 * year number with no separator, so the target page receives both indexes inside its "year" value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Interfaces;
using ClassLibrary;

namespace Grade_Calculator
{
    public partial class Semesters : PhoneApplicationPage
    {
        private ListViewer semesters;
        private int year;

        public Semesters()
        {
            semesters = new ListViewer(new string[] {"edit", "delete" });

            semesters.StackPanelMargin = new Thickness(0, 24, 0, 50);

            InitializeComponent();

            // Setting the flag here makes sure the first OnNavigatedTo fills the list.
            App.IsSemesterUpdated = true;

            ContentPanel.Children.Add(semesters.Get);

            semesters.SelectionChanged += semesters_SelectionChanged;
            semesters.ContextMenuTapped += semesters_ContextMenuTapped;

}
        

        void semesters_ContextMenuTapped(object sender, EventArgs e)
        {
            // The sender carries the position of the tapped menu entry in the array given to the
            // ListViewer: 0 is edit and 1 is delete.
            int response = (int)sender;

            switch (response)
            {
                case 0: //edit
                    TransitionService.SetNavigationOutTransition(this, null);
                    TransitionService.SetNavigationInTransition(this, null);
                   NavigationService.Navigate(new Uri("/EditSemester.xaml?"+"year="+year+"semester="+semesters.SelectedIndex, UriKind.Relative));
                    break;

                case 1: //delete
                App.Data.DeleteSemester(year, semesters.SelectedIndex);
                
               // Calls OnNavigatedTo directly with no event args to rebuild the header and list
               // after the delete. The year index is re-read from the same query string.
               OnNavigatedTo(null);

                break;
                    
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            

            string value;
            // Get the index of the item to display.
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                year = int.Parse(value);
            }
            

            if(App.IsSemesterUpdated)
            {
            textBlockHeader.Text = App.Data.Years[year].Name.ToUpper();
            // A value of -1 means no data: credits then show "NONE" and GPA shows "--". "0.0##"
            // keeps up to three decimals, so 3.5 shows as "3.5" and 3.4567 as "3.457".
            textBlockCredits.Text = App.Data.Years[year].Credits != -1 ? "Total Credits: " + App.Data.Years[year].Credits : "Total Credits: NONE";
            textBlockGPA.Text = App.Data.Years[year].GPA != -1 ? "Total GPA: " + App.Data.Years[year].GPA.ToString("0.0##") : "Total GPA: --";
            
            // The list is cleared first so that repeated navigations do not add the same items
            // twice.
            semesters.Clear();
            for(int i =0; i < App.Data.Years[year].Semesters.Count; i++)
            {
                semesters.Add(Tools.SemesterItem(year,i));
                }
            }
            
        

        }
 

        void semesters_SelectionChanged(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, App.navInTurn);
            TransitionService.SetNavigationOutTransition(this, App.navOutTurn);
            // The sender is the index of the chosen semester. For year 1, semester 0 this builds
            // "/Classes.xaml?year=1semester=0".
            NavigationService.Navigate(new Uri("/Classes.xaml?" + "year=" + year +"semester=" + (int)sender, UriKind.Relative));
        }

           private void appBarAdd_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, null); 
            TransitionService.SetNavigationInTransition(this, null); 
            NavigationService.Navigate(new Uri("/AddSemester.xaml?"+"year="+year, UriKind.Relative));
        }

        private void appBarEdit_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null); 
            NavigationService.Navigate(new Uri("/EditYear.xaml?"+"year="+ year, UriKind.Relative));
        }

        private void appBarDelete_Click(object sender, EventArgs e)
        {

            // The year is deleted only after the user confirms with OK, and then the page returns
            // to the previous one.
            if (MessageBox.Show("Are you sure you want to delete this year ("+App.Data.Years[year].Name+")?", "Delete Year?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                TransitionService.SetNavigationOutTransition(this, App.navOutTurn); 
                TransitionService.SetNavigationInTransition(this, App.navInTurn); 
                App.Data.DeleteYear(year);

                NavigationService.GoBack();
            }
        }

      

    }
}

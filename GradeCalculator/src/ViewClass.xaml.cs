using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Grade_Calculator
{
    public partial class ViewClass : PhoneApplicationPage
    {
        /// <summary>
        /// The menu index passed to ContextMenuTapped follows this array: 0 is edit, 1 is delete.
        /// </summary>
        Interfaces.ListViewer gradeList = new Interfaces.ListViewer(new String[] { "edit", "delete" });

        /// <summary>
        /// The grade behind each list entry, in the order the entries were added. Headers are not
        /// entries, so a list index is also an index into this list.
        /// </summary>
        List<ClassLibrary.Grade> grades = new List<ClassLibrary.Grade>();

        public ViewClass()
        {
            InitializeComponent();

            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
                ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);

            // This is set so the first OnNavigatedTo fills the list. Later visits rebuild the list
            // only if another page sets the flag.
            App.IsGradeInClassUpdated = true;
            // AddGrade preselects App.selectedWeightIndex, and an index left by another class may
            // not exist in this one, so each class starts on its first category.
            App.selectedWeightIndex = 0;
            gradeList.SelectionChanged += new EventHandler(gradeList_SelectionChanged);
            gradeList.ContextMenuTapped += new EventHandler(gradeList_ContextMenuTapped);
            ContentPanel.Children.Add(gradeList.Get);
        }

        int year, semester, classIndex;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value = "";
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // The URI has no '&' separators, so "year" holds the whole tail, e.g.
                // "3semester=1class=4". The year is the text before the first 's': 3.
                year = int.Parse(value.Substring(0, value.IndexOf('s')));
                // The semester is the text between the first '=' and the first 'c': here 1.
                semester = int.Parse(value.Substring(value.IndexOf('=') + 1, value.IndexOf('c') - value.IndexOf('=') - 1));
                // The class index is the text after the last '=': here 4.
                classIndex = int.Parse(value.Substring(value.LastIndexOf('=') + 1));
            }
            if (App.IsGradeInClassUpdated)
            {
                // The class is read again on every rebuild, since EditClass replaces the object.
                ClassLibrary.ClassItem item = App.Data.Years[year].Semesters[semester].Classes[classIndex];

                // The list is cleared first so a rebuild does not duplicate rows.
                gradeList.Clear();
                grades.Clear();

                gradeList.AddHeader(Tools.TopHeader(item.Name));
                // Worded as in Tools.ClassItem: a GPA of -1 means the class has no grade yet.
                TextBlock classGrade = new TextBlock();
                classGrade.Text = (item.GPA != -1) ? item.GradeLetter + "  " + (item.Grade * 100).ToString("0.##") + "%  " + item.GPA.ToString("0.0##") + " GPA" : "no grade";
                classGrade.Style = (Style)(Application.Current.Resources["PhoneTextSubtleStyle"]);
                classGrade.Margin = new Thickness(12, 0, 0, 0);
                gradeList.AddHeader(classGrade);

                // Category headers are shown unless the class has only its one default "All Grades"
                // category, the same test AddGrade and EditGrade use for their pickers.
                bool showHeaders = item.WeightCategories.Count > 1 || !item.WeightCategories[0].Name.Equals("All Grades");
                for (int i = 0; i < item.WeightCategories.Count; i++)
                {
                    if (showHeaders)
                        gradeList.AddHeader(Tools.Header(item.WeightCategories[i].Name + " - " + App.Data.GetGradeForWeightCategory(year, semester, classIndex, i)));
                    for (int j = 0; j < item.WeightCategories[i].Grades.Count; j++)
                    {
                        gradeList.Add(Tools.GradeItem(year, semester, classIndex, i, j));
                        grades.Add(item.WeightCategories[i].Grades[j]);
                    }
                }

                // Cleared here, the page that reads it; the pages that change grades set it again.
                App.IsGradeInClassUpdated = false;
            }
        }

        void gradeList_SelectionChanged(object sender, EventArgs e)
        {
            // The sender is the tapped entry's index, which is also the grade's index in grades.
            // ViewGrade does not look the grade up itself; it reads StoredGrade.
            App.Data.StorageItems.StoredGrade = grades[(int)sender];
            // The next grade added defaults to the category of the grade last opened, as AddGrade
            // and EditGrade leave it after saving.
            App.selectedWeightIndex = App.Data.LocateGradeWeightCategory(year, semester, classIndex, grades[(int)sender]);
            TransitionService.SetNavigationOutTransition(this, App.navOutTurn);
            TransitionService.SetNavigationInTransition(this, App.navInTurn);
            NavigationService.Navigate(new Uri("/ViewGrade.xaml?year=" + year + "semester=" + semester + "class=" + classIndex, UriKind.Relative));
        }

        void gradeList_ContextMenuTapped(object sender, EventArgs e)
        {
            // ListViewer passes the chosen menu index as the sender, not a control.
            int index = (int)sender;
            switch (index)
            {
                case 0:
                    // gradeList.SelectedIndex is the row whose context menu was opened. EditGrade
                    // reads StoredGrade when it is built, so it is set before navigating.
                    App.Data.StorageItems.StoredGrade = grades[gradeList.SelectedIndex];
                    App.selectedWeightIndex = App.Data.LocateGradeWeightCategory(year, semester, classIndex, grades[gradeList.SelectedIndex]);
                    TransitionService.SetNavigationOutTransition(this, null);
                    TransitionService.SetNavigationInTransition(this, null);
                    NavigationService.Navigate(new Uri("/EditGrade.xaml?year=" + year + "semester=" + semester + "class=" + classIndex, UriKind.Relative));
                    break;
                case 1:
                    App.Data.DeleteGrade(year, semester, classIndex, grades[gradeList.SelectedIndex]);
                    // DeleteGrade sets App.IsGradeInClassUpdated, so this rebuilds the class grade,
                    // the category percents and the list. The null argument is never read.
                    OnNavigatedTo(null);
                    break;
            }
        }

        private void appBarAdd_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null);
            NavigationService.Navigate(new Uri("/AddGrade.xaml?year=" + year + "semester=" + semester + "class=" + classIndex, UriKind.Relative));
        }

        private void appBarEdit_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null);
            NavigationService.Navigate(new Uri("/EditClass.xaml?year=" + year + "semester=" + semester + "class=" + classIndex, UriKind.Relative));
        }

        private void appBarDream_Click(object sender, EventArgs e)
        {
            if (App.IsDreamMode)
                LeaveDreamMode();
            else
            {
                // LoadDreamMode keeps a copy of all the data to return to; changes made from now on
                // go to the live data and are dropped when dream mode ends.
                App.Data.LoadDreamMode();
                spDreamMode.Visibility = Visibility.Visible;
                ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).Text = "exit dream";
                // Tools.GradeItem styles entries differently in dream mode, so the list is rebuilt.
                App.IsGradeInClassUpdated = true;
                OnNavigatedTo(null);
            }
        }

        private void buttonCalculate_Click(object sender, RoutedEventArgs e)
        {
            double desiredGrade, desiredGPA;
            double.TryParse(textBoxDreamGrade.Text, out desiredGrade);
            double.TryParse(textBoxDreamGPA.Text, out desiredGPA);
            // A blank target percent is passed as -1, so the percent is worked out from the target
            // GPA instead.
            if (textBoxDreamGrade.Text.Equals(""))
                desiredGrade = -1;
            // This fills the grades that have no score with the score they need, and recalculates
            // the class grade from them.
            App.Data.CalculateDreamsForClass(year, semester, classIndex, desiredGrade, desiredGPA);
            App.IsGradeInClassUpdated = true;
            OnNavigatedTo(null);
        }

        private void LeaveDreamMode()
        {
            // ExitDreamMode puts back the copy taken when dream mode began, so the real grades
            // return and the list is rebuilt from them.
            App.Data.ExitDreamMode();
            spDreamMode.Visibility = Visibility.Collapsed;
            ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).Text = "dream mode";
            App.IsGradeInClassUpdated = true;
            OnNavigatedTo(null);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // In dream mode, Back only leaves dream mode and the page stays, so the dream grades
            // never reach the other pages.
            if (App.IsDreamMode)
            {
                LeaveDreamMode();
                e.Cancel = true;
            }
        }

        private void TitlePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // FirstViewClass is cleared in memory here. It persists only when storage is later
            // saved.
            if (App.Data.StorageItems.FirstViewClass)
            {
                MessageBox.Show("Tap + to add a grade to this class. Tap a grade to see it, or tap and hold it to edit or delete it. Dream mode shows the score each grade without a score needs for the class to reach a target percent or GPA.", "View Class", MessageBoxButton.OK);
                App.Data.StorageItems.FirstViewClass = false;
            }
        }
    }
}

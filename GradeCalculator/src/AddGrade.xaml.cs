/*
 * Lets the user add one grade to a class chosen by year, semester and class index read from the
 * page's query string, with an optional weight category, a title, details, a score and an optional
 * total. OnNavigatedTo parses those indexes and, when the class has real weight categories, fills
 * a new picker that hides the application bar while it is open. The KeyUp handlers keep a live
 * percentage preview in the grade and total fields. The OK button checks the title, applies
 * defaults for empty score boxes and hands everything to App.Data.AddGrade before going back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using ClassLibrary;
using Interfaces;


namespace Grade_Calculator
{
    public partial class AddGrade : PhoneApplicationPage
    {
        private int year;
        private int semester;
        private int classIndex;
        /// <summary>
        /// Both start at -1, and -1 is also what the OK button passes for an empty grade box.
        /// </summary>
        private float grade = -1;
        private float total = -1;

        SimpleListPicker weightPicker = new SimpleListPicker("SELECT WEIGHT CATEGORY");

        // Constructor
        public AddGrade()
        {
            InitializeComponent();

            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
            {
               this.ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);
            }
           
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            string value = "";
            // Get the index of the item to display.
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // The whole value packs three indexes into the "year" parameter. For
                // "1semester=0class=2" this reads the text before the first 's' as year 1.
                year = int.Parse(value.Substring(0, value.IndexOf('s')));
                // In the same example this takes the text between the first '=' (index 9) and the
                // first 'c' (index 11), giving semester 0.
                semester = int.Parse(value.Substring(value.IndexOf('=')+1, value.IndexOf('c')-value.IndexOf('=')-1));
                // The text after the last '=' gives class index 2.
                classIndex= int.Parse(value.Substring(value.LastIndexOf('=')+1));

                ApplicationTitle.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].Name.ToUpper();
            }

            if (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count > 1 || !App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[0].Name.Equals("All Grades")) //there is more than 1 category, show the picker // OR there is only 1 category, but it is not called "All Grades"
            {

                // Each navigation to this page fills a new picker, so its names and handlers are
                // not added again to the one already filled.
                weightPicker = new SimpleListPicker("SELECT WEIGHT CATEGORY");
                // The picker's selected index is also the index into the class's WeightCategories
                // list, so the chosen name is read back from there.
                weightPicker.SelectionChanged += (object s, EventArgs args) => //uses a delegate to figure out what to do
                {
                     tbWeight.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightPicker.SelectedIndex].Name;

                };

                // The application bar is hidden while the picker is open and shown again when it
                // closes, so its buttons cannot be pressed over the picker.
                weightPicker.Opening += (object s, EventArgs args) =>
                {
                    this.ApplicationBar.IsVisible = false;
                };

                weightPicker.Closing += (object s, EventArgs args) =>
                {
                    this.ApplicationBar.IsVisible = true;
                };


                for (int i = 0; i < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; i++)
                {
                    weightPicker.AddItem(App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Name);

                }

                // Restores the weight category index stored on App rather than starting at the
                // first item.
                weightPicker.SelectedIndex = App.selectedWeightIndex;
            }
            else //its only 1 and its called "All Grades", so don't show the picker and say each target is worth 100% of the grade
            {
                this.spWeightPicker.Visibility = Visibility.Collapsed;
                this.textBlockWeight.Visibility = Visibility.Collapsed; 
            }

        
            
            
        }

   
    /// <summary>
    /// The back key closes an open picker and cancels navigation, so the page only leaves on a
    /// second press.
    /// </summary>
    protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
    {
        if (weightPicker.IsOpen)
        {
            weightPicker.Close();
            e.Cancel = true;
            return;
        }

        TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp); 
    }

    /// <summary>
    /// With no total the score is read as a percentage of 100. For example, 45 with a total of 50
    /// shows as 90 % in "P" format. A score that fails to parse becomes 0.
    /// </summary>
    private void textBoxGrade_KeyUp(object sender, KeyEventArgs e)
    {
        if(textBoxTotal.Text.Equals(""))
        {
            float.TryParse(textBoxGrade.Text, out grade);
            textBlockGrade.Text = (grade / 100).ToString("P");
        }
        else
        {
            float.TryParse(textBoxGrade.Text, out grade);
             textBlockGrade.Text = (grade / total).ToString("P");
        }
        
    }

    /// <summary>
    /// Only a non-empty total box is parsed. When the box is cleared, the preview falls back to
    /// dividing the last score by 100.
    /// </summary>
    private void textBoxTotal_KeyUp(object sender, KeyEventArgs e)
    {
        if (textBoxTotal.Text.Equals(""))
        {
            
            textBlockGrade.Text = (grade / 100).ToString("P");
        }
        else
        {
            float.TryParse(textBoxTotal.Text, out total);
            textBlockGrade.Text = (grade / total).ToString("P");
        }
    }

    /// <summary>
    /// Focus goes to the title only when it is empty. The Enter handlers below then move focus
    /// through details to the score.
    /// </summary>
    private void textBoxTitle_Loaded(object sender, RoutedEventArgs e)
    {
        if (textBoxTitle.Text.Equals(""))
        {
            textBoxTitle.Focus();
        }
    }

    private void textBoxTitle_KeyDown(object sender, KeyEventArgs e)
        {
        if(e.Key == Key.Enter)
        {
            textBoxDetails.Focus();
        }
    }

    private void textBoxDetails_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            textBoxGrade.Focus();
        }
    }

    /// <summary>
    /// currentGrade is a fraction. It is scaled to a whole percent, so 0.8649 becomes 86.49,
    /// formats as "86" and returns "B". Each band's upper bound is exclusive.
    /// </summary>
    private string solveLetterGrade(float currentGrade)
    {
        
        int grade = int.Parse((currentGrade * 100).ToString("#"));
        if (grade < 60)
        {
            return "F";
        }
        else if (grade < 63)
        {
            return "D-";
        }
        else if (grade < 67)
        {
            return "D";
        }
        else if (grade < 70)
        {
            return "D+";
        }
        else if (grade < 73)
        {
            return "C-";
        }
        else if (grade < 77)
        {
            return "C";
        }
        else if (grade < 80)
        {
            return "C+";
        }
        else if (grade < 83)
        {
            return "B-";
        }
        else if (grade < 87)
        {
            return "B";
        }
        else if (grade < 90)
        {
            return "B+";
        }
        else if (grade < 93)
        {
            return "A-";
        }
        else if (grade < 97)
        {
            return "A";
        }
        else
        {
            return "A+";
        }
       

        }

    /// <summary>
    /// Maps the same rounded percent to grade points in steps of ten. For example, 0.85 gives 85,
    /// which returns 3, and anything below 60 returns 0.
    /// </summary>
    private float solveGPA(float currentGrade)
    {
        int grade = int.Parse((currentGrade * 100).ToString("#"));
        if (grade < 60)
        {
            return 0;
        }
        else if (grade < 70)
        {
            return 1;
        }
        else if (grade < 80)
        {
            return 2;
        }
        else if (grade < 90)
        {
            return 3;
        }
        else
        {
            return 4; // every number from 90 up is an A
        }
    }

    private void appBarCancelButton_Click(object sender, EventArgs e)
    {
        TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp); 

        if(NavigationService.CanGoBack)
            NavigationService.GoBack();
    }

    /// <summary>
    /// Saving requires a title. An empty total box is stored as 100, and an empty score box as -1.
    /// </summary>
    private void appBarOkButton_Click(object sender, EventArgs e)
    {
        if(textBoxTitle.Text.Equals(""))
        {
            MessageBox.Show("You must enter a title!", "No Title", MessageBoxButton.OK);
            return;
        }

        if (textBoxTotal.Text.Equals(""))
        {
            total = 100;
        }
        if(textBoxGrade.Text.Equals(""))
        {
            grade = -1;
        }
        App.Data.AddGrade(year, semester, classIndex, weightPicker.SelectedIndex, textBoxTitle.Text, textBoxDetails.Text, grade, total);

        // This goes back without checking CanGoBack, unlike the cancel button.
        NavigationService.GoBack();
    }


    private void spWeightPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
    {
        weightPicker.Show();
    }
    }
}

/*
 * Builds and runs a form for editing one stored class: its title, credits, averaging and rounding
 * switches, weight categories and optional custom grade scale. OnNavigatedTo reads the class
 * position from the query string and, on the first visit only, builds every control in code from
 * the stored values. Each editable row keeps its controls in parallel lists that share one row
 * index, and the add and delete handlers grow or shrink those lists together with their panels.
 * The save button checks every field first, then writes the values back onto the stored class and
 * moves existing grades into the new weight categories by name, or else by position. It then
 * returns to the previous page, and if saving throws it offers to email the error details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using ClassLibrary;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;

namespace Grade_Calculator
{
    public partial class EditClass : PhoneApplicationPage
    {
        /// <summary>
        /// Keyboard scope for free text, used by the title, category names and grade letters.
        /// inputScopeNumber below is the numeric scope for credits, percents and grade values. Both
        /// are created once in OnNavigatedTo and shared by every box, including rows added later.
        /// </summary>
        InputScope inputScope;
        InputScope inputScopeNumber;

        CheckBox checkBoxWeighted, checkBoxGrades;
        StackPanel spWeightCategories, spCustomGrades;
        Button addWeightCategory, addGradeCategory;
        BitmapImage deleteIcon;

        Interfaces.DayOfWeekPicker dayPicker;
        ToggleSwitch toggleGradeRounding, toggleGradeAverage;

        TextBox textBoxTitle, textBoxCredits;

        List<StackPanel> spClasses, spHorizontal, spRoomHorizontal, spDayHorizontal, spDayOfWeekPicker;
        List<TimePicker> timePickerStartTimes, timePickerEndTimes;
        List<TextBlock> dayOfWeekPicker;
        List<TextBox> textBoxRooms;
        List<Image> imageDeletes;
        /// <summary>
        /// spGrades, gradeLetters, startGrades, endGrades, gpas and gradeImages are parallel lists:
        /// entry i of each belongs to grade row i. Every add and delete changes all six, so the
        /// indexes stay aligned, and save reads them by that shared index.
        /// </summary>
        List<StackPanel> spGrades;
        List<TextBox> gradeLetters, startGrades, endGrades, gpas;
        List<Image> gradeImages;
        /// <summary>
        /// weights, percents, spWeights and weightImages are parallel in the same way, with one
        /// entry per weight row. In spWeightCategories the rows sit one place later, because child
        /// 0 of that panel is the header row.
        /// </summary>
        List<TextBox> weights, percents;
        List<StackPanel> spWeights;
        List<Image> weightImages;

        /// <summary>
        /// Position of the edited class in
        /// App.Data.Years[year].Semesters[semester].Classes[classIndex]. It is parsed again on
        /// every navigation that carries the "year" key, and every read and write of the class goes
        /// through it.
        /// </summary>
        int year, semester, classIndex;

        /// <summary>
        /// True until the form has been built. After that, later navigations back to this page
        /// reparse the position but keep the existing controls and whatever the user has typed into
        /// them.
        /// </summary>
        bool NotLoaded = true;

        /// <summary>
        /// sp is the single vertical panel that holds every control. sv wraps it so the long form
        /// can scroll, and sv is the only child added to ContentPanel.
        /// </summary>
        StackPanel sp;
        ScrollViewer sv;

        public EditClass()
        {
            InitializeComponent();

            // In the dark theme the application bar gets a fixed dark blue background; in the
            // light theme it keeps its default color.
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
                ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);
        }

        /// <summary>
        /// Reads the class position and, on the first arrival only, builds the whole form from that
        /// class's stored values. If the query string has no "year" key, nothing is parsed and
        /// nothing is built.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            string value = "";
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // The "year" value carries all three indexes: the digits before the first 's', the
                // digits between the first '=' and the first 'c', and the digits after the last
                // '='. For a value such as "0semester=1class=2" this gives year 0, semester 1 and
                // classIndex 2. A value without these markers makes Substring or int.Parse throw.
                year = int.Parse(value.Substring(0, value.IndexOf('s')));
                semester = int.Parse(value.Substring(value.IndexOf('=') + 1, value.IndexOf('c') - value.IndexOf('=') - 1));
                classIndex = int.Parse(value.Substring(value.LastIndexOf('=') + 1));

                if (NotLoaded)
                {
                    inputScope = new InputScope();
                    InputScopeName name = new InputScopeName();
                    name.NameValue = InputScopeNameValue.Text;
                    inputScope.Names.Add(name);

                    sv = new ScrollViewer();

                    sp = new StackPanel();

                    // Header labels for the first input row. The wide left margin on "Credits"
                    // puts it above the credits box, which sits to the right of the 350-wide title
                    // box.
                    StackPanel spTitle = new StackPanel() { Orientation = Orientation.Horizontal };
                    TextBlock textBlockTitle = new TextBlock() { Text = "Title", Margin = new Thickness(12, 0, 0, 0) };
                    spTitle.Children.Add(textBlockTitle);
                    TextBlock textBlockCredits = new TextBlock() { Text = "Credits", Margin = new Thickness(312, 0, 0, 0) };
                    spTitle.Children.Add(textBlockCredits);
                    sp.Children.Add(spTitle);
                    StackPanel spTitles = new StackPanel() { Orientation = Orientation.Horizontal };
                    // The title box starts with the stored name. textBoxTitle_Loaded focuses it
                    // only when that name is empty, and pressing Enter in it moves on to the
                    // credits box.
                    textBoxTitle = new TextBox() { InputScope = inputScope, Width = 350, Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].Name };
                    textBoxTitle.Loaded += textBoxTitle_Loaded;
                    textBoxTitle.KeyDown += textBoxTitle_KeyDown;
                    spTitles.Children.Add(textBoxTitle);
                    inputScopeNumber = new InputScope();
                    name = new InputScopeName();
                    name.NameValue = InputScopeNameValue.Number;
                    inputScopeNumber.Names.Add(name);
                    // A stored credits value of -1 means none was entered, so the box is left
                    // empty. Save turns an empty box back into -1, so the value survives an edit
                    // unchanged.
                    textBoxCredits = new TextBox() { InputScope=inputScopeNumber, Width = 100, Text= App.Data.Years[year].Semesters[semester].Classes[classIndex].Credits != -1 ? "" + App.Data.Years[year].Semesters[semester].Classes[classIndex].Credits : ""};
                    spTitles.Children.Add(textBoxCredits);
                    sp.Children.Add(spTitles);

                    // Both switches only mirror the stored flags. Save reads them back as they are
                    // and checks nothing about them.
                    toggleGradeAverage = new ToggleSwitch() { Content="Average grade totals?", Header = "Average or take the sum of all grades", IsChecked=App.Data.Years[year].Semesters[semester].Classes[classIndex].IsGradesAverage, Margin = new Thickness(0, 24, 0, 0) };
                    sp.Children.Add(toggleGradeAverage);
                    toggleGradeRounding = new ToggleSwitch() { Content="Round grades up?", Header = "Grade Percent Rounding", IsChecked=App.Data.Years[year].Semesters[semester].Classes[classIndex].IsRoundGradesUp };
                    sp.Children.Add(toggleGradeRounding);

                    // The class counts as unweighted only when it has exactly one category and
                    // that category is named "All Grades", which is the shape save writes for
                    // unweighted classes. Any other shape checks the box, including a class with
                    // zero categories (which then shows no rows).
                    checkBoxWeighted = new CheckBox() { Content = "Weighted Grades?", IsChecked = (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count == 1 && App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[0].Name.Equals("All Grades")) ? false : true };
                    checkBoxWeighted.Click += checkBoxWeighted_Click;
                    sp.Children.Add(checkBoxWeighted);
                    // The category panel and its Add button are shown or hidden together,
                    // following the checkbox, both here and in checkBoxWeighted_Click.
                    spWeightCategories = new StackPanel() { Visibility = (bool)checkBoxWeighted.IsChecked ? Visibility.Visible : Visibility.Collapsed, Margin=new Thickness(12, 20, 0, 0) };
                    StackPanel spWeightCategoriesTitle = new StackPanel() { Orientation = Orientation.Horizontal };
                    TextBlock textBlockWeightCategory = new TextBlock() { Text = "Weight Category" };
                    spWeightCategoriesTitle.Children.Add(textBlockWeightCategory);
                    TextBlock textBlockWeightCategoryPercent = new TextBlock() { Text = "Weight %", Margin = new Thickness(138, 0, 0, 0) };
                    spWeightCategoriesTitle.Children.Add(textBlockWeightCategoryPercent);
                    // The header row is child 0 of spWeightCategories, so weight row i is child i
                    // + 1. weightImages_Tap relies on this offset when it picks the row to animate
                    // and remove.
                    spWeightCategories.Children.Add(spWeightCategoriesTitle);
                    // One delete icon, chosen to match the theme, is shared by every weight row
                    // and every grade row.
                    deleteIcon = new BitmapImage() { UriSource = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible ? new Uri("/Images/appbar.delete.rest.png", UriKind.Relative) : new Uri("/Images/appbar.deletelight.rest.png", UriKind.Relative) };
                    weights = new List<TextBox>();
                    percents = new List<TextBox>();
                    spWeights = new List<StackPanel>();
                    weightImages = new List<Image>();
                    // A weighted class gets one row per stored category, filled with the
                    // category's name and its percent.
                    if ((bool)checkBoxWeighted.IsChecked)
                    {
                        for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; index++)
                        {
                            spWeights.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                            weights.Add(new TextBox() { Width = 280, Margin = new Thickness(-12, 0, 0, 12), InputScope = inputScope, Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].Name });
                            weights[weights.Count - 1].KeyDown += weights_KeyDown;
                            spWeights[spWeights.Count - 1].Children.Add(weights[weights.Count - 1]);
                            percents.Add(new TextBox() { Width = 100, Margin = new Thickness(12, 0, 0, 12), InputScope = inputScopeNumber, Text = "" + App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].WeightPercent });
                            spWeights[spWeights.Count - 1].Children.Add(percents[percents.Count - 1]);
                            weightImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 10) });
                            weightImages[weightImages.Count - 1].Tap += weightImages_Tap;
                            spWeights[spWeights.Count - 1].Children.Add(weightImages[weightImages.Count - 1]);
                            spWeightCategories.Children.Add(spWeights[spWeights.Count - 1]);
                        }
                    }
                    else
                    {
                        // An unweighted class still gets one blank row, hidden with its panel.
                        // Checking the box then shows a row ready to fill, and
                        // checkBoxWeighted_Click focuses it while its name is empty.
                        spWeights.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        weights.Add(new TextBox() { Margin = new Thickness(-12, 0, 0, 12), Width = 280, InputScope = inputScope });
                        weights[0].KeyDown += weights_KeyDown;
                        spWeights[0].Children.Add(weights[0]);
                        percents.Add(new TextBox() { Width = 100, Margin = new Thickness(12, 0, 0, 12), InputScope = inputScopeNumber });
                        spWeights[0].Children.Add(percents[0]);
                        weightImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 10) });
                        weightImages[0].Tap += weightImages_Tap;
                        spWeights[0].Children.Add(weightImages[0]);
                        spWeightCategories.Children.Add(spWeights[0]);
                    }
                    sp.Children.Add(spWeightCategories);
                    // The Add button is hidden whenever the panel is, so new rows can only be
                    // added while weighting is on.
                    addWeightCategory = new Button() { Content = "Add Weight Category", Visibility = (bool)checkBoxWeighted.IsChecked ? Visibility.Visible : Visibility.Collapsed };
                    addWeightCategory.Click += addWeightCategory_Click;
                    sp.Children.Add(addWeightCategory);

                    // The custom grades panel follows the stored IsCustomGrades flag. Its header
                    // row is child 0 as well, but grade rows are removed by reference, so no index
                    // offset is needed here.
                    checkBoxGrades = new CheckBox() { Content = "Custom Grade/GPA Intervals?", IsChecked = App.Data.Years[year].Semesters[semester].Classes[classIndex].IsCustomGrades };
                    checkBoxGrades.Click += checkBoxGrades_Click;
                    sp.Children.Add(checkBoxGrades);
                    spCustomGrades = new StackPanel() { Visibility = (bool)checkBoxGrades.IsChecked ? Visibility.Visible : Visibility.Collapsed };
                    StackPanel spGradesTitle = new StackPanel() { Orientation = Orientation.Horizontal };
                    TextBlock textBlockLetter = new TextBlock() { Text = "Letter", Margin = new Thickness(12, 0, 0, 0) };
                    spGradesTitle.Children.Add(textBlockLetter);
                    TextBlock textBlockGrades = new TextBlock() { Text = "From   -    To", Margin = new Thickness(58, 0, 0, 0) };
                    spGradesTitle.Children.Add(textBlockGrades);
                    TextBlock textBlockGPA = new TextBlock() { Text = "GPA", Margin = new Thickness(88, 0, 0, 0) };
                    spGradesTitle.Children.Add(textBlockGPA);
                    spCustomGrades.Children.Add(spGradesTitle);
                    
                    sp.Children.Add(spCustomGrades);
                    // Like the weight section, the Add button's visibility follows the checkbox.
                    addGradeCategory = new Button() { Content = "Add Grade Category", Visibility = (bool)checkBoxGrades.IsChecked ? Visibility.Visible : Visibility.Collapsed };
                    addGradeCategory.Click += addGradeCategory_Click;
                    sp.Children.Add(addGradeCategory);


                    // The scroll viewer goes into ContentPanel before the grade rows exist. Rows
                    // added to spCustomGrades afterwards still appear, because the panel is
                    // already part of the visual tree.
                    sv.Content = sp;
                    ContentPanel.Children.Add(sv);

                    gradeImages = new List<Image>();
                    gpas = new List<TextBox>();
                    spGrades = new List<StackPanel>();
                    startGrades = new List<TextBox>();
                    endGrades = new List<TextBox>();
                    gradeLetters = new List<TextBox>();
                    // Stored scales are shown only when custom grades are on; otherwise the form
                    // is seeded with a default scale.
                    if ((bool)checkBoxGrades.IsChecked)
                    {
                        // One row per stored scale, in stored order. Numbers are turned into text
                        // by string concatenation, and save parses that text back into floats.
                        for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeScales.Count; index++)
                        {
                            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                            gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeScales[index].LetterGrade });
                            spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                            startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "" + App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeScales[index].StartGrade, Margin = new Thickness(30, 0, 0, 0) });
                            spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                            endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "" + App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeScales[index].EndGrade, Margin = new Thickness(10, 0, 0, 0) });
                            spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                            gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "" + App.Data.Years[year].Semesters[semester].Classes[classIndex].GradeScales[index].GPA, Margin = new Thickness(30, 0, 0, 0) });
                            spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                            gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                            gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                            spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                            spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        }
                    }
                    else
                    {
                        // The default scale has 13 rows, from A+ down to F. Their start percents
                        // 97, 93, 90, 87 and so on down to 60 and then 0 fall strictly, which save
                        // requires. The grade values are 4.0 for the A rows, 3.0 for B, 2.0 for C,
                        // 1.0 for D and 0 for F. These rows stay hidden until the custom grades
                        // box is checked, and they are saved only then.
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="A+" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "97", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "100", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "4.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "A" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "93", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "96", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "4.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "A-" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "90", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "92", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "4.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "B+" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "87", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "89", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "3.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "B" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "83", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "86", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "3.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "B-" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "80", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "82", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "3.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "C+" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "77", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "79", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "2.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "C" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "73", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "76", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "2.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "C-" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "70", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "72", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "2.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "D+" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "67", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "69", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "1.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "D" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "63", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "66", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "1.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "D-" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "60", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "62", Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "1.0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                        spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
                        gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text = "F" });
                        spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
                        // F spans 0 to 59, so the default scale covers every percent from 0 up to
                        // 100.
                        startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
                        endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = ""+59, Margin = new Thickness(10, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
                        gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Text = "0", Margin = new Thickness(30, 0, 0, 0) });
                        spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                        gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
                        gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
                        spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                        spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
                    }
                }

                // The flag is cleared only inside the "year" branch. A navigation without that key
                // builds nothing and leaves the flag set.
                NotLoaded = false;
            }
        }

        /// <summary>
        /// The back key keeps its normal navigation; only the outgoing transition changes to slide
        /// up. Nothing typed on the page is saved.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
        }

        /// <summary>
        /// Appends a blank grade row to the end of the panel and of all six lists in the same step,
        /// so the shared index stays valid. Unlike addWeightCategory_Click, it does not move focus.
        /// </summary>
        private void addGradeCategory_Click(object sender, RoutedEventArgs e)
        {
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });
            gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope });
            spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);
            startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(30, 0, 0, 0) });
            spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);
            endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(10, 0, 0, 0) });
            spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);
            gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(30, 0, 0, 0) });
            spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
            gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5) });
            gradeImages[gradeImages.Count - 1].Tap += gradeDelete_Tap;
            spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
            spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
        }

        /// <summary>
        /// The row index is looked up again after the slide animation finishes, as a row deleted
        /// meanwhile shifts the lists; a row already removed is left alone.
        /// </summary>
        private void gradeDelete_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            int index = gradeImages.IndexOf((Image)sender);
            ClassLibrary.Animate animate = new ClassLibrary.Animate();
            // SlideClosed animates the row shut with the argument 200. The row and its list
            // entries are removed only when CloseCompleted fires, so the row stays visible while
            // it collapses.
            animate.SlideClosed(spGrades[index], 200);
            animate.CloseCompleted += (s, ex) =>
            {
                index = gradeImages.IndexOf((Image)sender);
                if (index < 0)
                    return;
                // Removing the panel child by reference works even though the header row is child
                // 0. The list entries are then removed at the same index, which keeps them
                // parallel.
                spCustomGrades.Children.Remove(spGrades[index]);
                spGrades.RemoveAt(index);
                gradeImages.RemoveAt(index);
                startGrades.RemoveAt(index);
                endGrades.RemoveAt(index);
                gpas.RemoveAt(index);
                gradeLetters.RemoveAt(index);
            };
        }

        /// <summary>
        /// Only visibility changes here. Hidden rows keep their text, and save ignores them while
        /// the box is unchecked.
        /// </summary>
        private void checkBoxGrades_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)checkBoxGrades.IsChecked)
            {
                spCustomGrades.Visibility = Visibility.Visible;
                addGradeCategory.Visibility = Visibility.Visible;
            }
            else
            {
                addGradeCategory.Visibility = Visibility.Collapsed;
                spCustomGrades.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses the same row layout as OnNavigatedTo and appends the row at the end. The new name
        /// box takes focus so typing can start at once, and Enter in it jumps to its percent box.
        /// </summary>
        private void addWeightCategory_Click(object sender, RoutedEventArgs e)
        {
            spWeights.Add(new StackPanel() { Orientation = Orientation.Horizontal });
            weights.Add(new TextBox() { Width = 280, Margin = new Thickness(-12, 0, 0, 12), InputScope = inputScope });
            weights[weights.Count - 1].KeyDown += weights_KeyDown;
            spWeights[spWeights.Count - 1].Children.Add(weights[weights.Count - 1]);
            percents.Add(new TextBox() { Width = 100, Margin = new Thickness(12, 0, 0, 12), InputScope = inputScopeNumber });
            spWeights[spWeights.Count - 1].Children.Add(percents[percents.Count - 1]);
            weightImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 10) });
            weightImages[weightImages.Count - 1].Tap += weightImages_Tap;
            spWeights[spWeights.Count - 1].Children.Add(weightImages[weightImages.Count - 1]);
            spWeightCategories.Children.Add(spWeights[spWeights.Count - 1]);
            weights[weights.Count - 1].Focus();
        }

        /// <summary>
        /// Enter in a category name moves focus to the percent box at the same list index, which
        /// relies on weights and percents staying parallel.
        /// </summary>
        private void weights_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                percents[weights.IndexOf((TextBox)sender)].Focus();
        }

        private void weightImages_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            int index = weightImages.IndexOf((Image)sender);
            ClassLibrary.Animate animate = new ClassLibrary.Animate();
            // Index i in weightImages maps to panel child i + 1, because child 0 of
            // spWeightCategories is the header row.
            animate.SlideClosed((StackPanel)spWeightCategories.Children[index + 1], 200);
            animate.CloseCompleted += (s, ex) =>
            {
                // The index is looked up again, as a row deleted during the animation shifts the
                // rows; a row already removed is left alone. The panel child and the four list
                // entries are removed together so the lists keep matching the visible rows.
                index = weightImages.IndexOf((Image)sender);
                if (index < 0)
                    return;
                spWeightCategories.Children.RemoveAt(index + 1);
                spWeights.RemoveAt(index);
                weights.RemoveAt(index);
                percents.RemoveAt(index);
                weightImages.RemoveAt(index);
            };
        }

        /// <summary>
        /// Hides or shows the category rows without deleting them, so their text comes back if the
        /// box is checked again.
        /// </summary>
        private void checkBoxWeighted_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)checkBoxWeighted.IsChecked)
            {
                addWeightCategory.Visibility = Visibility.Visible;
                spWeightCategories.Visibility = Visibility.Visible;
                // The count check covers the case where every row has been deleted. An empty first
                // name box takes focus so the user can start typing.
                if (weights.Count > 0 && weights[0].Text.Equals(""))
                    weights[0].Focus();
            }
            else
            {
                addWeightCategory.Visibility = Visibility.Collapsed;
                spWeightCategories.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Checks the form in a fixed order (title, credits, grade scale, weight categories) and
        /// stops at the first problem with a message, leaving the stored class untouched. Only when
        /// every check passes are the values written back to the class.
        /// </summary>
        private void appBarSave_Click(object sender, EventArgs e)
        {
            if (textBoxTitle.Text.Equals(""))
            {
                MessageBox.Show("You must enter a title!", "No Title", MessageBoxButton.OK);
                return;
            }
            
            // -1 means no credits, and it is what an empty box saves. A value that does not parse,
            // or is negative, is rejected; zero is accepted.
            float credits = -1;
            if (!textBoxCredits.Text.Equals(""))
            {
                if (!float.TryParse(textBoxCredits.Text, out credits) || credits < 0)
                {
                    MessageBox.Show("Your value for credits must be a number greater than zero (decimals are fine)", "Error", MessageBoxButton.OK);
                    return;
                }
            }

            // Parsed grade values are collected in row order, so the save step can pair them by
            // index with the letter boxes.
            List<float> startGrade = new List<float>();
            List<float> endGrade = new List<float>();
            List<float> GPAs = new List<float>();
            float checkFloat;
            // Grade rows are checked only when custom grades are on. While the box is unchecked,
            // any hidden rows are ignored.
            if ((bool)checkBoxGrades.IsChecked) // check grade scales
            {
                if (startGrades.Count < 1)
                {
                    MessageBox.Show("You must have at least one custom grade scale if you are going to use custom grades! Otherwise, just uncheck the Custom Grade Scale box.", "Custom Grade Scale", MessageBoxButton.OK);
                    return;
                }
                for (int index = 0; index < startGrades.Count; index++)
                {
                    if (gradeLetters[index].Text.Equals(""))
                    {
                        MessageBox.Show("Each custom grading scale must have a corresponding letter grade!", "Error", MessageBoxButton.OK);
                        return;
                    }
                    if (!float.TryParse(startGrades[index].Text, out checkFloat))
                    {
                        MessageBox.Show("Your custom grading scale values must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    // The start value is added before the comparison, so startGrade[index - 1] is
                    // the previous row's value. Starts must fall strictly: 97, 93, 90 passes, but
                    // 90 followed by 90 or by 93 is rejected. End grades and grade values only
                    // need to parse; they are not compared with anything.
                    startGrade.Add(checkFloat);
                    if (index > 0 && checkFloat >= startGrade[index - 1])
                    {
                        MessageBox.Show("Each starting grade percent must be less than the previous grade!", "Grade Percents", MessageBoxButton.OK);
                        return;
                    }
                    if (!float.TryParse(endGrades[index].Text, out checkFloat))
                    {
                        MessageBox.Show("Your custom grading scale values must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    endGrade.Add(checkFloat);
                    if (!float.TryParse(gpas[index].Text, out checkFloat))
                    {
                        MessageBox.Show("GPA values in your custom grading scale must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    GPAs.Add(checkFloat);
                }
            }

            // Weight rows are checked only when weighting is on. Each row needs a name and a
            // percent from 0 to 100 inclusive, and the "spot" number in the messages is the row's
            // zero-based index.
            List<float> weightPercents = new List<float>();
            if ((bool)checkBoxWeighted.IsChecked) // check weight categories
            {
                if (weights.Count < 1)
                {
                    MessageBox.Show("You must have at least one weight category if you are using custom weight categories! Otherwise, uncheck the Custom Weight Categories box.", "Custom Weight Categories", MessageBoxButton.OK);
                    return;
                }
                for (int index = 0; index < weights.Count; index++)
                {
                    if (weights[index].Text.Equals(""))
                    {
                        MessageBox.Show("Each weight category must have a name! Check spot " + index + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }
                    if (!float.TryParse(percents[index].Text, out checkFloat))
                    {
                        MessageBox.Show("You must enter a valid number between 0 and 100 for each weight category percent! For 5%, simply type \"5\". Decimals like 20.25 are OK. Check spot " + index + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }
                    if (checkFloat < 0 || checkFloat > 100)
                    {
                        MessageBox.Show("You must enter a valid number between 0 and 100 for each weight category percent! For 5%, simply type \"5\". Decimals like 20.25 are OK. Check spot " + index + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }
                    // Any failure returns, so reaching the sum means weightPercents holds one
                    // value for each entry in weights. The later loops can therefore index both
                    // lists alike.
                    weightPercents.Add(checkFloat);
                }
                float totalWeight = 0;
                for (int index = 0; index < weightPercents.Count; index++)
                    totalWeight += weightPercents[index];
                // The percents, rounded past float error, must sum to 100. For example, 25 + 25 +
                // 50 passes, but 25 + 25 + 40 is rejected.
                if (Math.Round(totalWeight, 3) != 100)
                {
                    MessageBox.Show("Your weight category percents must add up to 100% exactly! Remember, enter 25% as \"25\", not \"0.25\"", "Weight Categories", MessageBoxButton.OK);
                    return;
                }
            }

            // Everything that changes the stored data runs inside the try block. The validation
            // messages above return before reaching it.
            try
            {
                List<GradeScale> gradeScales = new List<GradeScale>();
                // With the box unchecked an empty scale list is saved, which replaces any stored
                // custom scale.
                if ((bool)checkBoxGrades.IsChecked)
                {
                    for (int index = 0; index < startGrades.Count; index++)
                    {
                        gradeScales.Add(new GradeScale()
                        {
                            LetterGrade = gradeLetters[index].Text,
                            GPA = GPAs[index],
                            StartGrade = startGrade[index],
                            EndGrade = endGrade[index]
                        });
                    }
                }

                // New categories start with empty grade lists; the class's existing grades are
                // moved into them below.
                List<WeightCategory> weightCategories = new List<WeightCategory>();
                if ((bool)checkBoxWeighted.IsChecked)
                {
                    for (int index = 0; index < weightPercents.Count; index++)
                    {
                        weightCategories.Add(new WeightCategory()
                        {
                            Name = weights[index].Text,
                            WeightPercent = weightPercents[index],
                            Grades = new List<Grade>()
                        });
                    }
                }
                else
                {
                    // An unweighted class gets the single "All Grades" category at 100%, the exact
                    // shape OnNavigatedTo recognizes as unweighted on the next visit.
                    weightCategories.Add(new WeightCategory()
                    {
                        Name = "All Grades",
                        WeightPercent = 100,
                        Grades = new List<Grade>()
                    });
                }
                
                // The class is read from App.Data, and its properties are set here before it is
                // passed to App.Data.EditClass below.
                ClassItem newClass = App.Data.Years[year].Semesters[semester].Classes[classIndex];
                newClass.Name = textBoxTitle.Text;
                newClass.Credits = credits;
                newClass.IsCustomGrades = (bool)checkBoxGrades.IsChecked;
                newClass.GradeScales = gradeScales;
                newClass.IsRoundGradesUp = (bool)toggleGradeRounding.IsChecked;
                newClass.IsGradesAverage = (bool)toggleGradeAverage.IsChecked;
                // Unweighted: the grades of every old category are gathered, in category order,
                // into "All Grades", and each grade's WeightCategory is renamed to match. For
                // example, old Tests with 3 grades and Homework with 5 give "All Grades" with 8
                // grades, Tests first. The old categories are read before WeightCategories is
                // replaced.
                if (!(bool)checkBoxWeighted.IsChecked)
                {
                    for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; index++)
                        weightCategories[0].Grades.AddRange(App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].Grades);
                    for (int index = 0; index < weightCategories[0].Grades.Count; index++)
                        weightCategories[0].Grades[index].WeightCategory = "All Grades";
                    newClass.WeightCategories = weightCategories;
                }
                else
                {
                    // For each old category, matchedRows holds the index of the new row with exactly the
                    // same name, or -1 if there is none. If two new rows share a name, the later
                    // row wins.
                    int[] matchedRows = new int[App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count];
                    for (int index = 0; index < matchedRows.Length; index++)
                        matchedRows[index] = -1;
                    List<List<Grade>> leftovers = new List<List<Grade>>();
                    // hasMatchedGrades marks which new categories received grades by name match.
                    bool[] hasMatchedGrades = new bool[weightCategories.Count];
                    // Names are matched by comparing the text exactly, case included, between each
                    // old category and every new name box.
                    for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; index++)
                    {
                        for (int index2 = 0; index2 < weights.Count; index2++)
                        {
                            if (weights[index2].Text.Equals(App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].Name))
                            {
                                matchedRows[index] = index2;
                            }
                        }
                    }
                    // Each matched old list is moved whole into its new category, and its grades
                    // keep their labels because the names are equal. Unmatched old lists are
                    // queued in leftovers, in their old order.
                    for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; index++)
                    {
                        if (matchedRows[index] != -1)
                        {
                            weightCategories[matchedRows[index]].Grades = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].Grades;
                            hasMatchedGrades[matchedRows[index]] = true;
                        }
                        else
                            leftovers.Add(App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[index].Grades);
                    }
                    // Leftover lists fill unmatched new categories in order, one list each, and
                    // their grades are relabeled. For example, with old [Tests, Homework] and new
                    // [Tests, Quizzes, Labs], Homework's grades move to Quizzes and Labs stays
                    // empty.
                    for (int index = 0; index < weightCategories.Count; index++)
                    {
                        if (!hasMatchedGrades[index] && leftovers.Count > 0)
                        {
                            for (int index2 = 0; index2 < leftovers[0].Count; index2++)
                                leftovers[0][index2].WeightCategory = weightCategories[index].Name;
                            weightCategories[index].Grades = leftovers[0];
                            leftovers.RemoveAt(0);
                        }
                    }
                    // Leftover lists beyond the unmatched new categories are all added to the end
                    // of the last new category and renamed to it. For example, with old [Tests,
                    // Homework, Labs] and new [Tests, Quizzes], Homework fills Quizzes, then the
                    // Labs grades are added to Quizzes as well. Validation guarantees at least one
                    // new category.
                    for (int index = 0; index < leftovers.Count; index++)
                    {
                        for (int index2 = 0; index2 < leftovers[index].Count; index2++)
                            leftovers[index][index2].WeightCategory = weightCategories[weightCategories.Count - 1].Name;
                        weightCategories[weightCategories.Count - 1].Grades.AddRange(leftovers[index]);
                    }
                    newClass.WeightCategories = weightCategories;
                }
                // App.Data.EditClass receives the position and the updated class. After it
                // returns, the page goes back if there is a page to go back to.
                App.Data.EditClass(year, semester, classIndex, newClass);
                
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();
            }
            catch (Exception exception)
            {
                // Any exception from building the categories or from EditClass lands here. The
                // page stays open with the user's input, and every class name in the semester is
                // listed, one per line, for the report.
                string classes = "";
                for (int index = 0; index < App.Data.Years[year].Semesters[semester].Classes.Count; index++)
                    classes += App.Data.Years[year].Semesters[semester].Classes[index].Name + "\n";
                EmailComposeTask email;
                // A report is composed only if the user picks OK. The email task opens a draft
                // holding the exception text and the class names, and the user still chooses
                // whether to send it.
                if (MessageBox.Show("Failed to save your edited class. Would you like to send the error message to the developer?", "Error", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    email = new EmailComposeTask()
                    {
                        To = "developer@app-support.example",
                        Subject = "Grade Calculator: Error Editing Class",
                        Body = "Grade Calculator failed to edit my class!\n\nError details (0005): " + exception + "\n\nClass Info:\n" + classes
                    };
                    email.Show();
                }
            }
        }

        /// <summary>
        /// Enter in the title moves focus to the credits box.
        /// </summary>
        private void textBoxTitle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                textBoxCredits.Focus();
        }

        /// <summary>
        /// Runs when the title box is first laid out. An empty title takes focus, so a class with
        /// no name invites typing right away.
        /// </summary>
        private void textBoxTitle_Loaded(object sender, RoutedEventArgs e)
        {
            if (textBoxTitle.Text == "")
                textBoxTitle.Focus();
        }

        /// <summary>
        /// Leaves without saving: the typed values are dropped and the stored class stays
        /// unchanged. It uses the same slide-up transition as the back key.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
            NavigationService.GoBack();
        }

        /// <summary>
        /// Enter in the credits box moves focus to the page itself, taking it off the text box.
        /// </summary>
        private void textBoxCredits_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Focus();
        }
    }
}

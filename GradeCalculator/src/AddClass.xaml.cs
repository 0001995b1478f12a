/*
 * Builds, in code, a phone page form for adding a class. The form has a title and credits row, two
 * toggles, an optional list of weight categories and an optional custom letter-grade scale filled
 * in with thirteen rows. Each editable row is a horizontal StackPanel whose controls are also kept
 * in parallel lists by index, so adding or deleting a row must touch every list at the same
 * position. The year and semester come from the navigation query. The save button checks the
 * visible inputs, passes everything to App.Data.AddClass and navigates back, while delete taps
 * slide a row closed through Animate and only then drop it from its panel and lists.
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
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using ClassLibrary;

namespace Grade_Calculator
{
    public partial class AddClass : PhoneApplicationPage
    {
        /// <summary>
        /// Text keyboard scope built in the constructor and shared by the title box, every
        /// weight-name box and every letter box, including rows added later.
        /// </summary>
        private InputScope inputScope;
        /// <summary>
        /// Number keyboard scope, created inside the title panel block of the constructor and then
        /// reused by the credits, percent, range and GPA boxes, so it must exist before any of
        /// those boxes are built.
        /// </summary>
        private InputScope inputScopeNumber;
        /// <summary>
        /// Shows the weight editor; on save its state also decides whether weight rows are checked
        /// and used or a single 100% category is made instead.
        /// </summary>
        private CheckBox checkBoxWeighted;
        /// <summary>
        /// Shows the grade editor; on save it decides whether grade rows are checked and turned
        /// into GradeScale entries, and its value is passed on as the custom-scale flag.
        /// </summary>
        private CheckBox checkBoxGrades;
        /// <summary>
        /// Holds the weight heading panel as child 0 followed by one row per weight, which is why
        /// weight row i sits at child i + 1.
        /// </summary>
        private StackPanel spWeightCategories;
        private Button addWeightCategory;
        private Button addGradeCategory;
        /// <summary>
        /// One theme-dependent image shared as the Source of every delete icon in both editors.
        /// </summary>
        private BitmapImage deleteIcon;
        /// <summary>
        /// Set only by OnNavigatedTo when a year query value is present; otherwise year and
        /// semester are still 0 when the class is saved.
        /// </summary>
        private int year;
        private int semester;
        /// <summary>
        /// Holds the grade heading panel followed by the grade rows; rows are removed from it by
        /// reference, so the heading does not affect how they are found.
        /// </summary>
        private StackPanel spCustomGrades;
        private ProgressIndicator progressIndicator;
        /// <summary>
        /// Enter in the title box moves focus to the credits box, and save reads the two boxes as
        /// the class name and credit count.
        /// </summary>
        private TextBox textBoxTitle, textBoxCredits;

        // Custom Grade Values
        private List<StackPanel> spGrades;
        /// <summary>
        /// These lists are parallel to spGrades: index i in every list belongs to the same visible
        /// grade row, and the save loop reads them together by that index.
        /// </summary>
        private List<TextBox> gradeLetters;
        private List<TextBox> startGrades;
        private List<TextBox> endGrades;
        private List<TextBox> gpas;
        private List<Image> gradeImages;

        // Weight Values
        private List<TextBox> weights;
        /// <summary>
        /// Parallel to weights: entry i of each list is the same weight row, so percents[i] holds
        /// the percent for the name in weights[i] and weightImages[i] deletes that row.
        /// </summary>
        private List<TextBox> percents;
        private List<StackPanel> spWeights;
        private List<Image> weightImages;

        // Extra settings
        private ToggleSwitch toggleGradeRounding;
        /// <summary>
        /// Passed to App.Data.AddClass as the average-versus-sum flag; it starts off, while the
        /// rounding toggle starts on.
        /// </summary>
        private ToggleSwitch toggleGradeAverage;

        /// <summary>
        /// Root panel of the form, placed inside sv so the long grade list can scroll; added rows
        /// go into the editor sub-panels, not directly here.
        /// </summary>
        private StackPanel sp;
        private ScrollViewer sv;

        /// <summary>
        /// Builds the whole form top to bottom in display order: headings, title and credits, the
        /// two toggles, the weight editor, the grade editor, then the thirteen default grade rows.
        /// Both editors start collapsed with their add buttons hidden until their checkbox is
        /// ticked.
        /// </summary>
        public AddClass()
        {
            // Runs first because ApplicationBar and ContentPanel, used below, are set up by it.
            InitializeComponent();

            // In the dark theme the application bar gets a fixed opaque colour; in the light theme
            // it keeps its default.
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
                 ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);
            
            // Set input control
            inputScope = new InputScope();
            // A scope holds a list of names; a single Text entry gives the keyboard a plain text
            // layout.
            InputScopeName sName = new InputScopeName();
            sName.NameValue = InputScopeNameValue.Text;
            inputScope.Names.Add(sName);

            // Add title of class
            sv = new ScrollViewer();
            sp = new StackPanel();

            // Titles to let you know what you're entering
            StackPanel headingLabelPanel = new StackPanel();
            {
                headingLabelPanel.Orientation = Orientation.Horizontal;

                // The left margins line the heading labels up over the title and credits boxes
                // beneath them.
                var title = new TextBlock() { Text = "Title", Margin = new Thickness(12,0,0,0) };
                headingLabelPanel.Children.Add(title);

                var credits = new TextBlock() { Text="Credits", Margin=new Thickness(312, 0, 0, 0) };
                headingLabelPanel.Children.Add(credits);
            }
            sp.Children.Add(headingLabelPanel);

            // Title, Credits text
            StackPanel titlePanel = new StackPanel();
            {
                titlePanel.Orientation = Orientation.Horizontal;

                // The Loaded handler gives the box focus and may show the first-class notice; the
                // KeyDown handler moves on to credits on Enter.
                textBoxTitle = new TextBox() { InputScope = inputScope, Width=350 };
                textBoxTitle.Loaded += new RoutedEventHandler(textBoxTitle_Loaded);
                textBoxTitle.KeyDown += new KeyEventHandler(textBoxTitle_KeyDown);
                titlePanel.Children.Add(textBoxTitle);

                // Number input scope
                inputScopeNumber = new InputScope();
                // Same pattern as the text scope, but with Number so that numeric fields open a
                // number keyboard.
                InputScopeName sNameNum = new InputScopeName();
                sNameNum.NameValue = InputScopeNameValue.Number;
                inputScopeNumber.Names.Add(sNameNum);

                // Credits takes any text here; save parses it as a float and turns down negatives.
                textBoxCredits = new TextBox() { Width = 100, InputScope = inputScopeNumber };
                titlePanel.Children.Add(textBoxCredits);
            }
            sp.Children.Add(titlePanel);

            // Toggle Grade Avg vs Total
            toggleGradeAverage = new ToggleSwitch() { Content = "Average grade totals?", Header = "Average or take the sum of all grades", IsChecked=false, Margin=new Thickness(0,24,0,0) };
            sp.Children.Add(toggleGradeAverage);

            // Toggle Grade Rounding
            toggleGradeRounding = new ToggleSwitch() { Content = "Round grades up?", Header = "Grade Percent Rounding", IsChecked=true };
            // Rounding starts on; its value goes to AddClass as the rounding flag.
            sp.Children.Add(toggleGradeRounding);

            // Weighted Grades, Add Weight Category
            checkBoxWeighted = new CheckBox() { Content = "Weighted Grades?" };
            // Click, not Checked, drives visibility, so the handler reads IsChecked itself.
            checkBoxWeighted.Click += new RoutedEventHandler(checkBoxWeighted_Click);
            sp.Children.Add(checkBoxWeighted);

            // Hidden until Weighted Grades is ticked; hiding it keeps the rows and whatever was
            // typed in them.
            spWeightCategories = new StackPanel() { Visibility = Visibility.Collapsed, Margin=new Thickness(12, 20, 0, 0) };
            StackPanel weightLabelPanel = new StackPanel();
            {
                weightLabelPanel.Orientation = Orientation.Horizontal;

                TextBlock headingWeight = new TextBlock() { Text="Weight Category" };
                weightLabelPanel.Children.Add(headingWeight);

                TextBlock headingPercent = new TextBlock() { Text="Weight %",Margin=new Thickness(138,0,0,0) };
                weightLabelPanel.Children.Add(headingPercent);
            }
            // The label panel goes in before any row, since the weight delete handler treats child
            // 0 as this heading.
            spWeightCategories.Children.Add(weightLabelPanel);

            // Delete bitmap
            deleteIcon = new BitmapImage() { UriSource = (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible ? new Uri("/Images/appbar.delete.rest.png", UriKind.Relative) : new Uri("/Images/appbar.deletelight.rest.png", UriKind.Relative) };

            // The weight editor starts with one blank row, index 0 in all four lists.
            weights = new List<TextBox>();
            percents = new List<TextBox>();
            spWeights = new List<StackPanel>();
            weightImages = new List<Image>();
            spWeights.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                weights.Add(new TextBox() { Margin = new Thickness(-12, 0, 0, 12), Width = 280, InputScope = inputScope });
                // Enter in a name box jumps to the percent box at the same index.
                weights[0].KeyDown += new KeyEventHandler(weights_KeyDown);
                spWeights[0].Children.Add(weights[0]);

                percents.Add(new TextBox() { Width = 100, Margin = new Thickness(12, 0, 0, 12), InputScope = inputScopeNumber });
                spWeights[0].Children.Add(percents[0]);

                // The delete icon finds its row again through its own index in weightImages.
                weightImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 10) });
                weightImages[0].Tap += new EventHandler<GestureEventArgs>(weightImages_Tap);
                spWeights[0].Children.Add(weightImages[0]);

            spWeightCategories.Children.Add(spWeights[0]);

            sp.Children.Add(spWeightCategories);

            // Shown and hidden together with spWeightCategories by checkBoxWeighted_Click.
            addWeightCategory = new Button() { Content = "Add Weight Category", Visibility = Visibility.Collapsed };
            addWeightCategory.Click += new RoutedEventHandler(addWeightCategory_Click);
            sp.Children.Add(addWeightCategory);

            // Custom Grade Scale
            // Checkbox for custom grade scale, then hidden grade scale stackpanel
            checkBoxGrades = new CheckBox() { Content = "Custom Grade/GPA Intervals?" };
            // Ticking shows the grade rows and the add button; unticking hides them but keeps the
            // rows, which save then ignores.
            checkBoxGrades.Click += new RoutedEventHandler(checkBoxGrades_Click);
            sp.Children.Add(checkBoxGrades);

            // Collapsed by default, so the thirteen default rows exist but stay hidden until the
            // box is ticked.
            spCustomGrades = new StackPanel() { Visibility = Visibility.Collapsed };
            StackPanel customGradeLabelPanel = new StackPanel();
            {
                customGradeLabelPanel.Orientation = Orientation.Horizontal;

                TextBlock headingWeight = new TextBlock() { Text="Letter", Margin=new Thickness(12,0,0,0) };
                customGradeLabelPanel.Children.Add(headingWeight);

                TextBlock headingPercent = new TextBlock() { Text="From   -    To", Margin=new Thickness(58,0,0,0) };
                customGradeLabelPanel.Children.Add(headingPercent);

                TextBlock headingGpa = new TextBlock() { Text="GPA", Margin=new Thickness(88,0,0,0) };
                customGradeLabelPanel.Children.Add(headingGpa);
            }
            // The heading goes in before the rows so it stays at the top.
            spCustomGrades.Children.Add(customGradeLabelPanel);

            sp.Children.Add(spCustomGrades);

            addGradeCategory = new Button() { Content = "Add Grade Category", Visibility = Visibility.Collapsed };
            addGradeCategory.Click += new RoutedEventHandler(addGradeCategory_Click);
            sp.Children.Add(addGradeCategory);

            // The scroll viewer wraps the entire form, and addGradeCategory_Click passes it to the
            // open animation.
            sv.Content = sp;
            // ContentPanel comes from the page markup; the scroll viewer is its only child added
            // here.
            ContentPanel.Children.Add(sv);

            // DEFAULT: With all the structure above, add some default grades
            gradeImages = new List<Image>();
            // These lists start empty, and each default row below adds one entry to each of them
            // and to spGrades, keeping all six the same length.
            gpas = new List<TextBox>();
            spGrades = new List<StackPanel>();
            startGrades = new List<TextBox>();
            endGrades = new List<TextBox>();
            gradeLetters = new List<TextBox>();
            // Each default row follows the same steps: add a panel, then the letter, start, end,
            // GPA and delete icon, each appended to its list and to the newest panel through Count
            // - 1, then add the panel to spCustomGrades.
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width=80, InputScope=inputScope, Text="A+" });
                spGrades[spGrades.Count-1].Children.Add(gradeLetters[gradeLetters.Count-1]);

                // Start and end are integer bounds, and each row ends one below the start of the
                // row above: A+ covers 97 to 100 and A covers 93 to 96.
                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="97", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(startGrades[startGrades.Count-1]);

                endGrades.Add(new TextBox() { Width = 80, InputScope=inputScopeNumber, Text="100", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count - 1]);

                // A+ GPA
                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="4.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count - 1]);

                // Garbage can
                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);
                
                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            
            // A
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal }); 

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="A" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                // 93 is below the previous start of 97, which is what the save check asks of every
                // row after the first.
                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="93", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count-1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="96", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count-1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="4.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count-1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count-1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);



            // A-
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="A-" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="90", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="92", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="4.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count-1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            // B+
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="B+" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="87", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="89", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count - 1]);

                // Default GPAs step down by letter band rather than by plus or minus: A+ to A-
                // share 4.0, B+ to B- share 3.0, and so on down to 1.0 for the D band.
                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="3.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count-1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            // B
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="B" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="83", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="86", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="3.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count-1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            // B-
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="B-" }); 
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="80", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(startGrades[startGrades.Count-1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="82", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(endGrades[endGrades.Count-1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="3.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count-1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            // C+
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="C+" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="77", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="79", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="2.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count-1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count-1]);


            // C
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="C" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="73", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count-1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="76", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count-1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="2.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);
                
                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count-1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);


            
            // C-
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="C-" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="70", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count-1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="72", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count-1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="2.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);


            // D+
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="D+" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="67", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="69", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="1.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);


            // D
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="D" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="63", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="66", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="1.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
            

            // D-
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="D-" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="60", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="62", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="1.0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
            

            // F
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

                gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope, Text="F" });
                spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

                // The last default row starts at 0, so the default bands reach all the way down,
                // and F gets a GPA of 0.
                startGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

                endGrades.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="59", Margin=new Thickness(10,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(endGrades[endGrades.Count - 1]);

                gpas.Add(new TextBox() { Width=80, InputScope=inputScopeNumber, Text="0", Margin=new Thickness(30,0,0,0) });
                spGrades[spGrades.Count - 1].Children.Add(gpas[gpas.Count - 1]);

                gradeImages.Add(new Image() { Source=deleteIcon, Margin=new Thickness(0, 0, 0, 5) });
                gradeImages[gradeImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
                spGrades[spGrades.Count - 1].Children.Add(gradeImages[gradeImages.Count - 1]);

                spCustomGrades.Children.Add(spGrades[spGrades.Count - 1]);
        }

        /// <summary>
        /// Moves focus from a weight name to the percent box on the same row, found from the
        /// sender's index in weights; this depends on weights and percents staying parallel.
        /// </summary>
        private void weights_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                percents[weights.IndexOf(sender as TextBox)].Focus();
        }

        /// <summary>
        /// Slides the tapped row closed first, then removes it from spCustomGrades and from all six
        /// parallel lists at one index so that they stay aligned.
        /// </summary>
        private void gradeDelete_Tap(object sender, GestureEventArgs e)
        {
            // The index comes from the tapped delete image, not from the row panel.
            int index = gradeImages.IndexOf(sender as Image);

            // A new Animate is made for each tap, so each deletion has its own CloseCompleted
            // handler.
            Animate a = new Animate();
            a.SlideClosed(spGrades[index], 200);
            // The lists are only trimmed after the slide animation completes, so the row stays in
            // the lists while it is still visible. Its index is looked up again then, as a row
            // deleted meanwhile shifts the lists; a row already removed is left alone.
            a.CloseCompleted += delegate(object a_sender, EventArgs a_e)
            {
                index = gradeImages.IndexOf(sender as Image);
                if (index < 0)
                    return;
                spCustomGrades.Children.Remove(spGrades[index]);
                // All six lists drop the same index together; leaving one out would pair later
                // rows' letters with other rows' ranges or GPAs.
                spGrades.RemoveAt(index);
                gradeImages.RemoveAt(index);
                startGrades.RemoveAt(index);
                endGrades.RemoveAt(index);
                gpas.RemoveAt(index);
                gradeLetters.RemoveAt(index);
            };
        }

        /// <summary>
        /// Reads year and semester from the single year query value. The year is the text before
        /// the first 's' and the semester is the text after the first '='; a value of "2s=1" gives
        /// year 2 and semester 1. If either character is missing, or a piece is not an integer,
        /// Substring or int.Parse throws. With no year value both fields stay 0.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            string value;

            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                year = int.Parse(value.Substring(0, value.IndexOf('s')));
                semester = int.Parse(value.Substring(value.IndexOf('=') + 1));
            }
        }

        /// <summary>
        /// Only sets the slide-up out transition; the back navigation itself is not cancelled.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
        }

        /// <summary>
        /// Adds a blank grade row at the bottom with the same control order as the default rows,
        /// updating all six lists together, then animates it open with the scroll viewer passed
        /// along. Its image gets an explicit Height of 48, which the default rows do not set. A
        /// blank new row fails save checks until its letter, start, end and GPA are filled in.
        /// </summary>
        private void addGradeCategory_Click(object sender, RoutedEventArgs e)
        {
            spGrades.Add(new StackPanel() { Orientation = Orientation.Horizontal });

            gradeLetters.Add(new TextBox() { Width = 80, InputScope = inputScope });
            spGrades[spGrades.Count - 1].Children.Add(gradeLetters[gradeLetters.Count - 1]);

            startGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(30, 0, 0, 0) });
            spGrades[spGrades.Count - 1].Children.Add(startGrades[startGrades.Count - 1]);

            endGrades.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(10, 0, 0, 0) });
            spGrades.Last().Children.Add(endGrades[endGrades.Count - 1]);

            gpas.Add(new TextBox() { Width = 80, InputScope = inputScopeNumber, Margin = new Thickness(30, 0, 0, 0) });
            spGrades.Last().Children.Add(gpas[gpas.Count - 1]);

            gradeImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 5), Height = 48 });
            gradeImages.Last().Tap += new EventHandler<GestureEventArgs>(gradeDelete_Tap);
            spGrades.Last().Children.Add(gradeImages[gradeImages.Count - 1]);

            spCustomGrades.Children.Add(spGrades.Last());

            Animate a = new Animate();


            a.SlideOpen(spGrades.Last(), sv, 72, 200);
        }

        /// <summary>
        /// Shows or hides the grade rows and the add button together; IsChecked is compared with
        /// true because it is a nullable bool.
        /// </summary>
        private void checkBoxGrades_Click(object sender, RoutedEventArgs e)
        {
            if (checkBoxGrades.IsChecked == true)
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
        /// Adds a blank weight row shaped like the first row built in the constructor, keeps the
        /// four lists parallel, and puts focus in the new name box. The row goes after the heading,
        /// so list index i is child i + 1 of spWeightCategories.
        /// </summary>
        private void addWeightCategory_Click(object sender, RoutedEventArgs e)
        {
            spWeights.Add(new StackPanel() { Orientation = Orientation.Horizontal });

            weights.Add(new TextBox() { Width = 280, Margin = new Thickness(-12, 0, 0, 12), InputScope = inputScope });
            weights[weights.Count-1].KeyDown += new KeyEventHandler(weights_KeyDown);
            spWeights[spWeights.Count - 1].Children.Add(weights[weights.Count - 1]);

            percents.Add(new TextBox() { Width = 100, Margin = new Thickness(12, 0, 0, 12), InputScope = inputScopeNumber });
            spWeights[spWeights.Count - 1].Children.Add(percents[percents.Count - 1]);

            weightImages.Add(new Image() { Source = deleteIcon, Margin = new Thickness(0, 0, 0, 10) });
            weightImages[weightImages.Count - 1].Tap += new EventHandler<GestureEventArgs>(weightImages_Tap);
            spWeights[spWeights.Count - 1].Children.Add(weightImages[weightImages.Count - 1]);

            spWeightCategories.Children.Add(spWeights[spWeights.Count - 1]);

            weights[weights.Count - 1].Focus();
        }

        /// <summary>
        /// Slides the tapped weight row closed, then removes it. The panel is found as child index
        /// + 1 because child 0 of spWeightCategories is the heading: for the first row, index 0,
        /// that is child 1.
        /// </summary>
        private void weightImages_Tap(object sender, GestureEventArgs e)
        {
            int index = weightImages.IndexOf(sender as Image);

            Animate a = new Animate();
            a.SlideClosed((StackPanel)spWeightCategories.Children[index + 1],200);
            a.CloseCompleted += delegate(object a_sender, EventArgs a_e)
            {
                // The same index + 1 offset is used when removing, and the four parallel lists
                // drop the same index so that row i still means the same name, percent and delete
                // icon everywhere. The index is looked up again, as a row deleted during the
                // animation shifts the rows; a row already removed is left alone.
                index = weightImages.IndexOf(sender as Image);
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
        /// When ticked, shows the editor and add button, and focuses the first name box only if a
        /// row exists and its name is empty, so a filled name or an editor with no rows gets no
        /// focus.
        /// </summary>
        private void checkBoxWeighted_Click(object sender, RoutedEventArgs e)
        {
            if (checkBoxWeighted.IsChecked == true)
            {
                addWeightCategory.Visibility = Visibility.Visible;
                spWeightCategories.Visibility = Visibility.Visible;

                // Focus on the first weight name if it's blank
                if (weights.Count > 0 && weights[0].Text.Equals(""))
                    weights[0].Focus();
            }
            else
            {
                addWeightCategory.Visibility = Visibility.Collapsed;
                spWeightCategories.Visibility = Visibility.Collapsed;
            }
        }
        
        private void showMessage(int location)
        {
            MessageBox.Show("Custom grade intervals must be integers. Grades will automatically round up, so that an 89.6% will be considered a 90%. Check the interval at location " + location, "Error", MessageBoxButton.OK);
        }

        private void showGradeSameMessage(int location)
        {
            MessageBox.Show("Custom grade intervals must start at percentages higher than the last.\n\nEx: 90% to 92%\n     87% to 89%\n\nCheck location " + location, "Error", MessageBoxButton.OK);
        }

        private void showGradeLessMessage(int location)
        {
            MessageBox.Show("Custom grade interval end point must be greater than or equal to the start point.\n\nEx: 90% to 92%\n\nCheck location " + location, "Error", MessageBoxButton.OK);
        }

        private void showGpaMessage(int location)
        {
            MessageBox.Show("Custom GPA intervals must be a positive number like \"4.25\". Check location " + location, "Error", MessageBoxButton.OK);
        }

        /// <summary>
        /// Checks in a fixed order: title, credits, then grade rows if custom grades are ticked,
        /// then weight rows if weighted, stopping at the first failure with a message box. Only
        /// when every check passes are the GradeScale and WeightCategory lists built and handed to
        /// App.Data.AddClass, after which the page navigates back. Numbers parsed during the checks
        /// are reused when building, so both phases must walk the rows in the same order.
        /// </summary>
        private void appBarSave_Click(object sender, EventArgs e)
        {
            // Check name is not blank
            if (textBoxTitle.Text.Equals(""))
            {
                MessageBox.Show("You must enter a title!", "No Title", MessageBoxButton.OK);
                return;
            }

            // If credits are given, they must be a non-negative number
            float credits = -1;
            // A blank credits box leaves credits at -1, and AddClass receives that value; any
            // entered value must parse as a float and be at least 0, so 0 is accepted.
            if (textBoxCredits.Text.Equals("") == false)
            {
                if (float.TryParse(textBoxCredits.Text, out credits) == false || credits < 0)
                {
                    MessageBox.Show("Your value for credits must be a number greater than zero (decimals are fine, you can also leave it blank)", "Error", MessageBoxButton.OK);
                    return;
                }
            }
            
            // Check custom grade scale is not blank
            List<float> startGradesList = new List<float>();
            // Filled during the checks with one entry per grade row, then read again by index when
            // the GradeScale list is built.
            List<float> endGradesList = new List<float>();
            List<float> gpasList = new List<float>();
            // Shared out target for every TryParse below; after each parse it holds only the
            // latest value.
            float result;
            if (checkBoxGrades.IsChecked == true)
            {
                // Check grade scale is not empty
                if (startGrades.Count < 1)
                {
                    MessageBox.Show("You must have at least one custom grade scale if you are going to use custom grades! Otherwise, just uncheck the Custom Grade Scale box.", "Custom Grade Scale", MessageBoxButton.OK);
                    return;
                }

                // Iterate through custom grade scale and ensure each value is valid and appropriate for the scale
                for (int i = 0; i < startGrades.Count; i++)
                {
                    // Check they are given a letter grade
                    if (gradeLetters[i].Text.Equals(""))
                    {
                        MessageBox.Show("Each custom grading scale must have a corresponding letter grade!", "Error", MessageBoxButton.OK);
                        return;
                    }

                    // Check if it is a valid number
                    if (float.TryParse(startGrades[i].Text, out result) == false)
                    {
                        MessageBox.Show("Your custom grading scale values must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    else
                    {
                        // startGradesList grows by exactly one entry per row before this comparison, so
                        // startGradesList[i - 1] is always the previous row's start.
                        startGradesList.Add(result);
                    }

                    // Check that grades are listed from most to least for the grade percent
                    if (i > 0 && result >= startGradesList[i - 1])
                    {
                        // Starts must strictly decrease from row to row: 97 then 93 passes, while
                        // 93 then 93, or 93 then 95, stops here.
                        MessageBox.Show("Each starting grade percent must be less than the previous grade!", "Grade Percents", MessageBoxButton.OK);
                        return;
                    }
                    


                    // Check if it is a valid number
                    if (float.TryParse(endGrades[i].Text, out result) == false)
                    {
                        MessageBox.Show("Your custom grading scale values must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    else
                    {
                        // Each parsed end is added at the same index as its row's start, so
                        // endGradesList[i] pairs with startGradesList[i].
                        endGradesList.Add(result);
                    }



                    // Check if it is a valid number
                    if (float.TryParse(gpas[i].Text, out result) == false)
                    {
                        MessageBox.Show("GPA values in your custom grading scale must be valid numbers! (Decimals are okay)", "Error", MessageBoxButton.OK);
                        return;
                    }
                    else
                    {
                        // gpasList gets one entry per row, matching the start and end lists by
                        // index.
                        gpasList.Add(result);
                    }

                }
            }

            // Check weights are not blank and are within a valid range [0,100], including decimals
            List<float> weightsScore = new List<float>();
            // weightsScore stays empty unless weighting is ticked; then it gets one percent per
            // row in row order, which the weight list built later reads by the same index.
            if (checkBoxWeighted.IsChecked == true)
            {
                // Check weights are not empty
                if (weights.Count < 1)
                {
                    MessageBox.Show("You must have at least one weight category if you are using custom weight categories! Otherwise, uncheck the Custom Weight Categories box.", "Custom Weight Categories", MessageBoxButton.OK);
                    return;
                }

                // Check weights are in valid ranges [0,100]
                for (int i = 0; i < weights.Count; i++)
                {
                    // Check the weight has a name
                    if (weights[i].Text.Equals(""))
                    {
                        // The spot number in this message and in the percent messages is the
                        // zero-based loop index, so the first row is spot 0.
                        MessageBox.Show("Each weight category must have a name! Check spot " + i + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }

                    // Check a valid number was entered
                    if (float.TryParse(percents[i].Text, out result) == false)
                    {
                        MessageBox.Show("You must enter a valid number between 0 and 100 for each weight category percent! For 5%, simply type \"5\". Decimals like 20.25 are OK. Check spot " + i + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }

                    // Check it is within the range
                    if (result < 0 || result > 100)
                    {
                        // Bounds are inclusive, so 0 and 100 both pass; a single row of 100 also
                        // meets the total check.
                        MessageBox.Show("You must enter a valid number between 0 and 100 for each weight category percent! For 5%, simply type \"5\". Decimals like 20.25 are OK. Check spot " + i + ".", "Weight Categories", MessageBoxButton.OK);
                        return;
                    }
                    else
                        weightsScore.Add(result);
                }

                // Check weights add up
                float totalWeights = 0;
                // Sums the accepted percents; the float total may carry small error, which the
                // rounding below absorbs.
                for (int i = 0; i < weightsScore.Count; i++)
                    totalWeights += weightsScore[i];

                // The total, rounded past float error, must be 100. For example, 25 + 25 + 50
                // passes, while entering 0.25 for each fails, which is what the message warns about.
                if (Math.Round(totalWeights, 3) != 100)
                {
                    // With rounding to three places, 33.333 three times totals 99.999 and stops
                    // here, while 33.333, 33.333 and 33.334 round to 100 and pass.
                    MessageBox.Show("Your weight category percents must add up to 100% exactly! Remember, enter 25% as \"25\", not \"0.25\"", "Weight Categories", MessageBoxButton.OK);
                    return;
                }
            } // end weights list



            // OTHER OPTIONS
            // Make grade scale structures

            List<GradeScale> grades = new List<GradeScale>();
            if (checkBoxGrades.IsChecked == true)
            {
                // This relies on the validation loop above having filled startGradesList, endGradesList and
                // gpasList with one entry per row. Both blocks run only under the same checkbox
                // state.
                for (int i = 0; i < startGrades.Count; i++)
                    grades.Add(new GradeScale() { LetterGrade = gradeLetters[i].Text, GPA = gpasList[i], StartGrade = startGradesList[i], EndGrade = endGradesList[i] });
            }

            // Create weights list
            List<WeightCategory> weightsList = new List<WeightCategory>();
            // Without weighting, one category named All Grades at 100% is made, so the class
            // always gets at least one category; each category starts with an empty grade list.
            if (checkBoxWeighted.IsChecked == false)
                weightsList.Add(new WeightCategory() { Name = "All Grades", WeightPercent = 100, Grades = new List<Grade>() });
            else
            {
                // With weighting, one category per row in order, taking the name text and the
                // percent that was already checked.
                for (int i = 0; i < weightsScore.Count; i++)
                {
                    weightsList.Add(new WeightCategory() { Name = weights[i].Text, WeightPercent = weightsScore[i], Grades = new List<Grade>() });
                }
            }


            // The custom-grade flag is the checkbox state, so when it is unticked the grades list
            // is empty and the flag is false; credits is -1 if left blank, and year and semester
            // come from OnNavigatedTo.
            App.Data.AddClass(year, semester, textBoxTitle.Text, credits, grades, checkBoxGrades.IsChecked.Value, toggleGradeAverage.IsChecked.Value, toggleGradeRounding.IsChecked.Value, weightsList);
            // Goes back to the previous page only after the class has been added.
            NavigationService.GoBack();
        }

        /// <summary>
        /// Enter in the title moves focus to credits, as weights_KeyDown does within weight rows.
        /// </summary>
        private void textBoxTitle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                textBoxCredits.Focus();
        }

        /// <summary>
        /// Runs when the title box loads: focuses it if empty, and while FirstClass is set shows a
        /// notice about the editable options. The flag in App.Data.StorageItems is cleared only
        /// when the message box returns OK, so the notice keeps appearing until then.
        /// </summary>
        void textBoxTitle_Loaded(object sender, RoutedEventArgs e)
        {
            if (textBoxTitle.Text == "")
                textBoxTitle.Focus();
            if (App.Data.StorageItems.FirstClass)
            {
                if (MessageBox.Show("You're about to add your first class. You can completely edit the grade scale, enable averaging grades vs summing them, etc!", "Add Class", MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    App.Data.StorageItems.FirstClass = false;
                }
            }
        }

        /// <summary>
        /// App bar button that sets the same slide-up out transition as the hardware back key and
        /// then goes back without saving anything.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
            NavigationService.GoBack();
        }
    }

}

/*
 * Edits one stored grade on a Windows Phone page. The year, semester and class indexes come from
 * the navigation query string, and the grade to edit comes from App.Data.StorageItems.StoredGrade.
 * The text boxes start with that grade's values, and a percentage updates as the user types. When
 * the class has weight categories other than a single "All Grades" one, a popup list lets the user
 * pick a category, which sets weightIndex. OK sends the edited fields and category to
 * App.Data.EditGrade and navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ClassLibrary;

namespace Grade_Calculator
{
    public partial class EditGrade : PhoneApplicationPage
    {

        private int year, semester, classIndex, weightIndex;
        private double grade, total;
        private ListBox lbWeights;
        /// <summary>
        /// Read once, when the page is constructed, so it holds whatever StoredGrade referred to at
        /// that moment.
        /// </summary>
        private Grade gradeItem = App.Data.StorageItems.StoredGrade;
        private Popup popupWeights = new Popup();


        public EditGrade()
        {
            InitializeComponent();

            if ((Visibility)App.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
            {
                this.ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value = "";
            if (this.NavigationContext.QueryString.TryGetValue("year", out value))
            {
                // The value packs three indexes: year is the text before the first 's', semester
                // sits between the first '=' and the first 'c', and class follows the last '='.
                // For example, "2semester=1class=3" gives 2, 1 and 3. Without the key, all three
                // stay 0.
                year = Int32.Parse(value.Substring(0, value.IndexOf('s')));
                semester = Int32.Parse(value.Substring(value.IndexOf('=') + 1, value.IndexOf('c') - value.IndexOf('=') - 1));
                classIndex = Int32.Parse(value.Substring(value.LastIndexOf('=') + 1));
            }

            // Starting category for the picker label and for the save, unless the user picks
            // another.
            weightIndex = App.Data.LocateGradeWeightCategory(year, semester, classIndex, gradeItem);
            
            textBoxTitle.Text = gradeItem.Name;
            textBoxDetails.Text = gradeItem.Details;
            // A stored grade of -1 means no grade received yet and shows as an empty box. Saving
            // maps an empty box back to -1.
            textBoxGrade.Text = gradeItem.GradeReceived == -1 ? "" : gradeItem.GradeReceived.ToString();
            textBoxTotal.Text = gradeItem.GradeTotal.ToString();
            total = gradeItem.GradeTotal;
            // Runs the key-up handler once so the percentage shows on arrival. The handler ignores
            // its arguments, so nulls are passed.
            textBoxGrade_KeyUp(null, null);

            // The picker appears unless the class has exactly one category named "All Grades".
            // When there is at most one category, entry 0 is read, so the class needs at least
            // one.
            if (App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count > 1 ||
                !App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[0].Name.Equals("All Grades"))
            {
                // Replaces the field's initial Popup. In the else branch that empty Popup stays,
                // so OnBackKeyPress can still read IsOpen.
                popupWeights = new Popup
                {
                    Width = 480,
                    Height = 800,
                };

                lbWeights = new ListBox()
                {
                    Width = 480,
                    Height = 800,
                    Background = (Brush)this.Resources["PhoneChromeBrush"],
                };
                lbWeights.SelectionChanged += new SelectionChangedEventHandler(lbWeights_SelectionChanged);

                // Item 0 is this header, and items 1..n hold categories 0..n-1. A list index is
                // therefore one more than its category index, which the selection handler relies
                // on.
                TextBlock name = new TextBlock()
                {
                    Text = "SELECT WEIGHT CATEGORY",
                    Style = (Style)this.Resources["PhoneTextNormalStyle"],
                    Margin = new Thickness(20, 50, 0, 0),
                    FontWeight = FontWeights.Bold,
                };

                lbWeights.Items.Add(name);

                // Category 0 goes in separately so it gets a larger top margin than the rest.
                TextBlock blank = new TextBlock()
                {
                    Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[0].Name,
                    Style = (Style)this.Resources["PhoneTextExtraLargeStyle"],
                    Margin = new Thickness(20, 20, 0, 18),
                };
                lbWeights.Items.Add(blank);

                for (int i = 1; i < App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories.Count; i++)
                {
                    TextBlock tb = new TextBlock()
                    {
                        Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[i].Name,
                        Style = (Style)this.Resources["PhoneTextExtraLargeStyle"],
                        Margin = new Thickness(20, 18, 0, 18),

                    };

                    lbWeights.Items.Add(tb);
                }

                // Count - 2 is the last category's index: with 3 categories, the list holds 4
                // items, so this reads category 2. The copy replaces list item 3 with a larger
                // bottom margin. With a single category the loop adds nothing, so item 1 is
                // replaced.
                blank = new TextBlock()
                {
                    Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[lbWeights.Items.Count - 2].Name,
                    Style = (Style)this.Resources["PhoneTextExtraLargeStyle"],
                    Margin = new Thickness(20, 18, 0, 50),
                };
                lbWeights.Items[lbWeights.Items.Count - 1] = blank;

                popupWeights.Child = lbWeights;
                tbWeight.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Name;
            }
            else
            {
                spWeightPicker.Visibility = Visibility.Collapsed;
                textBlockWeight.Visibility = Visibility.Collapsed;
            }            
        }

        void lbWeights_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 comes from clearing the selection, and index 0 is the header. Both are
            // ignored, and a selected header is cleared.
            if (lbWeights.SelectedIndex < 1)
            {
                if (lbWeights.SelectedIndex == 0)
                    lbWeights.SelectedIndex = -1;
                return;
            }

            weightIndex = lbWeights.SelectedIndex - 1;
            // Clearing the selection lets the same category fire SelectionChanged again later. The
            // event that results sees -1 and returns early.
            lbWeights.SelectedIndex = -1;
            tbWeight.Text = App.Data.Years[year].Semesters[semester].Classes[classIndex].WeightCategories[weightIndex].Name;
            ClosePopup();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the picker is open, Back closes it and stays on the page.
            if (popupWeights.IsOpen)
            {
                ClosePopup();
                e.Cancel = true;
            }
            else
                TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);

        }

        private void textBoxTitle_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves to the details box only if it is empty; otherwise focus goes to the
            // page, off the text boxes.
            if (e.Key == Key.Enter)
            {
                if (textBoxDetails.Text.Equals(""))
                {
                    textBoxDetails.Focus();
                    return;
                }

                this.Focus();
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
        /// The percentage is grade / total, using 100 when the total box is empty. For example, 45
        /// of 50 gives 0.9, formatted with "P" as 90.00 %. A failed parse leaves grade at 0. The
        /// total field is reused from the last parse, not re-read here.
        /// </summary>
        private void textBoxGrade_KeyUp(object sender, KeyEventArgs e)
        {
            if (textBoxTotal.Text.Equals(""))
            {
                double.TryParse(textBoxGrade.Text, out grade);
                textBlockGrade.Text = (grade / 100).ToString("P");
            }
            else
            {
                double.TryParse(textBoxGrade.Text, out grade);
                textBlockGrade.Text = (grade / total).ToString("P");
            }
        }

        private void textBoxTotal_KeyUp(object sender, KeyEventArgs e)
        {
            // An empty total shows grade out of 100 but leaves the total field at its last parsed
            // value. The OK handler sets it to 100 when saving.
            if (textBoxTotal.Text.Equals(""))
            {
                textBlockGrade.Text = (grade / 100).ToString("P");
            }
            else
            {
                double.TryParse(textBoxTotal.Text, out total);
                textBlockGrade.Text = (grade / total).ToString("P");
            }
        }

        private void appBarCancelButton_Click(object sender, EventArgs e)
        {
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void appBarOkButton_Click(object sender, EventArgs e)
        {
            if (textBoxTitle.Text.Equals(""))
            {
                MessageBox.Show("You must enter a title!", "No Title", MessageBoxButton.OK);
                return;
            }
            
            // Empty boxes save as the defaults: a total of 100 and the -1 "no grade" marker.
            if (textBoxTotal.Text.Equals(""))
                total = 100;
            if (textBoxGrade.Text.Equals(""))
                grade = -1;

            App.Data.EditGrade(year, semester, classIndex, weightIndex, gradeItem, textBoxTitle.Text, textBoxDetails.Text, grade, total);
            this.NavigationService.GoBack();
        }

        private void spWeightPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            OpenPopup();
        }

        /// <summary>
        /// Hiding the app bar and the system tray leaves the 480×800 list to cover the page while
        /// it swivels in.
        /// </summary>
        private void OpenPopup()
        {
            if (!popupWeights.IsOpen)
            {
                popupWeights.IsOpen = true;
                this.ApplicationBar.IsVisible = false;
                SystemTray.IsVisible = false;

                SwivelTransition t = new SwivelTransition();
                t.Mode = SwivelTransitionMode.ForwardIn;
                ITransition transition = t.GetTransition(lbWeights);
                transition.Completed += (object e, EventArgs p) =>
                {
                    transition.Stop();
                };
                transition.Begin();
            }
        }

        /// <summary>
        /// IsOpen turns false only when the swivel-out completes, so the list stays visible while
        /// it animates. The tray and app bar come back at once.
        /// </summary>
        private void ClosePopup()
        {
            if (popupWeights.IsOpen)
            {
                SwivelTransition t = new SwivelTransition();
                t.Mode = SwivelTransitionMode.ForwardOut;
                ITransition transition = t.GetTransition(lbWeights);
                transition.Completed += (object e, EventArgs p) =>
                {
                    popupWeights.IsOpen = false;
                    transition.Stop();
                };
                transition.Begin();
                SystemTray.IsVisible = true;
                this.ApplicationBar.IsVisible = true;
            }
        }
    }
}

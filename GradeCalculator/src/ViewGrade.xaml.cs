/*
 * Shows a single grade read from App.Data.StorageItems.StoredGrade, along with the year, semester
 * and class indexes parsed from the combined "year" query value. The edit and delete actions use
 * those indexes. The "dropped" marker is toggled with an animation and changes only the display
 * while the page is open. OnNavigatingFrom writes it back through ChangeDropGrade when it differs
 * from item.IsDropGrade. The constructor picks the app bar colour and the link brush by theme.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace Grade_Calculator
{
    public partial class ViewGrade : PhoneApplicationPage
    {
        public ViewGrade()
        {
            InitializeComponent();

            // When this theme resource is Visible, the dark theme is active and lighter link text
            // is used.
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
            {
                ApplicationBar.BackgroundColor = Color.FromArgb(255, 24, 28, 54);
                link = new SolidColorBrush(Color.FromArgb(255, 200, 200, 225));
            }
            else
                link = new SolidColorBrush(Color.FromArgb(255, 56, 64, 93));
        }

        int year, semester, classIndex;
        ClassLibrary.Grade item;

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string value="";
            if (NavigationContext.QueryString.TryGetValue("year", out value))
            {
                year = int.Parse(value.Substring(0, value.IndexOf('s')));
                // For "1semester=2class=3", the first 's' is at 1, giving year "1". The first '='
                // is at 9 and the 'c' is at 11, giving a length of 1 for semester "2". The text
                // after the last '=' gives class "3".
                semester = int.Parse(value.Substring(value.IndexOf('=') + 1, value.IndexOf('c') - value.IndexOf('=') - 1));
                classIndex = int.Parse(value.Substring(value.LastIndexOf('=') + 1));
                // The grade object comes from shared storage, not from the indexes, so the calling
                // page must set StoredGrade before navigating here.
                item = App.Data.StorageItems.StoredGrade;
                gradeTitle.Text = item.Name;
                gradeWeightCategory.Text = item.WeightCategory;
                // A GradeReceived of -1 means no mark yet. Otherwise the "#0.##%" format shows
                // 0.875 as "87.5%", followed by received/total.
                if (item.GradeReceived != -1)
                    gradePercent.Text = item.GradePercent.ToString("#0.##%") + "    " + item.GradeReceived.ToString() + "/" + item.GradeTotal.ToString();
                else
                    gradePercent.Text = "NONE    --/" + item.GradeTotal.ToString();
                if (item.IsDropGrade)
                    textBlockDropped.Visibility = Visibility.Visible;
                // The details text is added to the paragraph with the theme's link brush.
                ClassLibrary.Hyperlinks.AddText(detailsParagraph, item.Details, link);
            }
        }

        private void appBarEdit_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/EditGrade.xaml?year=" + year + "semester=" + semester + "class=" + classIndex, UriKind.Relative));
        }

        private void appBarDelete_Click(object sender, EventArgs e)
        {
            // Deletion passes the grade object itself along with the three indexes.
            App.Data.DeleteGrade(year, semester, classIndex, item);
            TransitionService.SetNavigationOutTransition(this, App.navOutSlideUp);
            NavigationService.GoBack();
        }

        SolidColorBrush link;

        private void appBarIgnore_Click(object sender, EventArgs e)
        {

            // The visibility of the marker is the page's only record of the toggled drop state.
            if (textBlockDropped.Visibility == Visibility.Visible)
            {
                SlideTransition sld = new SlideTransition();
                sld.Mode = SlideTransitionMode.SlideDownFadeOut;
            
                ITransition trans = sld.GetTransition(textBlockDropped);
                trans.Completed += delegate
                {
                    // The marker is collapsed only after the fade-out completes, so the animation
                    // is visible.
                    trans.Stop();
                    textBlockDropped.Visibility = Visibility.Collapsed;
                };
                trans.Begin();
            }
            else
            {
                // The marker must be visible before the fade-in starts, or the animation would not
                // be seen.
                textBlockDropped.Visibility = Visibility.Visible;
                SlideTransition sld = new SlideTransition();
                sld.Mode = SlideTransitionMode.SlideDownFadeIn;

                ITransition trans = sld.GetTransition(textBlockDropped);
                trans.Completed += delegate
                {
                    trans.Stop();
                };
                trans.Begin(); 
            }
            

        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Only the final state is compared, so any number of toggles leads to at most one
            // ChangeDropGrade call when leaving the page.
            if (item.IsDropGrade != (textBlockDropped.Visibility == Visibility.Visible))
                App.Data.ChangeDropGrade(year, semester, classIndex, item, textBlockDropped.Visibility == Visibility.Visible);
        }
    }
}

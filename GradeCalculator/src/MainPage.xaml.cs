/*
 * Start page listing the years in App.Data with overall credit and GPA totals. The constructor
 * creates a fresh DataStorage and a ListViewer: tapping a year opens its semesters, and its
 * context menu edits or deletes the year. OnNavigatedTo recomputes the totals and rebuilds the
 * list while App.IsYearUpdated is set. The add button enforces the trial's one-year limit, and the
 * title panel's Loaded handler shows the welcome and rating prompts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Interfaces;
using System.Windows.Navigation;

namespace Grade_Calculator
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Year list whose context menu entries are indexed 0 for "edit" and 1 for "delete",
        /// matching the switch in years_ContextMenuTapped.
        /// </summary>
        private ListViewer years;

        /// <summary>
        /// Cleared at the end of the first Loaded, so the rating prompt never appears on the page's
        /// first showing.
        /// </summary>
        bool firstView = true;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Replaces any store Application_Activated created; later pages reach this instance
            // through App.Data.
            App.Data = new DataStorage();

            years = new ListViewer(new string[] { "edit", "delete" }) { StackPanelMargin = new Thickness(0, 24, 0, 50) };
            ContentPanel.Children.Add(years.Get);

            years.SelectionChanged += years_SelectionChanged;
            years.ContextMenuTapped += years_ContextMenuTapped;
        }

        private void years_ContextMenuTapped(object sender, EventArgs e)
        {
            // The ListViewer passes the tapped menu entry's index as sender, not a control.
            switch ((int)sender)
            {
                case 0: // edit
                    // Both transitions are cleared so the edit page opens without animation.
                    TransitionService.SetNavigationOutTransition(this, null);
                    TransitionService.SetNavigationInTransition(this, null);
                    NavigationService.Navigate(new Uri("/EditYear.xaml?year=" + years.SelectedIndex, UriKind.Relative));
                    break;
                case 1: // delete
                    App.Data.DeleteYear(years.SelectedIndex);
                    // Refreshes totals and list in place by calling the override directly; e is
                    // never read, and the refresh happens only while App.IsYearUpdated is true.
                    OnNavigatedTo(null);
                    break;
            }
        }

        private void years_SelectionChanged(object sender, EventArgs e)
        {
            TransitionService.SetNavigationInTransition(this, App.navInTurn);
            TransitionService.SetNavigationOutTransition(this, App.navOutTurn);
            // Here sender carries the tapped year's index, which the semesters page receives as
            // "year".
            NavigationService.Navigate(new Uri("/Semesters.xaml?year=" + (int)sender, UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When the flag is false, the totals and list already on screen are kept unchanged.
            if (App.IsYearUpdated == true)
            {
                // total GPA/Credits
                double sumGPA = 0;
                double sumGPAofNonCreditTerms = 0;
                float sumCredits = 0;
                float sumCreditsWithGPA = 0;
                bool hasCredits = false;
                bool hasGPA = false;
                int numOfNonCreditTerms = 0;

                for (int i = 0; i < App.Data.Years.Count; i++)
                {
                    // -1 marks an unset value. Years with credits add to the credit total, and
                    // those that also have a GPA add GPA×credits to a weighted sum. Years with a
                    // GPA but no credits feed a plain average instead.
                    if (App.Data.Years[i].Credits != -1)
                    {
                        hasCredits = true;
                        sumCredits += App.Data.Years[i].Credits;
                        if (App.Data.Years[i].GPA != -1)
                        {
                            hasGPA = true;
                            sumGPA += App.Data.Years[i].GPA * App.Data.Years[i].Credits;
                            sumCreditsWithGPA += App.Data.Years[i].Credits;
                        }
                    }
                    else if (App.Data.Years[i].GPA != -1)
                    {
                        hasGPA = true;
                        sumGPAofNonCreditTerms += App.Data.Years[i].GPA;
                        ++numOfNonCreditTerms;
                    }
                }

                // Example: years of (30 credits, GPA 3.0) and (30 credits, GPA 4.0) give 210 / 60
                // = 3.5, shown as "3.5". A third year with GPA 2.0 and no credits is ignored
                // because weighted years exist. "0.0##" keeps one to three decimals, so 3.4567
                // shows as "3.457".
                if (hasCredits)
                {
                    textBlockCredits.Text = "Total Credits: " + sumCredits;
                    // Years with credits and a GPA are weighed by credits; when there are none, the
                    // years with a GPA but no credits are averaged.
                    if (sumCreditsWithGPA > 0)
                        textBlockGPA.Text = "Total GPA: " + (sumGPA / sumCreditsWithGPA).ToString("0.0##");
                    else if (numOfNonCreditTerms > 0)
                        textBlockGPA.Text = "Total GPA: " + (sumGPAofNonCreditTerms / numOfNonCreditTerms).ToString("0.0##");
                    else
                        textBlockGPA.Text = "Total GPA: --";
                }
                else
                {
                    textBlockCredits.Text = "Total Credits: NONE";
                    // With no credits anywhere, every GPA went into the unweighted sum, so hasGPA
                    // implies numOfNonCreditTerms is at least 1.
                    if (hasGPA)
                        textBlockGPA.Text = "Total GPA: " + (sumGPAofNonCreditTerms / numOfNonCreditTerms).ToString("0.0##");
                    else
                        textBlockGPA.Text = "Total GPA: --";
                }

                // The list is rebuilt from scratch; each row comes from Tools.YearItem given the
                // year's index.
                years.Clear();
                for (int i = 0; i < App.Data.Years.Count; i++)
                {
                    years.Add(Tools.YearItem(i));
                }
            }
        }

        private void appBarAdd_Click(object sender, EventArgs e)
        {
            // A trial user may hold one year; a second add offers the Marketplace instead of
            // opening the add page.
            if (App.IsTrial && App.Data.Years.Count > 0)
            {
                if (MessageBox.Show("To add more than one year, you must buy the full version. Would you like to go to the Marketplace now?", "Trial Version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    Buy.Show();
            }
            else
            {
                TransitionService.SetNavigationOutTransition(this, null);
                TransitionService.SetNavigationInTransition(this, null);
                NavigationService.Navigate(new Uri("/AddYear.xaml", UriKind.Relative));
            }
        }

        private void TitlePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The welcome shows while FirstRun is set. The rating prompt needs a later load,
            // NotRated still set and at least one year, and it clears NotRated whether the user
            // accepts or not.
            if (App.Data.StorageItems.FirstRun)
            {
                MessageBox.Show("Welcome to Grade Calculator! Start by clicking the + button below to add a year.", "Welcome", MessageBoxButton.OK);
                App.Data.StorageItems.FirstRun = false;
            }
            else if (!firstView && App.Data.StorageItems.NotRated && App.Data.Years.Count > 0)
            {
                if (MessageBox.Show("Would you like to rate Grade Calculator in the Marketplace?", "Rate Us", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    Microsoft.Phone.Tasks.MarketplaceReviewTask marketplaceReviewTask = new Microsoft.Phone.Tasks.MarketplaceReviewTask();
                    marketplaceReviewTask.Show();
                }
                App.Data.StorageItems.NotRated = false;
            }
            firstView = false;
        }
    }
}

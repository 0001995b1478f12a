/*
 * Application object that owns the state every page shares: the DataStorage instance, update
 * flags, the selected weight index, trial status and reusable page transitions. At construction it
 * recolors the phone theme brushes for the dark or light theme and picks a header brush. It then
 * builds the transition frame, which becomes the root visual on its first navigation. License
 * status is re-read on launch and activation. On deactivation and closing it queues Data.Save on
 * the thread pool and spins until DoNotExit is cleared. Navigation failures and unhandled
 * exceptions both offer to email the exception text.
 */
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Grade_Calculator
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Shared data store read by all pages; Application_Activated creates one only when it is
        /// null, and MainPage's constructor replaces it with a new instance.
        /// </summary>
        public static DataStorage Data;

        public static bool IsStorageLoaded = false;
        /// <summary>
        /// Set true just before each background save; wait() spins for as long as it stays true.
        /// </summary>
        public static bool DoNotExit = false;

        /// <summary>
        /// Flags the pages read to decide whether to rebuild their lists; MainPage rebuilds its
        /// year list only while IsYearUpdated is true. All start true except IsGradeUpdated.
        /// </summary>
        public static bool IsYearUpdated = true;
        public static bool IsSemesterUpdated = true;
        public static bool IsClassUpdated = true;
        public static bool IsGradeUpdated = false;
        public static bool IsGradeInClassUpdated = true;

        // class selected for adding grades
        public static int selectedWeightIndex = 0;

        public static bool IsDreamMode = false;

        /// <summary>
        /// Chosen in the constructor from the active theme: a lighter tint under the dark theme, a
        /// darker one under the light theme.
        /// </summary>
        public static SolidColorBrush HeaderColor;

        /// <summary>
        /// Slide-down exit in both directions; AddSemester sets it right before saving and going
        /// back.
        /// </summary>
        public static NavigationOutTransition navOutSlide = new NavigationOutTransition()
        {
            Forward = new SlideTransition() { Mode = SlideTransitionMode.SlideDownFadeOut },
            Backward = new SlideTransition() { Mode = SlideTransitionMode.SlideDownFadeOut }
        };

        /// <summary>
        /// Only the backward exit animates; with Forward null, navigating forward from a page using
        /// it plays no exit slide.
        /// </summary>
        public static NavigationOutTransition navOutSlideUp = new NavigationOutTransition()
        {
            Forward = null,
            Backward = new SlideTransition() { Mode = SlideTransitionMode.SlideUpFadeOut }
        };

        /// <summary>
        /// Turnstile exit paired with navInTurn below; MainPage sets both before opening a year's
        /// semesters.
        /// </summary>
        public static NavigationOutTransition navOutTurn = new NavigationOutTransition()
        {
            Forward = new TurnstileTransition() { Mode = TurnstileTransitionMode.ForwardOut },
            Backward = new TurnstileTransition() { Mode = TurnstileTransitionMode.BackwardOut }
        };

        public static NavigationInTransition navInTurn = new NavigationInTransition()
        {
            Forward = new TurnstileTransition() { Mode = TurnstileTransitionMode.ForwardIn },
            Backward = new TurnstileTransition() { Mode = TurnstileTransitionMode.BackwardIn }
        };

        /// <summary>
        /// Slides in only on forward navigation; returning to a page using it plays no entry
        /// animation.
        /// </summary>
        public static NavigationInTransition navInSlide = new NavigationInTransition()
        {
            Forward = new SlideTransition() { Mode = SlideTransitionMode.SlideUpFadeIn },
            Backward = null
        };

        /// <summary>
        /// Marketplace license query; the result of its IsTrial() call is cached in _isTrial.
        /// </summary>
        private static LicenseInformation licenseInfo = new LicenseInformation();

        /// <summary>
        /// Starts true, so until CheckLicense runs the app behaves as the trial, for example
        /// MainPage allows only one year.
        /// </summary>
        private static bool _isTrial = true;
        public static bool IsTrial
        {
            get { return _isTrial; }
        }

        private void CheckLicense()
        {
            // Overwrites the cached flag each call; being called from both Launching and
            // Activated, the trial state is re-read on every fresh start and every resume.
            _isTrial = licenseInfo.IsTrial();
        }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Runs after InitializeComponent and before the root frame or any page exists, so
            // pages are built with the recolored brushes.
            setColorTheme();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

            // current theme header color
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
                HeaderColor = new SolidColorBrush(Color.FromArgb(255, 167, 173, 215));
            else
                HeaderColor = new SolidColorBrush(Color.FromArgb(255, 69, 80, 115));
        }

        /// <summary>
        /// Fresh start: only the license is checked here, since MainPage's constructor creates the
        /// data store.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            CheckLicense();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // When the process survived the suspension, Data is still set and reused; a new store
            // is created only when it is null.
            if (Data == null)
            {
                Data = new DataStorage();
            }
            CheckLicense();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // auto save
            DoNotExit = true;
            // The save runs on a thread-pool thread while this UI thread waits below; Data.Save
            // must take a single object argument to fit WaitCallback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(Data.Save));
            // DoNotExit was set true just above, so this handler returns only after other code
            // clears the flag.
            wait();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // auto save
            DoNotExit = true;
            // Same save-then-wait sequence as Application_Deactivated, so data is written both
            // when suspended and when closed.
            ThreadPool.QueueUserWorkItem(new WaitCallback(Data.Save));
            wait();
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Breaks into the debugger only when one is attached; otherwise control goes straight
            // to the user prompt.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }

            // OK opens the mail composer with the exception's text as the body; Cancel does
            // nothing more, and e.Handled is not set.
            if (MessageBox.Show("An unknown error has occurred. Would you like to email the developer?", "Unknown Error", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                EmailComposeTask email = new EmailComposeTask()
                {
                    Subject = "Grade Calculator: Unknown Error",
                    Body = e.Exception.ToString(),
                    To = "support@developer.example"
                };
                email.Show();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }

            // Same prompt as for navigation failures, here carrying the text of ExceptionObject.
            if (MessageBox.Show("An unknown error has occurred. Would you like to email the developer?", "Unknown Error", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                EmailComposeTask email = new EmailComposeTask()
                {
                    Subject = "Grade Calculator: Unknown Error",
                    Body = e.ExceptionObject.ToString(),
                    To = "support@developer.example"
                };
                email.Show();
            }
        }

        /// <summary>
        /// Busy-waits on the calling thread, calling Thread.SpinWait(100) between checks of
        /// DoNotExit; it neither sleeps nor has a timeout.
        /// </summary>
        private void wait()
        {
            while (DoNotExit) Thread.SpinWait(100);
        }

        private void setColorTheme()
        {
            // PhoneDarkThemeVisibility is Visible only under the dark theme. The dark branch
            // recolors seven brushes. The light branch also sets the foreground, text box and
            // radio/check box brushes, which the dark branch leaves at their theme values.
            if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible)
            {
                (Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 12, 14, 29);
                (Application.Current.Resources["PhoneContrastBackgroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.White;
                (Application.Current.Resources["PhoneContrastForegroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneDisabledBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.DarkGray;
                (Application.Current.Resources["PhoneSubtleBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 180, 180, 180);
                (Application.Current.Resources["PhoneSemitransparentBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneChromeBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 24, 28, 54);
            }
            else
            {
                (Application.Current.Resources["PhoneForegroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 230, 230, 230);
                (Application.Current.Resources["PhoneContrastBackgroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneContrastForegroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.White;
                (Application.Current.Resources["PhoneDisabledBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.LightGray;
                (Application.Current.Resources["PhoneSubtleBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 100, 100, 100);
                (Application.Current.Resources["PhoneSemitransparentBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.White;
                (Application.Current.Resources["PhoneChromeBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.LightGray;
                (Application.Current.Resources["PhoneTextBoxBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 190, 190, 190);
                (Application.Current.Resources["PhoneTextBoxForegroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneTextBoxEditBorderBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneTextBoxEditBackgroundBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 230, 230, 230);
                (Application.Current.Resources["PhoneRadioCheckBoxBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 190, 190, 190);
                (Application.Current.Resources["PhoneRadioCheckBoxCheckBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
                (Application.Current.Resources["PhoneRadioCheckBoxPressedBrush"] as SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 230, 230, 230);
                (Application.Current.Resources["PhoneRadioCheckBoxPressedBorderBrush"] as SolidColorBrush).Color = System.Windows.Media.Colors.Black;
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new TransitionFrame();
            // The splash screen stays until the first Navigated event; the handler then sets
            // RootVisual once and unsubscribes itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}

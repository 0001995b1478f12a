// Stand-in for the Windows Phone 7.1 platform: the application object, its theme resources and
// the message box, kept to the members that the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Provides the application object, a fixed dark or light set of theme resources, and a message
    /// box that passes its text to a handler when one is set.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception) { ExceptionObject = exception; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Application
    {
        /// <summary>The theme the phone starts in; the device sets it before it creates the app.</summary>
        internal static bool LightTheme;

        public Application()
        {
            Current = this;
            Resources = Theme.Create(LightTheme);
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Reads the XAML embedded in the component's assembly into the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            int marker = path.IndexOf(";component/", StringComparison.Ordinal);
            if (marker >= 0) path = path.Substring(marker + ";component/".Length);
            Xaml.XamlLoader.Load(component, component.GetType().Assembly, path.TrimStart('/'));
        }

        /// <summary>Reports an exception that no handler caught; true when the app handled it.</summary>
        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    /// <summary>The phone's theme entries that the code reads, for dark or light.</summary>
    internal static class Theme
    {
        internal static ResourceDictionary Create(bool light)
        {
            ResourceDictionary r = new ResourceDictionary();
            Color foreground = light ? Colors.Black : Colors.White;
            Color background = light ? Colors.White : Colors.Black;
            r["PhoneDarkThemeVisibility"] = light ? Visibility.Collapsed : Visibility.Visible;
            r["PhoneLightThemeVisibility"] = light ? Visibility.Visible : Visibility.Collapsed;
            r["PhoneForegroundBrush"] = new SolidColorBrush(foreground);
            r["PhoneBackgroundBrush"] = new SolidColorBrush(background);
            r["PhoneContrastBackgroundBrush"] = new SolidColorBrush(foreground);
            r["PhoneContrastForegroundBrush"] = new SolidColorBrush(background);
            // The accent is one fixed colour here, whereas the phone uses the accent colour the
            // user picked in its settings.
            r["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 27, 161, 226));
            r["PhoneDisabledBrush"] = new SolidColorBrush(Color.FromArgb(102, foreground.R, foreground.G, foreground.B));
            r["PhoneSubtleBrush"] = new SolidColorBrush(Color.FromArgb(153, foreground.R, foreground.G, foreground.B));
            r["PhoneSemitransparentBrush"] = new SolidColorBrush(Color.FromArgb(170, background.R, background.G, background.B));
            r["PhoneChromeBrush"] = new SolidColorBrush(light ? Color.FromArgb(255, 221, 221, 221) : Color.FromArgb(255, 31, 31, 31));
            r["PhoneTextBoxBrush"] = new SolidColorBrush(Color.FromArgb(191, 255, 255, 255));
            r["PhoneTextBoxForegroundBrush"] = new SolidColorBrush(Colors.Black);
            r["PhoneTextBoxEditBorderBrush"] = new SolidColorBrush(Colors.White);
            r["PhoneTextBoxEditBackgroundBrush"] = new SolidColorBrush(Colors.White);
            r["PhoneRadioCheckBoxBrush"] = new SolidColorBrush(Color.FromArgb(191, 255, 255, 255));
            r["PhoneRadioCheckBoxCheckBrush"] = new SolidColorBrush(Colors.Black);
            r["PhoneRadioCheckBoxPressedBrush"] = new SolidColorBrush(Colors.White);
            r["PhoneRadioCheckBoxPressedBorderBrush"] = new SolidColorBrush(Colors.White);
            r["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            r["PhoneFontFamilySemiLight"] = new FontFamily("Segoe WP SemiLight");
            r["PhoneFontSizeNormal"] = 20.0;
            foreach (string style in new[] { "PhoneTextNormalStyle", "PhoneTextSubtleStyle", "PhoneTextTitle1Style", "PhoneTextTitle2Style", "PhoneTextLargeStyle", "PhoneTextExtraLargeStyle", "PhoneTextAccentStyle", "PhoneTextGroupHeaderStyle" })
                r[style] = new Style();
            return r;
        }
    }

    public static class MessageBox
    {
        /// <summary>Shows the box on the device and waits for the person's answer.</summary>
        internal static Func<string, string, MessageBoxButton, MessageBoxResult> Handler;

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // With no handler set, this returns OK at once and shows nothing, unlike the phone,
            // which shows the box and waits for a button.
            return Handler != null ? Handler(messageBoxText, caption, button) : MessageBoxResult.OK;
        }
    }
}

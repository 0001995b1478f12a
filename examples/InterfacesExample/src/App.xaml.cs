/*
 * Creates the app's phone frame at startup and sets it as the root visual on each navigation, not
 * before.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace InterfacesExample
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += delegate { RootVisual = RootFrame; };
        }
    }
}

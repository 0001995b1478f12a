/*
 * Opens the Marketplace detail page through a MarketplaceDetailTask that is shown with no
 * properties set, so nothing else in the class is used.
 */
using Microsoft.Phone.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Grade_Calculator
{
    public static class Buy
    {
        private static string applicationID = "YOUR-APPLICATION-ID";

        public static void Show()
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
            marketplaceDetailTask.Show();
        }
    }
}

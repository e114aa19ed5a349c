/*
 * Code-behind for a welcome panel. Its two buttons open the same web page through the default
 * handler, each only when BraveRexHelper.CanOpenWebLink allows it, and only the download button
 * also records tracking events.
 */
using System.Windows;
using System.Windows.Controls;
using BraveRex.Helper;
using BraveRex;

namespace BraveRex
{
    /// <summary>
    /// Interaction logic for Welcome2.xaml
    /// </summary>
    public partial class Welcome2 : UserControl
    {
        public Welcome2()
        {
            this.InitializeComponent();
           
        }
       
        private void Download_Click(object sender, RoutedEventArgs e)
        {
            if (BraveRexHelper.CanOpenWebLink)
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...napt2026.market..");
                // Two events are recorded, a level-one and a level-two event with the same screen
                // name, and only after the page was started.
                GAnalyticsHelper.TrackLevelOneEvent("Go to NMH screen", "General", "Go to NMH");
                GAnalyticsHelper.TrackLevelTwoEvent("Go to NMH screen", "Go to NMH", "Download");
            }
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            if (BraveRexHelper.CanOpenWebLink)
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...napt2026.market..");
            }
        }

    }
}

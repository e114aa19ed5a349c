/*
 * A message box that shows a text with one span marked as bold and lets the user either continue
 * or go to an upgrade page. Result tells the caller which one was chosen.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace BraveRex.Controls
{
    /// <summary>
    /// LimitedPhotosMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class LimitedPhotosMessageBox : Window
    {
        public LimitedPhotosMessageBox(string leftPhotosMessage)
        {
            InitializeComponent();
            this.DataContext = this;
            // The message must contain [B] before [/B]. It is cut into the text before [B], the
            // text between the markers and the rest. Example: You have [B]3 photos[/B] left gives
            // "You have ", "3 photos" and " left".
            leftPhotosMessage1.Text = leftPhotosMessage.Substring(0, leftPhotosMessage.IndexOf("[B]"));
            leftPhotosMessage2.Text = leftPhotosMessage.Substring(leftPhotosMessage.IndexOf("[B]") + 3, leftPhotosMessage.IndexOf("[/B]") - leftPhotosMessage.IndexOf("[B]") - 3);
            leftPhotosMessage3.Text = leftPhotosMessage.Substring(leftPhotosMessage.IndexOf("[/B]") + 4, leftPhotosMessage.Length - leftPhotosMessage.IndexOf("[/B]") - 4);
        }
        public bool Result { get; set; }
        private void AnanlyzeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Result = true;
        }
        private void UpgradeButton_Click(object sender, RoutedEventArgs e)
        {
            // If web links are not allowed, the click does nothing and the window stays open.
            if (BraveRexHelper.CanOpenWebLink)
            {
                Close();
                Result = false;
                Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...napt2026.market..");
            }
        }
    }
}

/*
 * A warning window about multiple disks. It fills its first message from a localized string with a
 * placeholder substituted, opens a support page chosen by UI language, and reports the button
 * choice through Result, which defaults to No.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using NorveBex.Util;
using NorveBex.ViewModel;
using NorveBex.Common;
using GalaSoft.MvvmLight.Messaging;
using Markdig.Wpf;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for MultipleDisksWarningDialog.xaml
    /// </summary>
    public partial class MultipleDisksWarningDialog : Window
    {
        public MultipleDisksWarningDialog()
        {
            InitializeComponent();
            // The placeholder token is replaced with a fixed operating system name before display.
            string s = MUIUtil.LoadString("IDS_MULTIPLE_DISC_MESSAGE1").Replace("[RASPBERRY_PI_OS]", "Raspberry Pi OS");
            this.message1.Text = s;
            this.Result = MessageBoxResult.No;

        }
        public MessageBoxResult Result { get; set; }

        private void Link_Click(object sender, RoutedEventArgs e)
        {
            // Only an exact de-DE culture gets the German page; other German cultures such as
            // de-AT get the default one.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "de-DE")
                Process.Start("https://support.example/?p=20810&lang=de");
            else
                Process.Start("https://support.example/?p=20808");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every button must carry a MessageBoxResult in its Tag.
            this.Result = ((MessageBoxResult)((Button)sender).Tag);
            this.Close();
        }
    }
}

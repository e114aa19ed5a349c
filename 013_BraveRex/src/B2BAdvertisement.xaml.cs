/*
 * Advertisement panel for business customers. Its link either opens a web page or starts an email,
 * and its button opens the contact dialog.
 */
using BraveRex.Controls;
using BraveRex.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Interop.Outlook;
using Application = System.Windows.Application;

namespace BraveRex
{
    /// <summary>
    /// Interaction logic for B2BAdvertisement.xaml
    /// </summary>
    public partial class B2BAdvertisement : UserControl
    {
        public B2BAdvertisement()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // CanOpenExternalLink on the main window decides between handing the page to the
            // shell's default handler and composing an email.
            if(((MainWindow)Application.Current.MainWindow).CanOpenExternalLink)
            {
                System.Diagnostics.Process.Start("https://ai.vendor.example/business");
            }
            else
            {
                #region Email
                // Outlook automation builds a mail item with a fixed recipient and shows it. Any
                // failure, such as Outlook not being installed, falls through to the application's
                // own SendEmailDialog.
                try
                {
                    Microsoft.Office.Interop.Outlook.Application OutlookApp = new Microsoft.Office.Interop.Outlook.Application();
                    _MailItem mailItem = (_MailItem)(OutlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem));
                    mailItem.To = "volume-licensing@vendor.example";
                    // Display(true) shows the mail window modally, so this call blocks until the
                    // window is closed.
                    mailItem.Display(true);
                    OutlookApp = null;
                }
                catch (System.Exception)
                {
                    SendEmailDialog sendEmailDialog = new SendEmailDialog(Application.Current.MainWindow, Strings.IDS_APPLICATION_TITLE);
                    sendEmailDialog.ShowDialog();
                }
                #endregion
            }
        }

        private void enterButton_Click(object sender, RoutedEventArgs e)
        {
            #region Contact Us
            // The dialog is shown modally over the main window, so the click handler returns only
            // after the dialog closes.
            ContactMessageBox sendContacMessageBox = new ContactMessageBox(Application.Current.MainWindow, Strings.IDS_APPLICATION_TITLE);
            sendContacMessageBox.ShowDialog();
            #endregion
        }
    }
}

/*
 * Shows a small contact window whose hyperlink closes it and then offers a way to reach the
 * vendor. If the main window allows external links, the hyperlink opens a web page. Otherwise it
 * tries to open an Outlook mail addressed to the licensing address, and falls back to
 * SendEmailDialog, which shows that address as text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace BraveRex.Controls
{
    /// <summary>
    /// Interaction logic for ContactMessageBox.xaml
    /// </summary>
    public partial class ContactMessageBox : Window
    {
        public ContactMessageBox(Window owner, string title)
        {
           
            this.Owner = owner;
            this.Title = title;
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The window closes before anything else happens, so it never stays open behind the
            // browser, Outlook or the fallback dialog.
            Close();
            // The choice is read from the application's main window each time the link is clicked;
            // this dialog stores no copy of it.
            if ((Application.Current.MainWindow as MainWindow).CanOpenExternalLink)
            {
                System.Diagnostics.Process.Start("https://ai.vendor.example/business");
            }
            else
            {
                // Any exception while creating or displaying the Outlook message is caught here,
                // and the user is shown SendEmailDialog instead, with the same address.
                try
                {
                    Microsoft.Office.Interop.Outlook.Application application = new Microsoft.Office.Interop.Outlook.Application();
                    Microsoft.Office.Interop.Outlook.MailItem oMsg = (Microsoft.Office.Interop.Outlook.MailItem)application.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                    oMsg.To = "volume-licensing@vendor.example";
                    oMsg.Display(true);
                    application = null;
                }
                catch(Exception)
                {
                    SendEmailDialog dialog = new SendEmailDialog(Application.Current.MainWindow, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE);
                    dialog.ShowDialog();
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

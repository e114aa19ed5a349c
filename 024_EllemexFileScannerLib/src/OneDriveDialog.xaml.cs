/*
 * Shows a modal browser window that opens a given address and watches each completed navigation
 * for an address starting with redirectUrl. When one arrives, the window keeps the rest of that
 * address as Code and closes itself. GetCode builds the window, blocks in ShowDialog until it
 * closes, and returns Code. Code stays null if the user closes the window before the redirect
 * happens.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Threading;
using System.Windows;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Interaction logic for the OneDrive Webbrowser dialog.
    /// </summary>
    public partial class OneDriveDialog : Window
    {
        private readonly string location;
        private readonly string redirectUrl;

        /// <summary>
        /// Gets the retrieved Code.
        /// </summary>
        public string Code { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#")]
        public OneDriveDialog(string title, string location, string redirectUrl)
        {
            this.location = location;
            this.redirectUrl = redirectUrl;
            this.Title = title;
            // Making the main window the owner keeps this dialog above it while it is shown.
            this.Owner = Application.Current.MainWindow;

            InitializeComponent();
        }

        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "2#")]
        public static string GetCode(string title, string location, string redirectUrl)
        {
            var dlg = new OneDriveDialog(title, location, redirectUrl);
            dlg.ShowDialog();

            return dlg.Code;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Navigation starts only once the window has loaded. location must be an absolute URI,
            // or the Uri constructor throws.
            webBrowser.Navigate(new Uri(location));
        }

        private void self_Closed(object sender, EventArgs e)
        {
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void WebServer(object state)
        {
            try
            {
                using (Socket serverSocket = (Socket)state)
                {
                    using (Socket clientSocket = serverSocket.Accept())
                    {
                        var buffer = new byte[10240];
                        clientSocket.Receive(buffer);
                    }
                }

                Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.Close(); } ));
            }
            catch (ThreadAbortException ex)
            {
                Trace.TraceInformation(ex.Message);
            }
        }

        private void webBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
        }

        private void webBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // The check is a case-insensitive prefix match, so extra text after redirectUrl still
            // matches.
            if (e.Url.AbsoluteUri.StartsWith(redirectUrl,StringComparison.OrdinalIgnoreCase))
            {
                // Code is whatever follows redirectUrl and six more characters. With a
                // 20-character redirectUrl, Code starts at index 26.
                Code = e.Url.AbsoluteUri.Substring(redirectUrl.Length + 6);
                // Closing ends ShowDialog in GetCode, which then returns this Code.
                this.Close();
            }
        }
    }
}

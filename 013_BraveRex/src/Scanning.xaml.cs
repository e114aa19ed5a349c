/*
 * The scanning view, whose DataContext is cast to MainWindow. When it loads, it gives the hosted
 * form control's handle to the main window as PreviewWindow. On load and on every resize, it fits
 * the progress bar and both hosted controls to the grid width. Its cancel button asks for
 * confirmation before stopping detection.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Shell;
using System.Resources;
using System.Windows.Media.Effects;
using System.Windows.Forms.Integration;
using System.Windows.Interop;

namespace BraveRex
{
    /// <summary>
    /// Scanning.xaml 的交互逻辑
    /// </summary>
    public partial class Scanning : UserControl
    {
        public Scanning()
        {
            this.Loaded += Scanning_Loaded;
            InitializeComponent();
            this.SizeChanged += Scanning_SizeChanged;
        }

        /// <summary>
        /// The cast assumes the DataContext has already been set to the MainWindow by the time the
        /// control loads.
        /// </summary>
        void Scanning_Loaded(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.DataContext).PreviewWindow = formHost.Handle;

            // Widths follow the grid with fixed margins: a 300-wide grid gives a progress bar of
            // 290 and hosts of 280. Below 20 the sizes are left unchanged, so no width can go
            // negative.
            if (grid.ActualWidth >= 20)
            {
                progressBar.Width = grid.ActualWidth - 10;
                host.Width = (int)grid.ActualWidth - 20;
                formHost.Width = (int)grid.ActualWidth - 20;
            }
        }

        void Scanning_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This is the same sizing as on load, repeated so the controls track the grid whenever
            // the view is resized.
            if (grid.ActualWidth >= 20)
            {
                progressBar.Width = grid.ActualWidth - 10;
                host.Width = (int)grid.ActualWidth - 20;
                formHost.Width = (int)grid.ActualWidth - 20;
            }
        }

        private void CancelAIDetectButton_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = ((MainWindow)this.DataContext);
            if (mainWindow != null)
            {
                // The confirmation box is shown modally, and its Result is read only after it
                // closes.
                var commonMessageBox = new CommonMessageBox(mainWindow, BraveRex.Resources.Strings.IDS_CANCLE_ANALYZE, null, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.YesNo);
                commonMessageBox.ShowDialog();

                // Detection stops only on Yes; any other answer leaves it running.
                if (commonMessageBox.Result == MessageBoxButtons.Yes)
                {                    
                    mainWindow.StopDetecting();                                               
                }
            }
        }
    }
}

/*
 * Code-behind for a configuration bar. On load it reports its widths to the main window. It
 * manages a horizontally scrolled strip whose left and right arrow buttons move the offset by 96
 * pixels, and changeVisible shows or collapses those arrows after each load, resize and scroll.
 * One button asks for confirmation before marking a running USB list view model as canceled. A
 * hyperlink handler opens a fixed web address.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NorveBex.Util;
using NorveBex.ViewModel;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for ConfigControl.xaml
    /// </summary>
    public partial class ConfigControl : UserControl
    {
        public ConfigControl()
        {
            InitializeComponent();
            this.Loaded += ConfigControl_Loaded;
        }

        void ConfigControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth values are only set after layout, so the width report waits for Loaded.
            // Nothing is reported when the main window is not a MainWindow.
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                main.SetWidth(ActualWidth, verify.ActualWidth + 95);
            }
            
            // Sets the arrow visibility for the first display, before any scroll or resize event
            // has fired.
            changeVisible();
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from starting the process is swallowed, so a failure to open the
                // address has no visible effect.
                Process.Start("https://www.vendor.example?click-source=usb-copy");
            }
            catch { }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var window = Application.Current.MainWindow;
            if (window!=null)
            {
                MainViewModel vm = window.DataContext as MainViewModel;
                // The prompt appears only while a run is in progress; otherwise the click does
                // nothing. Answering Yes only sets IsCanceled; this handler takes no other action.
                if (vm!=null && vm.USBListViewModel.IsRunning)
                {
                    var box = new UXMessageBox(MUIUtil.LoadString("IDS_CANCEL_MESSAGE1") + "\r\n" + MUIUtil.LoadString("IDS_CANCEL_MESSAGE2")) { Owner = Application.Current.MainWindow, Title = "Ellemex USBxCOPY" };
                    box.ShowDialog();
                    if (box.Result == MessageBoxResult.Yes)
                    {
                        vm.USBListViewModel.IsCanceled = true;
                    }
                }
            }
        }

        private void Left_Click(object sender, RoutedEventArgs e)
        {
            // Moves back 96 pixels, clamped at 0: from offset 50 it goes to 0.
            double value = Math.Max(0.0, scorll.HorizontalOffset - 96);
            scorll.ScrollToHorizontalOffset(value);
        }

        private void Right_Click(object sender, RoutedEventArgs e)
        {
            // Clamped to the largest valid offset: with content 500 wide and viewport 300, offset
            // 150 moves to min(200, 246) = 200.
            double value = Math.Min(scorllContent.ActualWidth - scorll.ActualWidth, scorll.HorizontalOffset + 96); ;
            scorll.ScrollToHorizontalOffset(value);
        }

        private void scorll_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            changeVisible();
        }

        private void changeVisible()
        {
            // Left shows only when the strip has scrolled past its start and the content
            // overflows. Right shows while the viewport's right edge stops short of the content's
            // end, so at offset 200 with viewport 300 and content 500 it collapses.
            left.Visibility = scorll.HorizontalOffset > 0 && scorllContent.ActualWidth > scorll.ActualWidth ? Visibility.Visible : Visibility.Collapsed;
            right.Visibility = scorll.HorizontalOffset + scorll.ActualWidth < scorllContent.ActualWidth ? Visibility.Visible : Visibility.Collapsed;
        }

        private void scorll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            changeVisible();
        }

        private void ClosePopup(object sender, RoutedEventArgs e)
        {
            popupButton.IsChecked = false;
        }
    }
}

/*
 * A progress window whose single button acts as Cancel until SetFinished relabels it OK.
 * Button_Click tells the two states apart by comparing the button's text with the localized OK
 * string. In the cancel state it asks the main window's view model to stop the cleanup, then
 * closes. The caller advances the bar through SetProgress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NorveBex.Util;
using NorveBex.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using NorveBex.Common;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for CleanUpProgressDialog.xaml
    /// </summary>
    public partial class CleanUpProgressDialog : Window
    {
        public CleanUpProgressDialog()
        {
            InitializeComponent();
            this.Loaded += this.self_Loaded;
            Closed += self_Closed;

        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
        }
        void self_Closed(object sender, EventArgs e)
        {
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Matches only after SetFinished has put the same localized string into the button.
            if ((string)btn.Content == MUIUtil.LoadString("IDS_OK"))
            {
                Close();
            }
            else
            {
                // If there is no main window, or its DataContext is not a MainViewModel, no cancel
                // request is sent, but the dialog still closes.
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    var mainVM = mainWindow.DataContext as MainViewModel;
                    if (mainVM != null)
                        mainVM.CancelCleanUp();
                }
                Close();
            }
        }
        public void SetProgress(double progress)
        {
            // Interpreted against the bar's Minimum and Maximum set in markup.
            progressBar.Value = progress;
        }
        public void SetFinished()
        {
            text.Text = MUIUtil.LoadString("IDS_CLEAN_UP_FINISHED");
            btn.Content = MUIUtil.LoadString("IDS_OK");
        }
    }
}

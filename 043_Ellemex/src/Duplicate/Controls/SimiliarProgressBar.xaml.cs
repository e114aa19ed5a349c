/*
 * Wraps the BlockProgressBar named progressBar. It lets callers switch the bar between
 * indeterminate and normal modes and restart it, exposes an Info text bound through DataContext =
 * this, and provides a cancel command for the similar scan. On Loaded it collapses itself when
 * ESScannerManager reports no similar scan running.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// SimilarProgressBar.xaml 的交互逻辑
    /// </summary>
    public partial class SimilarProgressBar : UserControl
    {
        public SimilarProgressBar()
        {
            InitializeComponent();

            Loaded += SimiliarProgressBar_Loaded;
            Unloaded += SimilarProgressBar_Unloaded;

            DataContext = this;
        }

        BlockProgressBar progressBarInner { get { return progressBar; } }

        private void SimilarProgressBar_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void SimiliarProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            // This only hides the control: a visible bar with no running scan is collapsed, and
            // nothing here makes it visible again.
            if (!ESScannerManager.Instance.IsSimilarRunning && Visibility == Visibility.Visible)
            {
                Visibility = Visibility.Collapsed;
            }
        }

        public void SwitchToIndeterminate()
        {
            progressBarInner.IsIndeterminate = true;
        }

        public bool IsIndeterminate
        {
            get
            {
                return progressBarInner.IsIndeterminate;
            }
        }

        public void SwitchToNormal()
        {
            progressBarInner.IsIndeterminate = false;
        }

        public void Restart()
        {
            // Sets IsRestart on the inner bar; BlockProgressBar decides what a restart does.
            progressBarInner.IsRestart = true;
        }

        public string Info
        {
            get { return (string)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                // Each read builds a new command that can always execute.
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) => { return true; },
                    ExecuteCallback = (parameter) =>
                    {
                        // With the warning enabled, only a Yes answer goes on to cancel, and any
                        // other result returns. With the warning disabled, cancelling happens
                        // without asking.
                        if (Properties.Settings.Default.IsShowCancelSimilarWarning)
                        {
                            var info = string.Format(Strings.IDS_CANCEL_DETECTION_WARNING);
                            // NeverShowAgain works on the inverse of the setting: checking it
                            // stores false in IsShowCancelSimilarWarning, so the next cancel skips
                            // this box.
                            var messageboxResult = UXMessageBox.Show(
                                    new NeverShowAgain(() => { return !Properties.Settings.Default.IsShowCancelSimilarWarning; },
                                    (value) => { Properties.Settings.Default.IsShowCancelSimilarWarning = !value; }),
                                    info, MessageBoxButton.YesNo);
                            if (messageboxResult != MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }
                        ESScannerManager.Instance.CancelSimilar();
                    }
                };
            }
        }

        public static readonly DependencyProperty InfoProperty =
            DependencyProperty.Register("Info",
              typeof(string),
              typeof(SimilarProgressBar),
              new PropertyMetadata(string.Empty));
    }
}

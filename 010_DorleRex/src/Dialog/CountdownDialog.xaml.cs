/*
 * Shows a topmost countdown window before recording starts. The constructor reads the stop
 * shortcut and the start count from the shared settings, and a one-second dispatcher timer lowers
 * CountdownTime until it reaches zero and the window closes. Cancel ends the countdown early and
 * sets IsCanceled, so the caller can tell a cancel from a finished count. The close button reaches
 * Cancel, and before that it asks the main window's recorder view model to stop.
 */
namespace DorleRex.Dialog
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using DorleRex.Resources;

    /// <summary>
    /// this dialog will shows a countdown timer before start record
    /// </summary>
    public partial class CountdownDialog : Window
    {
        public static readonly DependencyProperty StopMessageProperty = DependencyProperty.Register(
                "StopMessage", typeof(string), typeof(CountdownDialog), new PropertyMetadata());
        public static readonly DependencyProperty CountdownTimeProperty = DependencyProperty.Register(
                "CountdownTime", typeof(int), typeof(CountdownDialog), new PropertyMetadata());

        /// <summary>
        /// suspend reminder message, including stop key.
        /// </summary>
        public string StopMessage
        {
            get { return (string)GetValue(StopMessageProperty); }
            set { SetValue(StopMessageProperty, value); }
        }

        /// <summary>
        /// countdown second number
        /// </summary>
        public int CountdownTime
        {
            get { return (int)GetValue(CountdownTimeProperty); }
            set { SetValue(CountdownTimeProperty, value); }
        }
        
        /// <summary>
        /// record will be canceled while timer sketchy
        /// </summary>
        public bool IsCanceled { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CountdownDialog"/> class.
        /// </summary>
        public CountdownDialog()
        {
            this.InitializeComponent();
            // The window is its own binding source, so the XAML can bind to StopMessage and
            // CountdownTime. Both are dependency properties, so each decrement refreshes the
            // display.
            this.DataContext = this;
            this.Loaded += this.CountdownDialog_Loaded;
            this.StopMessage = string.Format(Strings.IDS_PRESS_TO_STOP_RECORD, CommonSettings.Instance.StartStopShortcutKey);
            this.CountdownTime = CommonSettings.Instance.CountdownTimes;
            this.Topmost = true;
            // The timer is created and enabled here, so counting starts at construction, not when
            // the window is shown. For example, a setting of 3 gives ticks showing 2, then 1, then
            // 0, and the window closes about three seconds later.
            this.countdowntimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background, this.updateTimer_Tick, Dispatcher.CurrentDispatcher);
            this.countdowntimer.IsEnabled = true;
        }

        private void CountdownDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the window to the foreground once it has loaded.
            this.Activate();
        }
                
        /// <summary>
        /// cancel record while record is counting down
        /// </summary>
        public void Cancel()
        {
            this.countdowntimer.Stop();
            this.Close();
            this.IsCanceled = true;
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            this.CountdownTime--;
            // Only an exact zero stops the timer and closes the window.
            if (this.CountdownTime == 0)
            {
                this.countdowntimer.Stop();
                this.Close();
            }
        }
        
        private DispatcherTimer countdowntimer;

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainwindow = Application.Current.MainWindow as MainWindow;
            if (mainwindow != null && mainwindow.ScreenRecorderViewModel != null)
                {
                mainwindow.ScreenRecorderViewModel.StopCommand.Execute(false);
            }

            // Cancel runs after the stop command, so the recorder is told to stop before this
            // dialog closes.
            this.Cancel();
        }
    }
}

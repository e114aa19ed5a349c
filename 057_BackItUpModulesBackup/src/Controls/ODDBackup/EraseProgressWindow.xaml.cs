/*
 * Shows the progress of a fast rewritable-disc erase while the erase runs in the background. On
 * Loaded it reads the expected erase time, picks the label from the ODD_IsFullErase setting, and
 * starts a BackgroundWorker. The worker's DoWork starts a separate ticker thread and then blocks
 * in EraseRW. The ticker adds one second per tick and recomputes the remaining time and the
 * percentage. When the erase returns, it sets isEraseCompleted under lock(this), and the ticker
 * then pins the bar at 100 and closes the window through the dispatcher. Each property raises
 * PropertyChanged for its raw value and for its formatted value, so the bindings refresh from the
 * ticker thread.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BIUCore.Native;
using BackItUp.Theme.CustomControl;
using Utilities;
using Utilities.Common;

namespace BackItUp.Modules.Backup.Controls.ODDBackup
{
    /// <summary>
    /// EraseProgressWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EraseProgressWindow : NormalWindow, INotifyPropertyChanged
    {
        #region Property

        /// <summary>
        /// Expected erase duration in seconds, taken from GetEraseTime, and the denominator of the
        /// progress percentage.
        /// </summary>
        private int totalTime;
        private int elapsedTime;
        public int ElapsedTime
        {
            get
            {
                return this.elapsedTime;
            }

            set
            {
                this.elapsedTime = value;
                this.OnPropertyChanged("ElapsedTime");
                // DisplayElapsedTime has no setter and is derived from elapsedTime, so it has to
                // be notified here.
                this.OnPropertyChanged("DisplayElapsedTime");
            }
        }
        public String DisplayElapsedTime
        {
            get
            {
                // Formats seconds as a TimeSpan string, for example 75 becomes "00:01:15".
                return TimeSpan.FromSeconds(this.elapsedTime).ToString();
            }
        }

        private int remainingTime;
        public int RemainingTime
        {
            get
            {
                return this.remainingTime;
            }

            set
            {
                // If the erase outlasts the estimate, totalTime minus elapsed goes negative, for
                // example 30 - 35 = -5, and this clamps it so the display shows 00:00:00.
                if (value < 0)
                {
                    this.remainingTime = 0;
                }
                else
                {
                    this.remainingTime = value;
                }
                this.OnPropertyChanged("RemainingTime");
                this.OnPropertyChanged("DisplayRemainingTime");
            }
        }
        public String DisplayRemainingTime
        {
            get
            {
                return TimeSpan.FromSeconds(this.remainingTime).ToString();
            }
        }

        private double progressValue;
        public double ProgressValue
        {
            get
            {
                return this.progressValue;
            }

            set
            {
                this.progressValue = value;
                this.OnPropertyChanged("ProgressValue");
            }
        }

        private string eraseType = string.Empty;

        public string EraseType
        {
            get => this.eraseType;
            set
            {
                this.eraseType = value;
                this.OnPropertyChanged("EraseType");
            }
        }

        #endregion

        #region Constructor

        public EraseProgressWindow()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        private bool isEraseCompleted;

        private BackgroundWorker backgroundWorker;

        private void NormalWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The estimate always comes from the FAST mode, the same mode the erase itself uses.
            this.totalTime = ODDBackupMethods.GetEraseTime(EraseMode.FAST);
            this.ElapsedTime = 0;
            // At load elapsed is 0, so the remaining time starts equal to totalTime.
            this.RemainingTime = totalTime - elapsedTime;

            bool isFullScaned = AppSettings.Instance.GetBoolean("ODD_IsFullErase", false);
            this.EraseType = isFullScaned ? ResourceProvider.LoadString("IDS_FUL_ERASE_CD") : ResourceProvider.LoadString("IDS_QUICK_ERASE_CD");

            // A worker from an earlier Loaded only gets a cancellation request and loses its
            // reference before the replacement is created.
            if (this.backgroundWorker != null)
            {
                if (this.backgroundWorker.IsBusy)
                {
                    this.backgroundWorker.CancelAsync();
                }

                this.backgroundWorker = null;
            }

            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += this.backgroundWorker_DoWork;
            this.backgroundWorker.RunWorkerCompleted += this.backgroundWorker_RunWorkerCompleted;
            this.backgroundWorker.RunWorkerAsync();
        }

        private void NormalWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading only requests cancellation and drops the reference, and the window does
            // not wait for the worker.
            if (this.backgroundWorker != null)
            {
                if (this.backgroundWorker.IsBusy)
                {
                    this.backgroundWorker.CancelAsync();
                }

                this.backgroundWorker = null;
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Detaches both handlers so the finished worker no longer references this window.
            BackgroundWorker worker = (BackgroundWorker)sender;
            worker.DoWork -= this.backgroundWorker_DoWork;
            worker.RunWorkerCompleted -= this.backgroundWorker_RunWorkerCompleted;
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The ticker runs on its own thread so progress keeps moving while EraseRW blocks the
            // worker thread below.
            Thread eraseThread = new Thread(new ThreadStart(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);

                    this.ElapsedTime++;

                    this.RemainingTime = this.totalTime - this.elapsedTime;

                    // Percentage of the estimate used so far, for example 15 of 60 seconds gives
                    // 25.
                    this.ProgressValue = (double)this.elapsedTime / (double)this.totalTime * 100;

                    // Shares the lock with the completion flag's writer. Completion is only seen
                    // after a one-second sleep, so the window closes up to about a second after
                    // the erase returns.
                    lock (this)
                    {
                        if (this.isEraseCompleted == true)
                        {
                            this.RemainingTime = 0;

                            this.ProgressValue = 100;

                            // Close must run on the UI thread, so it is posted to the application
                            // dispatcher, and the loop ends right after posting.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                            {

                                this.Close();
                            }));

                            break;
                        }
                    }
                }
            }));

            eraseThread.Start();

            // Blocks this worker thread for the whole erase, and the completion flag is set only
            // after it returns.
            ODDBackupMethods.EraseRW(EraseMode.FAST);

            lock (this)
            {
                this.isEraseCompleted = true;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;

            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

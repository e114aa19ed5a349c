/*
 * Shows the progress of an export run by a FilePlaybackController and then shows its outcome. On
 * load it subscribes to the controller's TranscodeFinished and CreateFinished events and starts a
 * 100 ms timer. Each tick reads the controller's progress into the bar until ExportState turns
 * false, then shows the success or failure text and stops. The finish handlers set ExportSuccess
 * and ExportState, and the ExportSuccess setter swaps the footer between a cancel button and the
 * exit and explore buttons. CancleExport asks the controller to stop and waits for ExportState to
 * drop before closing. Unloading unsubscribes the handlers and may raise a one-time survey prompt.
 */
namespace DorleRex.Dialog
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using DorleRex.Helper;
    using DorleRex.Resources;
    using CommonUI.Controls;
    using System.Windows.Controls;

    /// <summary>
    /// this dialog will show progress while transcode editing file to specific video format.
    /// </summary>
    public partial class ExportDialog : ShellDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Used twice: as the timer interval in milliseconds and as the 100 percent value that ends
        /// progress polling.
        /// </summary>
        private const int PROCESS_INTERVAL = 100;
        private string _errorMsg = string.Empty;
        /// <summary>
        /// True while the export runs. Only the finish handlers set it false, and both the timer
        /// and CancleExport wait on that change.
        /// </summary>
        private bool _exportState = true;
        private string _exportPath = string.Empty;
        private bool _exportSuccess;
        private uint _errorCode;
        private bool _needExtension;
        private bool isExportAudioOnly = false;
        private DispatcherTimer exportTimer;
        private FilePlaybackController playbackController;
        private int _process;
        /// <summary>
        /// With isExit set, a successful export closes the dialog on its own. isCanceled keeps a
        /// canceled export out of the survey count.
        /// </summary>
        private bool isExit;
        private bool isCanceled;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets a value indicating whether on off export.
        /// </summary>
        public bool ExportState
        {
            get
            {
                return this._exportState;
            }

            set
            {
                if (value != this._exportState)
                {
                    this._exportState = value;
                    this.OnPropertyChanged("ExportState");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether need extension.
        /// </summary>
        public bool NeedExtension
        {
            get
            {
                return this._needExtension;
            }

            set
            {
                if (value != this._needExtension)
                {
                    this._needExtension = value;
                    this.OnPropertyChanged("NeedExtension");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether export success.
        /// </summary>
        public bool ExportSuccess
        {
            get
            {
                return this._exportSuccess;
            }

            set
            {
                if (value != this._exportSuccess)
                {
                    this._exportSuccess = value;
                    this.OnPropertyChanged("ExportSuccess");
                    // The footer update is queued on the window's dispatcher rather than run
                    // inline; this setter is called from the controller's finish handlers.
                    this.Dispatcher.BeginInvoke(new Action(() => { this.UpdateFooterButtons(); }));
                }
            }
        }

        private void UpdateFooterButtons()
        {
            // Success shows the exit and explore buttons. Anything else, including the starting
            // state, shows only the cancel button.
            if (this._exportSuccess)
            {
                this.ShowFooterButtons(this.exitBtn, this.exploreBtn);
            }
            else
            {
                this.ShowFooterButtons(this.cancelBtn);
            }
        }

        /// <summary>
        /// Builds a fresh right-aligned row and makes it the frame's footer, replacing the previous
        /// footer. It does nothing while exportFrame is null.
        /// </summary>
        private void ShowFooterButtons(params Button[] buttons)
        {
            if (this.exportFrame == null)
            {
                return;
            }

            var sp = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            foreach (var btn in buttons)
            {
                // A WPF element can have only one logical parent, so each button is first taken
                // out of whatever panel holds it, such as the previous footer row.
                var parent = btn.Parent as Panel;
                if (parent != null)
                {
                    parent.Children.Remove(btn);
                }

                btn.Visibility = Visibility.Visible;
                sp.Children.Add(btn);
            }

            this.exportFrame.FooterContent = sp;
        }

        /// <summary>
        /// Raises the event <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets or sets the progressing of recorded.
        /// </summary>
        public int ExportProgress
        {
            get
            {
                return this._process;
            }

            set
            {
                // ExportProgress is raised only when the value really changes.
                if (this._process != value)
                {
                    this._process = value;
                    this.OnPropertyChanged("ExportProgress");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDialog"/> class.
        /// </summary>
        public ExportDialog(string path, FilePlaybackController playbackController, bool isAudioOnly, bool isExit = false)
        {
            // DataContext is set before InitializeComponent, so bindings created while the XAML
            // loads already find this window.
            this.DataContext = this;
            this.InitializeComponent();
            this.Loaded += ExportDialog_Loaded;
            this.Unloaded += this.ExportDialog_Unloaded;

            this._exportPath = path;
            this._needExtension = false;
            this.isExit = isExit;

            this._errorMsg = Strings.IDS_PROCESSING;
            this.isExportAudioOnly = isAudioOnly;
            if (this.isExportAudioOnly)
            {
                // The audio-only flag picks the title here and the result texts later.
                this.titleTxt.Text = Strings.IDS_SAVING_AUDIO;
            }
            else
            {
                this.titleTxt.Text = Strings.IDS_SAVING_VIDEO;
            }

            this.playbackController = playbackController;
        }

        private void ExportDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // These unsubscriptions pair with the subscriptions made in Loaded, so a controller
            // that outlives the dialog no longer calls into it.
            this.playbackController.TranscodeFinished -= this.PlaybackController_TranscodeFinished;
            this.playbackController.CreateFinished -= this.PlaybackController_CreateFinished;
            if (!App.IsVLProduct && !CommonSettings.Instance.IsSurveyDone)
            {
                // The survey prompt is offered only once. After at least three counted exports,
                // IsSurveyDone is set and saved before the message box is queued, so later unloads
                // skip this block.
                if (CommonSettings.Instance.ExportNumber >= 3)
                {
                    CommonSettings.Instance.IsSurveyDone = true;
                    CommonSettings.Instance.Save();

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (UXMessageBox.Show(Strings.IDS_SURVEY_MESSAGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // A Yes answer opens the survey page through the shell.
                            System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=16448");
                        }
                    }));
                }
            }
        }

        private void ExportDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.playbackController.TranscodeFinished += this.PlaybackController_TranscodeFinished;
            this.playbackController.CreateFinished += this.PlaybackController_CreateFinished;

            // The null check keeps a second Loaded event from creating and starting another timer.
            if (exportTimer == null)
            {
                this.exportTimer = new DispatcherTimer();
                exportTimer.Interval = TimeSpan.FromMilliseconds(PROCESS_INTERVAL);
                this.exportTimer.Tick += timeTrackingTimer_Tick;
                this.exportStatus.Value = 0;
                this.exportTimer.Start();
            }

            // At this point ExportSuccess is still false, so the footer starts with only the
            // cancel button.
            this.UpdateFooterButtons();
        }

        private void PlaybackController_CreateFinished(object sender, ExportEventArgs e)
        {
            // A nonzero result from the create step means failure: polling stops, both flags drop,
            // and the button and result texts are set on the dispatcher. A zero result leaves
            // everything to TranscodeFinished.
            if (e.Result != 0)
            {
                this.exportTimer.Stop();
                this.ExportSuccess = false;
                this.ExportState = false;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    cancelBtn.Content = Strings.IDS_OK;
                    if (this.isExportAudioOnly)
                    {
                        ExportResult.Text = ExportSuccess ? Strings.IDS_SAVE_AUDIO_SUCESSFULLY : Strings.IDS_SAVE_AUDIO_FAILED;
                    }
                    else
                    {
                        ExportResult.Text = ExportSuccess ? Strings.IDS_SAVE_SUCESSFULLY : Strings.IDS_SAVE_FAILED;
                    }
                }));
            }
        }

        private void PlaybackController_TranscodeFinished(object sender, ExportEventArgs e)
        {
            if (e.Result == 0)
            {
                // Assigning the field directly pins progress at 100, so the timer stops reading
                // the controller. No ExportProgress notification is raised.
                this._process = PROCESS_INTERVAL;
                this.ExportSuccess = true;
                if (this.isExit)
                {
                    // With isExit set, the exit click is queued on the dispatcher rather than
                    // called inline. It ends in CancleExport closing the window.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.exitButton_Click(null, null);
                    }));
                }

                // An export adds to the survey export count only if it was not canceled and the
                // survey is still pending.
                if (!this.isCanceled)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!App.IsVLProduct && !CommonSettings.Instance.IsSurveyDone)
                        {
                            CommonSettings.Instance.ExportNumber++;
                            CommonSettings.Instance.Save();
                        }
                    }));
                }
            }

            // ExportState is set false for every result, success or failure. This ends the timer's
            // polling and the wait loop in CancleExport.
            this.ExportState = false;
        }

        private void timeTrackingTimer_Tick(object sender, EventArgs e)
        {
            // Once the export ends, the cancel button reads as OK and the result text follows
            // ExportSuccess. The timer then stops, so this branch runs only once.
            if (!this.ExportState)
            {
                this.cancelBtn.Content = Strings.IDS_OK;
                if (this.isExportAudioOnly)
                {
                    this.ExportResult.Text = ExportSuccess ? Strings.IDS_SAVE_AUDIO_SUCESSFULLY : Strings.IDS_SAVE_AUDIO_FAILED;
                }
                else
                {
                    this.ExportResult.Text = ExportSuccess ? Strings.IDS_SAVE_SUCESSFULLY : Strings.IDS_SAVE_FAILED;
                }
                this.exportTimer.Stop();
            }
            else
            {
                // Progress is read only while it is below 100. The controller returns a fraction,
                // so 0.42 becomes 42 and is shown as the processing text followed by " (42%)".
                if (this._process < PROCESS_INTERVAL)
                {
                    double process = 0;
                    process = this.playbackController.GetProgressPercentage();
                    this._process = (int)(process * 100);
                }

                this.exportStatus.Value = this._process;
                this.progressText.Text = this._errorMsg + " (" + this._process.ToString() + "%)";
            }
        }

        /// <summary>
        /// Cancel exporting when client canceled it. 
        /// </summary>
        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            this.CancleExport();
        }

        /// <summary>
        /// Cancel exporting when client canceled it.
        /// </summary>
        public void CancleExport()
        {
            // Set first, so a TranscodeFinished that arrives during the cancel is not counted for
            // the survey.
            this.isCanceled = true;
            // If the export is still running, polling stops and the controller is asked to cancel.
            // The method then blocks the calling thread in 20 ms steps until ExportState turns
            // false, which only the finish handlers do, and only then closes the window.
            if (this.ExportState)
            {
                this.exportTimer.Stop();
                this.playbackController.CancelExpot();
                while (this.ExportState)
                {
                    System.Threading.Thread.Sleep(20);
                }

                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove requires the left button to be down, so mouse moves without it are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void OpenExportFolder_Click(object sender, RoutedEventArgs e)
        {
            string pathToOpen = _exportPath;
            try
            {
                // A directory is opened as it is. A file is opened through explorer's /select
                // switch, so its folder opens with the file highlighted.
                bool isDirectory = (File.GetAttributes(pathToOpen) & FileAttributes.Directory) == FileAttributes.Directory;

                System.Diagnostics.Process.Start("explorer.exe", isDirectory ? pathToOpen : $"/select, \"{pathToOpen}\"");
            }
            catch (Exception)
            {
                //ignore
            }

            // Any error, such as GetAttributes throwing for a path that no longer exists, is
            // ignored, and the dialog closes either way.
            this.Close();
        }
    }
}

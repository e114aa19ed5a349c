/*
 * Presents song information retrieval, run by a MusicInformationViewModel taken from the
 * composition container, as an IProgressInfo entry in the shared IProgressInfoViewModel. On
 * construction it subscribes to both main window closing events and to the music view model's
 * PropertyChanged, and re-raises TotalProgress and TotalRemainTime changes.
 * AddGetSongInformationProgressInfo and RemoveGetSongInformationProgressInfo put this instance
 * into and out of the progress list. The description and other display values are fixed, while
 * progress, remaining time and the commands delegate to the music view model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    class GetSongInformationProgressInfoViewModel : ViewModelBase, IProgressInfo
    {
        public GetSongInformationProgressInfoViewModel()
        {
            // The music view model field is already set when this runs, because field initializers
            // run before the constructor body. If the current main window is missing or is not a
            // MainWindow, closing is never watched.
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                // Auto-run closing shares the handler with normal closing.
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }

            if (musicInformationViewModel != null)
            {
                musicInformationViewModel.PropertyChanged += musicInformationViewModel_PropertyChanged;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Respects a cancellation already set by an earlier handler.
            if (e.Cancel)
                return;

            // Only an active retrieval triggers the OK/Cancel prompt, and choosing Cancel sets
            // e.Cancel so the window stays open.
            if (musicInformationViewModel.IsRetriving)
            {
                if (UXMessageBox.Show(Strings.IDS_GETTING_SONG_INFORMATION_UNFINISHED,
                    Sdk.Resources.Strings.IDS_ERROR,
                    MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                // IsAppExit is already true when CancelCommand executes.
                musicInformationViewModel.IsAppExit = true;
                musicInformationViewModel.CancelCommand.Execute(null);
            }
        }
        private void musicInformationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property name is ignored, and the comparison ignores case.
            if (e.PropertyName.Equals("TotalProgress", StringComparison.OrdinalIgnoreCase))
            {
                ReportPropertyChanged("TotalProgress");
            }

            else if (e.PropertyName.Equals("TotalRemainTime", StringComparison.OrdinalIgnoreCase))
            {
                ReportPropertyChanged("TotalRemainTime");
            }
        }

        public void AddGetSongInformationProgressInfo()
        {
            // Passes this object, and RemoveGetSongInformationProgressInfo takes the same
            // reference back out.
            this.progressInfoViewModel.Add(this);

        }

        public void RemoveGetSongInformationProgressInfo()
        {
            this.progressInfoViewModel.Remove(this);
        }

        public string Description
        {
            get
            {
                return Strings.IDS_GETTING_SONG_INFORMATION;
            }
        }

        public string ProgressInfo
        {
            get
            {
                return String.Empty;
            }
        }

        public int TotalProgress
        {
            get
            {
                // Computed from the music view model on each read and cast to int.
                return (int) musicInformationViewModel.TotalProgress;
            }
        }


        public string ProgressDetails
        {
            get
            {
                return String.Empty;
            }
        }

        public bool HasTotalRemainTime
        {
            get
            {
                // Fixed at true, so remaining time is reported as always available.
                return true;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get
            {
                return musicInformationViewModel.TotalRemainTime;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Each get yields a new GenericCommand whose checks and execution go straight to
                // the music view model's CancelCommand.
                return new GenericCommand()
                {
                    CanExecuteCallback = a => { return musicInformationViewModel.CancelCommand.CanExecute(null); },
                    ExecuteCallback = a =>
                    {
                        musicInformationViewModel?.CancelCommand.Execute(null);
                    },
                };
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                // Uses the same pattern around RestoreCommand.
                return new GenericCommand()
                {
                    CanExecuteCallback = a => { return musicInformationViewModel.RestoreCommand.CanExecute(null); },
                    ExecuteCallback = a =>
                    {
                        musicInformationViewModel.RestoreCommand.Execute(null);
                    },
                };
            }
        }

        bool IProgressInfo.IsIndeterminate
        {
            get
            {
                return false;
            }
        }

        public string ProgressBubble
        {
            get
            {
                return string.Empty;
            }
        }
        public bool IsCancelButtonHidden
        {
            get
            {
                return false;
            }
        }

        public bool IsSuccessfullyDone
        {
            get
            {
                return false;
            }
        }

        public string ToolTip => null;
        

        /// <summary>
        /// The static field initializer builds the shared instance, running the constructor and its
        /// subscriptions.
        /// </summary>
        static GetSongInformationProgressInfoViewModel instance = new GetSongInformationProgressInfoViewModel();

        public static GetSongInformationProgressInfoViewModel Instance { get { return instance; } }

        /// <summary>
        /// Resolved from the container for each instance, ahead of the constructor body.
        /// </summary>
        readonly IProgressInfoViewModel progressInfoViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        readonly MusicInformationViewModel musicInformationViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MusicInformationViewModel>();

    }
}

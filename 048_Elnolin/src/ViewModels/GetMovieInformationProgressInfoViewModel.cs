/*
 * Shows the movie and TV show metadata retrieval run by a MovieAndTVShowInformationViewModel as an
 * IProgressInfo entry in an IProgressInfoViewModel list. Both view models come from the
 * composition container. The constructor subscribes to both main window closing events and to the
 * source's PropertyChanged, and re-raises TotalProgress and TotalRemainTime changes so bindings on
 * this object refresh. Callers put the entry into the list with AddGetMovieInformationProgressInfo
 * and take it out with RemoveGetMovieInformationProgressInfo. Most display properties are
 * constants, while progress, remaining time and both commands read through to the source view
 * model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    class GetMovieInformationProgressInfoViewModel : ViewModelBase, IProgressInfo
    {
        public GetMovieInformationProgressInfoViewModel()
        {
            // Field initializers have already run at this point, so both injected view models are
            // resolved before this body. Only a main window of type MainWindow gets hooked, so if
            // none is set when the instance is built, exit handling is never attached.
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                // The ordinary close and the auto-run close both go through the same handler.
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }

            if (movieInformationViewModel != null)
            {
                movieInformationViewModel.PropertyChanged += movieInformationViewModel_PropertyChanged;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An earlier handler has already cancelled the close, so no prompt is shown.
            if (e.Cancel)
                return;

            // While a retrieval is in progress the user chooses: Cancel keeps the window open, and
            // OK stops the retrieval and lets the close continue.
            if (movieInformationViewModel.IsRetriving)
            {
                if (UXMessageBox.Show(Strings.IDS_GETTING_SONG_INFORMATION_UNFINISHED,
                    Sdk.Resources.Strings.IDS_ERROR,
                    MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                // The flag is set before CancelCommand runs, so it is already true while the
                // cancellation executes.
                movieInformationViewModel.IsAppExit = true;
                movieInformationViewModel.CancelCommand.Execute(null);
            }
        }
        private void movieInformationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two names are re-raised, compared case-insensitively, and other changes
            // on the source are not forwarded.
            if (e.PropertyName.Equals("TotalProgress", StringComparison.OrdinalIgnoreCase))
            {
                ReportPropertyChanged("TotalProgress");
            }

            else if (e.PropertyName.Equals("TotalRemainTime", StringComparison.OrdinalIgnoreCase))
            {
                ReportPropertyChanged("TotalRemainTime");
            }
        }

        public void AddGetMovieInformationProgressInfo()
        {
            // Pairs with RemoveGetMovieInformationProgressInfo, and both pass this object itself.
            this.progressInfoViewModel.Add(this);

        }

        public void RemoveGetMovieInformationProgressInfo()
        {
            this.progressInfoViewModel.Remove(this);
        }

        public string Description
        {
            get
            {
                // Example: TVShow gives the TV show text, while Movie or any other type gives the
                // movie text.
                if (movieInformationViewModel.CurrentMetaDataType == MovieAndTVShowInformationViewModel.MetaDataType.Movie)
                {
                    return Strings.IDS_UPDATING_MOVIE_INFORMATION;
                }
                else if (movieInformationViewModel.CurrentMetaDataType == MovieAndTVShowInformationViewModel.MetaDataType.TVShow)
                {
                    return Strings.IDS_UPDATING_TVSHOW_INFORMATION;
                }

                return Strings.IDS_UPDATING_MOVIE_INFORMATION;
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
                // Read from the source on every get and cast to int.
                return (int) movieInformationViewModel.TotalProgress;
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
                // Always true, so consumers treat TotalRemainTime as available at all times.
                return true;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get
            {
                return movieInformationViewModel.TotalRemainTime;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // A new wrapper is built on every get, and it asks and runs the source
                // CancelCommand each time, so availability follows the source.
                return new GenericCommand()
                {
                    CanExecuteCallback = a => { return movieInformationViewModel.CancelCommand.CanExecute(null); },
                    ExecuteCallback = a =>
                    {
                        movieInformationViewModel?.CancelCommand.Execute(null);
                    },
                };
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                // Wraps the source RestoreCommand in the same way, freshly built on each get.
                return new GenericCommand()
                {
                    CanExecuteCallback = a => { return movieInformationViewModel.RestoreCommand.CanExecute(null); },
                    ExecuteCallback = a =>
                    {
                        movieInformationViewModel.RestoreCommand.Execute(null);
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
        /// The shared instance is created by the static field initializer, which also runs the
        /// constructor's event subscriptions.
        /// </summary>
        static GetMovieInformationProgressInfoViewModel instance = new GetMovieInformationProgressInfoViewModel();

        public static GetMovieInformationProgressInfoViewModel Instance { get { return instance; } }

        /// <summary>
        /// Both dependencies come from the composition container when an instance is built, before
        /// the constructor body runs.
        /// </summary>
        readonly IProgressInfoViewModel progressInfoViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        readonly MovieAndTVShowInformationViewModel movieInformationViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>();

    }
}

/*
 * Shows progress for the task that updates information for selected movies, as an entry in the
 * shared progress list. Init runs once and subscribes to task state changes from the indexing
 * manager, the static progress event of UpdateSelectMovieTask, and the main window's closing
 * events. When an UpdateSelectMovieTask starts, the counters are reset and setting
 * IsGetOnlineInfoActive adds this object to the list; when it stops, the object is removed.
 * Progress events fill TotalProgress and ProgressInfo on the dispatcher, and each setter queues
 * its own property-change notification.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ellemex.FileScannerLib.MovieAndTVShow;
using Ellemex.Library;
using Elnolin.IndexingManager;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{    
    public class GetSelectedMovieInfoProgressViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// This is resolved from the composition container during construction, so the container
        /// must be ready before Instance is first read.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        private bool isInit = false;

        private static GetSelectedMovieInfoProgressViewModel instance;
        /// <summary>
        /// A single shared object is created on first access, so only one set of subscriptions
        /// exists through this property.
        /// </summary>
        public static GetSelectedMovieInfoProgressViewModel Instance
        {
            get { return instance ?? (instance = new GetSelectedMovieInfoProgressViewModel()); }
        }       

        public void Init()
        {
            // Without this guard a second call would attach every handler again, and each progress
            // event would then be applied twice.
            if (isInit)
            {
                return;
            }

            isInit = true;

            MediaLibraryIndexingManager.Instance.TaskRunningStateChange += indexingManager_TaskRunningStateChange;

            UpdateSelectMovieTask.GetOnlineMovieInfoProgressChanged += GetMovieOnlineInfoTask_GetOnlineMovieInfoProgressChanged;            

            // The closing hooks depend on the main window already being a MainWindow when Init
            // runs; otherwise nothing removes the task on shutdown.
            var mainWindow = Application.Current.MainWindow as MainWindow;

            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the window makes the same call to the indexing manager that CancelCommand
            // makes.
            MediaLibraryIndexingManager.Instance.RemoveGetOnlineMovieInfoTask();
        }

        private void GetMovieOnlineInfoTask_GetOnlineMovieInfoProgressChanged(object sender, GetOnlineMovieAndTVShowInfoEventArgs e)
        {   
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // This is a truncated percentage: 5 processed of 12 gives 0.4166…, then 41.66…,
                // which is stored as 41.
                TotalProgress = (int)(100 * (e.ProcessCount * 1.0 / e.TotalCount));
                ProgressInfo = e.ProcessCount + "/" + e.TotalCount;
            }));    
        }

        private void indexingManager_TaskRunningStateChange(object sender, TaskRunningStateChangeEventArgs e)
        {
            // Only UpdateSelectMovieTask events are handled; all other tasks are ignored here, and
            // nothing is sent to analytics when the task finishes.
            if (e.Task is UpdateSelectMovieTask && e.IsInProgress)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ProgressInfo = string.Empty;
                    TotalProgress = 0;
                    // This is set last, after the counters are cleared, so the entry joins the
                    // progress list already showing zero instead of the previous run's numbers.
                    IsGetOnlineInfoActive = true;
                }));
            }
            else if (e.Task is UpdateSelectMovieTask && !e.IsInProgress)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsGetOnlineInfoActive = false;
                }));
            }
        }
           
        #region Implement IProgressInfo

        private bool isGetOnlineInfoActive;
        /// <summary>
        /// Add and Remove on the shared list run only when the value actually flips, so repeated
        /// start or stop events cannot add this object twice.
        /// </summary>
        public bool IsGetOnlineInfoActive
        {
            get { return isGetOnlineInfoActive; }
            private set
            {
                if (isGetOnlineInfoActive != value)
                {
                    isGetOnlineInfoActive = value;

                    if (isGetOnlineInfoActive)
                    {
                        progressInfoViewModel.Add(this);
                    }
                    else
                    {
                        progressInfoViewModel.Remove(this);
                    }
                }
            }
        }

        public string Description
        {
            get { return Strings.IDS_UPDATING_MOVIE_INFORMATION; }
        }

        /// <summary>
        /// This starts true and no code in this class clears it, so IsIndeterminate stays true
        /// unless another caller uses the public setter.
        /// </summary>
        private bool isIndeterminate = true;   

        private string progressInfo;
        
        public string ProgressInfo
        {
            get { return progressInfo; }
            set
            {                
                if (progressInfo != value)
                {
                    progressInfo = value;                    

                    // The value is stored immediately, but the notification is queued on the
                    // dispatcher, so the UI reads it on a later cycle.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReportPropertyChanged("ProgressInfo"); 
                    }));                    
                }
            }
        }

        private int totalProgress;
        public int TotalProgress
        {
            get { return totalProgress; }
            // Only this class and subclasses can set it; the progress handler is the normal
            // writer.
            protected set
            {
                if (value != totalProgress)
                {
                    totalProgress = value;

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReportPropertyChanged("TotalProgress");
                    }));                        
                }
            }
        }

        /// <summary>
        /// These are fixed answers for interface members this entry does not use.
        /// </summary>
        public string ProgressDetails
        {
            get { return string.Empty; }
        }        

        public bool HasTotalRemainTime
        {
            get { return false; }
        }

        public TimeSpan TotalRemainTime
        {
            get { return TimeSpan.Zero; }
        }

        public ICommand CancelCommand
        {
            get
            {
                // The command is rebuilt on each read. It is enabled only while the entry is
                // active and, when run, asks the indexing manager to remove its online-info task.
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        return this.IsGetOnlineInfoActive;
                    },
                    ExecuteCallback = (a) =>
                    {
                        MediaLibraryIndexingManager.Instance.RemoveGetOnlineMovieInfoTask();
                    }
                };
            }
        }

        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        public bool IsIndeterminate
        {
            get { return isIndeterminate; }
            set
            {
                if (isIndeterminate != value)
                {
                    isIndeterminate = value;

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ReportPropertyChanged("IsIndeterminate");
                    }));                    
                }
            }
        }

        public string ProgressBubble
        {
            get { return string.Empty; }
        }       

        public bool IsCancelButtonHidden
        {
            get { return false; }
        }

        public bool IsSuccessfullyDone
        {
            get { return false; }
        }

        public string ToolTip
        {
            get { return null; }
        }

        #endregion //Implement IProgressInfo
    }
}

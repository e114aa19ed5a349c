/*
 * Tracks the background task that fetches movie information online and shows it as an entry in the
 * shared progress list. Init runs once and subscribes to three sources: task state changes from
 * the indexing manager, the task's static progress event, and the main window's closing events.
 * When the task starts, the counters are reset and setting IsGetOnlineInfoActive adds this object
 * to the list. When it finishes, the object is removed and the per-source result counts are sent
 * to analytics. Progress events set TotalProgress and ProgressInfo on the dispatcher. Closing the
 * window or running CancelCommand removes the task from the indexing manager.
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
    public class GetOnlineMovieInfoProgressViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// This is resolved from the composition container when the object is constructed, so the
        /// container must be able to supply it before Instance is first read.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        private bool isInit = false;

        private static GetOnlineMovieInfoProgressViewModel instance;
        /// <summary>
        /// The object is created lazily on first access, and every caller shares it along with its
        /// event subscriptions.
        /// </summary>
        public static GetOnlineMovieInfoProgressViewModel Instance
        {
            get { return instance ?? (instance = new GetOnlineMovieInfoProgressViewModel()); }
        }       

        public void Init()
        {
            // This guard stops the handlers from being attached twice; a second subscription would
            // run every progress update and analytics report twice.
            if (isInit)
            {
                return;
            }

            isInit = true;

            MediaLibraryIndexingManager.Instance.TaskRunningStateChange += indexingManager_TaskRunningStateChange;

            GetMovieOnlineInfoTask.GetOnlineMovieInfoProgressChanged += GetMovieOnlineInfoTask_GetOnlineMovieInfoProgressChanged;            

            // The closing hooks are attached only if, when Init runs, the application's main
            // window exists and is a MainWindow; otherwise shutdown does not remove the task.
            var mainWindow = Application.Current.MainWindow as MainWindow;

            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                // Both shutdown paths share one handler, so either kind of close removes the
                // online-info task.
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MediaLibraryIndexingManager.Instance.RemoveGetOnlineMovieInfoTask();
        }

        private void GetMovieOnlineInfoTask_GetOnlineMovieInfoProgressChanged(object sender, GetOnlineMovieAndTVShowInfoEventArgs e)
        {   
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Multiplying by 1.0 forces floating division before scaling, and the cast
                // truncates: 3 of 8 gives 0.375, then 37.5, then 37.
                TotalProgress = (int)(100 * (e.ProcessCount * 1.0 / e.TotalCount));
                // This shows the raw counts, for example "3/8".
                ProgressInfo = e.ProcessCount + "/" + e.TotalCount;
            }));    
        }

        private void indexingManager_TaskRunningStateChange(object sender, TaskRunningStateChangeEventArgs e)
        {
            // Events for other task types match neither branch and are ignored.
            if (e.Task is GetMovieOnlineInfoTask && e.IsInProgress)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // This clears the previous run's values before the entry is shown again, and
                    // switches to a determinate bar because progress events carry exact counts.
                    ProgressInfo = string.Empty;
                    TotalProgress = 0;
                    IsGetOnlineInfoActive = true;

                    IsIndeterminate = false;
                }));
            }
            else if (e.Task is GetMovieOnlineInfoTask && !e.IsInProgress)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsGetOnlineInfoActive = false;
                }));

                var task = e.Task as GetMovieOnlineInfoTask;

                if (task != null)
                {                    
                    // Each of the three counters is sent only when it is above zero, under its own
                    // label, with the count as the event value.
                    if (task.GetDataByFileNameCount > 0)
                    {
                        GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", task.GetDataByFileNameCount, "Get movie info from online", "Auto got movie info by file name");
                    }
                    
                    if (task.GetDataByFolderNameCount > 0)
                    {
                        GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", task.GetDataByFolderNameCount, "Get movie info from online", "Auto got movie info by folder name");
                    }                    
                    
                    if (task.FailToGetDataByFolderNameCount > 0)
                    {
                        GAnalyticsHelper.TrackLevelTwoEvent("Happend Screen", task.FailToGetDataByFolderNameCount, "Get movie info from online", "Failed to auto get movie info");
                    }
                }
            }
        }
           
        #region Implement IProgressInfo

        private bool isGetOnlineInfoActive;
        /// <summary>
        /// The private setter controls membership in the shared progress list: true adds this
        /// object and false removes it. The equality check means repeated start or finish events
        /// add or remove it only once.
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
            get { return Strings.IDS_GET_MOVIES_INFO; }
        }

        /// <summary>
        /// This starts true; the start branch of the task-state handler sets it to false.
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

                    // The field changes at once, but the change notification is queued on the
                    // dispatcher, so bindings see the new value on a later dispatcher cycle.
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
            // This holds the truncated percentage from the progress handler, 0 to 100 when
            // ProcessCount stays within TotalCount.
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
        /// These are fixed values for members this entry does not use: no details and no remaining
        /// time.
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
                // A new command object is built on every read. It can run only while the entry is
                // active, and running it asks the indexing manager to remove the online-info task.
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
            // Going back is not offered, so a shared do-nothing command is returned.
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

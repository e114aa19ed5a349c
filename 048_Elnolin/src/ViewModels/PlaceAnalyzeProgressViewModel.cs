/*
 * Shows place analysis as an indeterminate entry in the shared progress list while the indexing
 * manager runs a place-analyze or IPTC-upgrade task. A single lazily created instance subscribes
 * once, in Init, to the manager's task state changes. Each change of a relevant task is marshalled
 * to the dispatcher, where the IsPlaceAnalyzingActive setter adds or removes this object from the
 * progress info view model. The remaining IProgressInfo members return fixed values, and the
 * cancel command removes both task types from the manager.
 */
namespace Elnolin.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Elnolin.Features;
    using Elnolin.IndexingManager;
    using Elnolin.Resources;
    using Elnolin.Sdk;
    using Elnolin.Sdk.ViewModels;

    using Ellemex;
    using Ellemex.FileScannerLib;
    using Ellemex.Library;

    #endregion
 
    public class PlaceAnalyzeProgressViewModel : ViewModelBase, IProgressInfo
    {
        #region Non-Public Data

        /// <summary>
        /// Resolved from the composition container when the instance is constructed, so the
        /// container must be ready before Instance is first read.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = 
            CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel> ();

        private bool isInit;        
        private static PlaceAnalyzeProgressViewModel instance;
        private bool isPlaceAnalyzingActive;

        #endregion

        /// <summary>
        /// Creates the instance on first read and returns the same one afterwards; the constructor
        /// runs only then.
        /// </summary>
        public static PlaceAnalyzeProgressViewModel Instance
        {
            get
            {
                return instance ?? (instance = new PlaceAnalyzeProgressViewModel ());
            }
        }

        /// <summary>
        /// Must be called before any task changes are tracked; the isInit guard keeps repeated
        /// calls from subscribing the handler twice.
        /// </summary>
        public void Init()
        {
            if (isInit)
            {
                return;
            }
            isInit = true;
            MediaLibraryIndexingManager.Instance.TaskRunningStateChange += indexingManager_TaskRunningStateChange;
        }

        /// <summary>
        /// Tasks of other types are ignored. A relevant task in progress queues true, and one not
        /// in progress queues false. BeginInvoke returns at once, so the setter runs later on the
        /// dispatcher thread, in queue order.
        /// </summary>
        void indexingManager_TaskRunningStateChange (object sender, TaskRunningStateChangeEventArgs e)
        {
            if ((e.Task is PlaceAnalyzeTask || e.Task is IPTCUpgradeTask) && e.IsInProgress)
            {
                this.Dispatcher.BeginInvoke (
                      new Action (() => { this.IsPlaceAnalyzingActive = true; }));
            }
            else
            {
                if ((e.Task is PlaceAnalyzeTask || e.Task is IPTCUpgradeTask) && !e.IsInProgress)
                {
                    this.Dispatcher.BeginInvoke (
                          new Action (() => { this.IsPlaceAnalyzingActive = false; }));
                }
            }
        }
        public bool IsPlaceAnalyzingActive
        {
            get
            {
                return isPlaceAnalyzingActive;
            }
            private set
            {
                // Acts only on a real change. Two start notifications in a row add this object to
                // the progress list once, and a stop without a prior start removes nothing.
                if (isPlaceAnalyzingActive != value)
                {
                    isPlaceAnalyzingActive = value;
                    if (isPlaceAnalyzingActive)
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
        #region IProgressInfo Members

        public string Description
        {
            get
            {
                return Strings.IDS_PLACES_ANALYZING;
            }
        }

        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// No measured progress: the total stays 0 and IsIndeterminate below is true.
        /// </summary>
        public int TotalProgress
        {
            get
            {
                return 0;
            }
        }

        public string ProgressDetails
        {
            get
            {
                return string.Empty;
            }
        }

        public bool HasTotalRemainTime
        {
            get
            {
                return false;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// A new command object is built on each read. It can run only while analysis is active,
        /// and it removes the IPTC-upgrade task before the place-analyze task. It does not clear
        /// the flag itself; that happens only through a not-in-progress notification.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => IsPlaceAnalyzingActive,
                    ExecuteCallback = a => { 
                        MediaLibraryIndexingManager.Instance.RemoveIPTCUpgradeTask ();
                        MediaLibraryIndexingManager.Instance.RemovePlaceAnalyzeTask();
                        }
                };
            }
        }

        /// <summary>
        /// No back navigation: returns the shared null command.
        /// </summary>
        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        public bool IsIndeterminate
        {
            get
            {
                return true;
            }
        }

        public string ProgressBubble
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps the cancel button visible; IsSuccessfullyDone stays false and ToolTip null.
        /// </summary>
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

        public string ToolTip
        {
            get 
            { 
                return null; 
            }
        }

        #endregion
    }
}

/*
 * Routes the WPF shell between its screens through one shared instance. That instance loads the
 * Home, Backup, Restore and Sync module assemblies once and resolves view types from them by full
 * name. Most Goto methods re-post themselves to the UI dispatcher when called from another thread,
 * get the Prism region manager from the service locator, and register the target view in
 * "MainRegion" through AddView. They then build NavigationParameters, often a navigation-info
 * object holding an original and a working job, and call RequestNavigate with a relative URI whose
 * text matches the view name. RemoveView releases a view the region would otherwise keep, and
 * CurrentView and PreviousViewName track the last two screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Reflection;

using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;

using BackItUp.Infrastructure.Navigation;
using BackItUp.Infrastructure.Interface;
using BackItUp.Infrastructure.Extensions;
using BackItUp.NLogger;
using BackItUp.Infrastructure.Models;
using BIUCore.Models;
using BackItUp.Theme;
using Utilities.Common;
using Utilities.Extensions;
using Utilities.TransparentWindow;

namespace BackItUp.Infrastructure
{
    /// <summary>
    /// ViewController Singleton for BackItUp
    /// Use ViewController to locate every via name. During navigation, region will hold a refrence for your view until you remove it.
    /// In order to reduce memory useage, please use RemoveView() method before navigation.
    /// </summary>
    public sealed class ViewController
    {
        /// <summary>
        /// Module assemblies loaded in the constructor. The Goto methods call GetType on them with
        /// a full type name, which yields null when that name is not found, so each caller checks
        /// for null and returns without navigating.
        /// </summary>
        Assembly homeAssembly;
        Assembly backupAssembly;
        Assembly restoreAssembly;
        Assembly syncAssembly;

        #region Singleton functions

        /// <summary>
        /// Setting this copies the outgoing view's name into PreviousViewName before replacing it.
        /// Example: with a current view named HomeView, setting a view named BackupSourcesView
        /// leaves PreviousViewName as "HomeView". The first assignment, or one made while the
        /// current view is null, leaves PreviousViewName unchanged. Assigning the same view again
        /// makes both names equal.
        /// </summary>
        public IViewInfo CurrentView
        {
            get { return currentView; }
            set 
            {
                if (currentView != null)
                    PreviousViewName = currentView.ViewName;
                currentView = value; 
            }
        }
        private IViewInfo currentView;

        public string PreviousViewName
        {
            get { return previousViewName; }
            set { previousViewName = value; }
        }
        /// <summary>
        /// Starts empty and stays empty until CurrentView has been replaced at least once while it
        /// held a non-null view.
        /// </summary>
        private string previousViewName = string.Empty;

        /// <summary>
        /// Constructor for BackItUp.Infrastructure.ViewController
        /// </summary>
        private ViewController()
        {
            // Runs once, when Nested's static field is initialized. An exception from any of the
            // four loads escapes that static initializer, so reading Instance fails and no partly
            // built controller is ever handed out.
            LogHelper.UILogger.Debug("ViewController ctr");

            // load module assembly
            homeAssembly = Assembly.Load("BackItUp.Modules.Home");
            if (null == homeAssembly)
                throw new ArgumentNullException("Cannot find module: BackItUp.Modules.Home");
            backupAssembly = Assembly.Load("BackItUp.Modules.Backup");
            if (null == backupAssembly)
                throw new ArgumentNullException("Cannot find module: BackItUp.Modules.Backup");
            restoreAssembly = Assembly.Load("BackItUp.Modules.Restore");
            if (null == restoreAssembly)
                throw new ArgumentNullException("Cannot find module: BackItUp.Modules.Restore");
            syncAssembly = Assembly.Load("BackItUp.Modules.Sync");
            if (null == syncAssembly)
                throw new ArgumentNullException("Cannot find module: BackItUp.Modules.Sync");
        }
        #endregion

        #region Nested Singleton

        /// <summary>
        /// Holder class for the single instance: the CLR initializes its static readonly field at
        /// most once and before that field is used, so concurrent callers of Instance all get the
        /// same object.
        /// </summary>
        class Nested
        {
            internal static readonly ViewController instance = new ViewController();
        }
        /// <summary>
        /// Singleton main method 
        /// </summary>
        public static ViewController Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        #endregion

        #region View Helper Methods

        /// <summary>
        /// Remove the view from the region that's important for memory usage. The view is kept by region manager until you remove it forcely.
        /// </summary>
        /// <param name="viewName">the name of view that will be removed</param>
        public void RemoveView(string regionName, string viewName)
        {
            // Every lookup sits inside the try, so a missing region manager or region, or a
            // failure in Cleanup or Remove, is logged and swallowed, and the caller gets no sign
            // that the view stayed. When no view has that name, nothing happens.
            try
            {
                IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
                if (null == regionManager)
                    throw new ArgumentNullException("IRegionManager");
                IRegion region = regionManager.Regions[regionName];
                if (null == region)
                    throw new ArgumentNullException("IRegion");
                var view = region.GetView(viewName);
                if (view != null)
                {
                    // Cleanup runs before the view leaves the region, so views implementing
                    // ICleanup can release their own resources first. Views without it are simply
                    // removed.
                    if (view is ICleanup)
                        (view as ICleanup).Cleanup();
                    region.Remove(view);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("RemoveView exception", ex);
            }
        }

        /// <summary>
        /// Adds a view under viewName only when the region has none by that name, so repeated calls
        /// reuse the first instance instead of stacking copies. The instance comes from the service
        /// locator by type. The Goto methods call this just before RequestNavigate with a URI of
        /// the same text, so the region already holds the target. Unlike RemoveView, the manager
        /// and region lookups here sit outside the try, so failures there reach the caller.
        /// </summary>
        public void AddView(string regionName, string viewName, Type type)
        {
            // because Prism is not stable, when we get the view or add the view, we should control it on UI dispatcher
            // and wrap it with try ... Catch. 
            // This version of region exception issue was resolved, only error log is placed here to monitor.
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            IRegion region = regionManager.Regions[regionName];
            if (null == region)
                throw new ArgumentNullException("IRegion");
            try
            {
                // Only the GetView, creation and Add steps are guarded; their exceptions are
                // logged, and navigation that follows proceeds without the view being added.
                var view = region.GetView(viewName);
                if (view == null)
                {
                    view = ServiceLocator.Current.GetInstance(type);
                    region.Add(view, viewName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("AddView exception", ex);
            }
        }

        /// <summary>
        /// Returns the region's Context when it is a NavigationParameters, or null when the region
        /// name is unknown or its context is of another type. The returned object is the context
        /// itself, not a copy, so later changes to it are visible through the region.
        /// </summary>
        public NavigationParameters GetExistNavigationParameters(IRegionManager regionManager, string regionName)
        {
            NavigationParameters parameters = null;
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                parameters = regionManager.Regions[regionName].Context as NavigationParameters;
            }
            return parameters;
        }

        /// <summary>
        /// Opens a modal sign-in dialog for the chosen online target, passing obj on to the
        /// window's constructor. Off the UI thread the call is queued with BeginInvoke and returns
        /// at once, so the caller does not wait for the dialog. On the UI thread it returns only
        /// after the dialog closes, and without a current Application it does nothing.
        /// </summary>
        public void SignInToOnlineStorage(object obj, OnlineTarget onlineTarget = OnlineTarget.OneDrive)
        {
            if (null == Application.Current)
                return;
            // CheckAccess is false on any thread other than the dispatcher's. The same arguments
            // are posted back to this method so that it runs again on the UI thread, where the
            // check passes. The other Goto methods follow the same pattern.
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, OnlineTarget>(SignInToOnlineStorage), new object[] { obj, onlineTarget });
                return;
            }
            // WebDAV targets get a separate sign-in window. Either window type needs a constructor
            // that takes (OnlineTarget, object) in that order, with any further parameters optional.
            Type signInWindowType = backupAssembly.GetType(JobExtension.IsWebDavService(onlineTarget)
                                                            ? "BackItUp.Modules.Backup.Controls.WebDavSignInWindow"
                                                            : "BackItUp.Modules.Backup.Controls.SignInOutWindow");
            // A type name not found in the Backup module ends the call silently, with no window
            // shown.
            if (null == signInWindowType)
                return;
            // CreateInstance with OptionalParamBinding lets reflection pick a public constructor
            // matching (onlineTarget, obj) and fill any trailing optional parameters with their
            // defaults. The result is shown only if it is a Window.
            var signInWindow = signInWindowType.InvokeMember(null, BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.Instance | BindingFlags.OptionalParamBinding, null, null, new object[] { onlineTarget, obj });
            if (signInWindow != null && signInWindow is Window)
                (signInWindow as Window).ShowDialog();
        }

        /// <summary>
        /// Navigates MainRegion to the online sign-in page and passes two query-string values that
        /// the page reads from its URI. obj must be null or a boxed bool: true gives
        /// IsNavigationVisibility=true, null or false gives false, and any other type fails the
        /// cast.
        /// </summary>
        public void GotoSignInView(object obj, OnlineTarget onlineTarget = OnlineTarget.OneDrive)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, OnlineTarget>(GotoSignInView), new object[] { obj, onlineTarget });
                return;
            }
            // Returning here stops a second request from re-navigating to the page already shown.
            // This reads CurrentView.ViewName, so CurrentView must already be set.
            if (Instance.CurrentView.ViewName.CompareTo("OnlineSignInView") == 0)
                return;
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            // Resolved from the Home module. A missing type ends the call before anything is added
            // or navigated.
            Type OnlineSignInType = homeAssembly.GetType("BackItUp.Modules.Home.Cloud.OnlineSignInView");
            if (null == OnlineSignInType)
                return;
            AddView("MainRegion", "OnlineSignInView", OnlineSignInType); // This cannot be placed to startup, because navigation will crash.
            // Example: obj true and the OneDrive target build a relative URI of "OnlineSignInView"
            // followed by the query text carrying IsNavigationVisibility=true and
            // OnlineTarget=OneDrive, the enum member's name.
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("IsNavigationVisibility", ((bool?)obj == true) ? "true" : "false");
            uriQuery.Add("OnlineTarget", onlineTarget.ToString());
            Uri SignInViewPageUri = new Uri("OnlineSignInView" + uriQuery.ToString(), UriKind.Relative);
            regionManager.RequestNavigate("MainRegion",
                                            SignInViewPageUri,
                                            OnSignInNavigationCompleted);
        }
        /// <summary>
        /// Only logs the navigation outcome; no state changes here.
        /// </summary>
        private void OnSignInNavigationCompleted(NavigationResult result)
        {
            LogHelper.UILogger.DebugFormat("OnSignInNavigationCompleted, result is {0}", result.Result.ToString());
        }

        /// <summary>
        /// Navigate to account upgrade view
        /// </summary>
        /// <param name="settingInfo">Specify your purchase priority list and account info delegate method</param>
        /// <param name="isUserExistContext">Determin whether use old navigation parameter</param>
        public void GotoAccountUpgradeView(UpgradeSettingInfo settingInfo, bool isUserExistContext = true)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<UpgradeSettingInfo, bool>(GotoAccountUpgradeView), new object[] { settingInfo, isUserExistContext });
                return;
            }
            // settingInfo must not be null, because EventName is read first. A null or empty
            // EventName only skips the analytics event.
            if (!string.IsNullOrEmpty(settingInfo.EventName))
            {
                AnalyticsHelper.TrackEvent("Account", settingInfo.EventName);
            }
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            NavigationParameters param = null;
            // With isUserExistContext true, the MainRegion context object is reused, so whatever
            // parameters the current page received travel on to the upgrade page. Otherwise, or
            // when no such context exists, a fresh set is used.
            if (isUserExistContext)
                param = GetExistNavigationParameters(regionManager, "MainRegion");
            if (param == null)
                param = new NavigationParameters();
            // Remove then Add replaces any earlier setting under the same key. Example: a reused
            // context already holding an older UpgradeSettingInfo ends up with only the new one.
            // Because a reused object is the region's context itself, that change also shows
            // there.
            param.Remove(StringConstant.PARAM_KEY_CLOUD_UPGRADESETTINGINFO);
            param.Add(StringConstant.PARAM_KEY_CLOUD_UPGRADESETTINGINFO, settingInfo);

            // No completion callback is given, so unlike home and sign-in navigation the outcome
            // is not logged.
            regionManager.RequestNavigate("MainRegion", AccountUpgradeViewUri, param);
        }


        /// <summary>
        /// Navigate to home view page
        /// use Gotoview instead some place directly calls  regionManager.RequestNavigate("MainRegion",Home"));
        /// </summary>
        /// <param name="obj">modifiedJob for refreshing the home view</param>
        public void GotoHomeView(object obj)
        {
            // Chooses between two home pages. The no-job page opens only when the UI job list is
            // empty and no object is given; the regular home page opens otherwise. Example: zero
            // jobs with a Job passed in still goes to HomeView, carrying that job under the
            // modified-job key. Three jobs with obj null open HomeView with an empty parameter
            // set.
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoHomeView), new object[] { obj });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");

            // Start to navigate

            if (UIJobController.Instance.UiJobs.Count == 0 && obj == null)
            {
                // goto new job view if there is no job
                Type NoneJobHomeViewType = homeAssembly.GetType("BackItUp.Modules.Home.NoneJobHomeView");
                if (null == NoneJobHomeViewType)
                    return;
                // Only the no-job page is added through AddView. The HomeView branch navigates
                // without it, so that view is found or created by navigation using its name.
                AddView("MainRegion", "NoneJobHomeView", NoneJobHomeViewType);
                regionManager.RequestNavigate("MainRegion",
                                                HomeNoJobViewUri,
                                                OnHomeNavigationCompleted);
            }
            else
            {
                // goto home page with jobs
                NavigationParameters param = new NavigationParameters();
                // Only a Job instance is passed on. Any other non-null obj is dropped, and
                // HomeView receives an empty parameter set.
                if (obj != null && obj is Job)
                    param.Add(StringConstant.PARAM_KEY_HOME_MODIFIEDJOB, obj);
                regionManager.RequestNavigate("MainRegion",
                                                HomeViewUri,
                                                OnHomeNavigationCompleted,
                                                param);
            }
        }
        /// <summary>
        /// Both home branches report here; it only logs.
        /// </summary>
        private void OnHomeNavigationCompleted(NavigationResult result)
        {
            LogHelper.UILogger.DebugFormat("OnHomeNavigationCompleted, result is {0}", result.Result.ToString());
        }

        /// <summary>
        /// DEPRECATE => Please use: GotoSyncFolderSelectView()
        /// 
        /// Navigate to sync view page
        /// </summary>
        /// <param name="obj"></param>
        [Obsolete("SyncView is no longer in use, please use GotoSyncFolderSelectView instead")]
        public void GotoSyncView(object obj)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoSyncView), new object[] { obj });
                return;
            }
            // Marked obsolete with a warning rather than an error, so calls still compile. The
            // page view is tracked before navigation is requested, and SyncView is navigated to
            // without being added first.
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SyncList);
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            regionManager.RequestNavigate("MainRegion",
                                            SyncViewUri);
        }

        /// <summary>
        /// Navigate to sync folder select view page
        /// </summary>
        /// <param name="obj"></param>
        public void GotoSyncFolderSelectView(object obj)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoSyncFolderSelectView), new object[] { obj });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = syncAssembly.GetType("BackItUp.Modules.Sync.SyncFoldersSelectView");
            if (null == type)
                return;
            AddView("MainRegion", "SyncFoldersSelectView", type);

            // A SyncJob means editing that job. Null or any other type starts a new sync job from
            // Job.CreateNewJob.
            SyncJob sj = obj as SyncJob;
            NavigationParameters param = new NavigationParameters();
            SyncNaviInfo sni = new SyncNaviInfo();
            // Set to false first, then both branches assign it again, so the branch alone decides
            // the final value.
            sni.IsCreateNew = false;
            if (null != sj) // edit exist job
            {
                sni.OriginalJob = sj;
                sni.IsCreateNew = false;
            }
            else // create new job 
            {
                sni.OriginalJob = Job.CreateNewJob(JobType.Sync) as SyncJob;
                sni.IsCreateNew = true;
            }
            // TempJob is made from OriginalJob with Utility.DeepCopy, so the page receives both
            // the original job and a copy to work on.
            sni.TempJob = Utility.DeepCopy<SyncJob>(sni.OriginalJob);
            // The sync info goes under the backup job-utility key, the same key the backup pages
            // use for their navigation info.
            param.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, sni);

            regionManager.RequestNavigate("MainRegion",
                                            SyncFolderSelectViewUri,
                                            param);
        }

        /// <summary>
        /// Navigate to backup job list view
        /// </summary>
        /// <param name="obj"></param>
        [Obsolete("Job list view is no longer in use", true)]
        public void GotoBackupJobListView(object obj)
        {
            // Marked obsolete as an error, so any code calling it fails to compile. The body
            // tracks a page view and navigates to the JobListView URI without adding a view.
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoBackupJobListView), new object[] { obj });
                return;
            }
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.FileBackupList);
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            regionManager.RequestNavigate("MainRegion",
                                            BackupJobListViewUri);
        }

        /// <summary>
        /// Navigate to backup type selection page
        /// </summary>
        /// <param name="job"></param>
        [Obsolete("BackupTypeSelectionView is no longer in use, please use GotoBackupTypeSelectionViewEX instead", true)]
        public void GotoBackupTypeSelectionView(BackupJob job)
        {
            // Also marked obsolete as an error. It adds BackupTypeSelectionView and navigates to
            // it with no parameters.
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<BackupJob>(GotoBackupTypeSelectionView), new object[] { job });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupTypeSelectionView");
            if (null == type)
                return;
            AddView("MainRegion", "BackupTypeSelectionView", type);
            regionManager.RequestNavigate("MainRegion",
                                            BackupTypeSelectionViewUri);
        }

        /// <summary>
        /// Navigate to backup type selection page
        /// </summary>
        /// <param name="obj"></param>
        public void GotoBackupTypeSelectionViewEX(BackupJob obj, NavigationParameters parameter = null)
        {
            // The navigation carries only the given parameter set, which is null when callers take
            // the default.
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<BackupJob, NavigationParameters>(GotoBackupTypeSelectionViewEX), new object[] { obj, parameter });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupTypeSelectionViewEX");
            if (null == type)
                return;
            AddView("MainRegion", "BackupTypeSelectionViewEX", type);
            regionManager.RequestNavigate("MainRegion",
                                            BackupTypeSelectionViewEXUri,
                                            parameter);
        }

        /// <summary>
        /// Forwards a caller-built parameter set to the online storage page instead of building a
        /// new BackupNaviInfo. The view is added under the same name that
        /// GotoBackupOnlineStorageSelectionView uses.
        /// </summary>
        public void GotoBackupOnlineStorageSelectionViewViaParameters(NavigationParameters parameter)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<NavigationParameters>(GotoBackupOnlineStorageSelectionViewViaParameters), new object[] { parameter });
                return;
            }
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.OnlineStorageSelectionView");
            if (null == type)
                return;
            AddView("MainRegion", "OnlineStorageSelectionView", type);
            regionManager.RequestNavigate("MainRegion",
                                            BackupOnlineStorageSelectionViewUri,
                                            parameter);
        }

        public void GotoBackupOnlineStorageSelectionView(BackupJob job, OnlineTarget onlineTarget = OnlineTarget.OneDrive, OnlineServiceInfo onlineServiceInfo = null)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<BackupJob, OnlineTarget, OnlineServiceInfo>(GotoBackupOnlineStorageSelectionView), new object[] { job, onlineTarget, onlineServiceInfo });
                return;
            }
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.OnlineStorageSelectionView");
            if (null == type)
                return;
            AddView("MainRegion", "OnlineStorageSelectionView", type);

            // Builds a BackupNaviInfo in which TempJob is always a new backup job aimed at the
            // online target. OriginalJob is the given job or, when job is null, another new backup
            // job. Example: editing a local-disk job passes that job as OriginalJob and a new
            // TempJob with JobTarget Remote and the chosen OnlineTarget.
            NavigationParameters param = new NavigationParameters();
            var bni = new BackupNaviInfo();

            // fill OriginalData
            bni.OriginalJob = job;

            // Temp data
            bni.TempJob = Job.CreateNewJob(JobType.Backup) as BackupJob;

            // Logic for backup job type selection, 
            if (null != job)
            {
                // Edit backup's modification => bni.BackupJobOriginal: `src`; bni.BackupJobTemp: `dest`. Edit convert From LOCALDISK to OneDrive, for example
                bni.OriginalJob = job;
                // IsCreateNew tells the page whether it is editing an existing job or creating
                // one.
                bni.IsCreateNew = false;
            }
            else
            {
                // Create new backup job
                bni.OriginalJob = Job.CreateNewJob(JobType.Backup) as BackupJob;
                bni.IsCreateNew = true;
            }

            // These settings go on TempJob only, so OriginalJob keeps its own target.
            bni.TempJob.JobTarget = JobTarget.Remote;
            bni.TempJob.ExtendJobTarget.OnlineTarget = onlineTarget;
            // Service details are copied only when IsNull reports the argument as set. Otherwise
            // TempJob keeps the ExtendJobTarget values that CreateNewJob gave it.
            if (false == onlineServiceInfo.IsNull())
            {
                bni.TempJob.ExtendJobTarget.OnlineServiceInfo = onlineServiceInfo;
            }

            param.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, bni);

            regionManager.RequestNavigate("MainRegion",
                                            BackupOnlineStorageSelectionViewUri,
                                            param);
        }


        /// <summary>
        /// Navigate to source selection page
        /// </summary>
        /// <param name="obj"></param>
        public void GotoBackupSourcesView(object obj, bool isSnapshot = true)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, bool>(GotoBackupSourcesView), new object[] { obj, isSnapshot });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupSourcesView");
            if (null == type)
                return;

            AddView("MainRegion", "BackupSourcesView", type);
            NavigationParameters param = new NavigationParameters();
            // An obj that is not a BackupJob is treated like null and starts a new job.
            var job = obj as BackupJob;

            var bni = new BackupNaviInfo();
            bni.OriginalJob = job;

            if (null != job)
            {
                bni.OriginalJob = job;
                bni.IsCreateNew = false;
            }
            else
            {
                bni.OriginalJob = Job.CreateNewJob(JobType.Backup) as BackupJob;
                bni.IsCreateNew = true;
            }

            // This writes to OriginalJob, so for an existing job the caller's own object changes.
            // isSnapshot false sets IsCopyBackup true, and the default true sets it false. Unlike
            // the target and option pages, no TempJob is created here.
            if (false == isSnapshot)
                bni.OriginalJob.ExtendJobTarget.IsCopyBackup = true;
            else
                bni.OriginalJob.ExtendJobTarget.IsCopyBackup = false;


            param.Update(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, bni);

            regionManager.RequestNavigate("MainRegion",
                                            BackupSourcesViewUri,
                                            param);
        }

        /// <summary>
        /// Forwards a caller-supplied parameter set unchanged to the sources page, after adding
        /// that view under the same name GotoBackupSourcesView uses.
        /// </summary>
        public void GotoBackupSourcesViewViaParameters(NavigationParameters parameter)
        {
            if (null == Application.Current)
                return;
            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<NavigationParameters>(GotoBackupSourcesViewViaParameters), new object[] { parameter });
                return;
            }
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupSourcesView");
            if (null == type)
                return;
            AddView("MainRegion", "BackupSourcesView", type);
            regionManager.RequestNavigate("MainRegion",
                                            BackupSourcesViewUri,
                                            parameter);
        }


        /// <summary>
        /// Navigate to backup target page
        /// </summary>
        /// <param name="obj">BackupJob</param>
        public void GotoBackupTargetView(object obj)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoBackupTargetView), new object[] { obj });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupTargetEXView");
            if (null == type)
                return;
            AddView("MainRegion", "BackupTargetEXView", type);

            // Same shape as the online storage path: TempJob is a new backup job, and OriginalJob
            // is the given job or a new one. Unlike that path, no target fields are set on
            // TempJob.
            NavigationParameters param = new NavigationParameters();
            var job = obj as BackupJob;

            var bni = new BackupNaviInfo();
            bni.OriginalJob = job;
            bni.TempJob = Job.CreateNewJob(JobType.Backup) as BackupJob;

            if (null != job)
            {
                // Edit backup's path and excluded list, Edit client will check for the user canceling changes
                bni.OriginalJob = job;
                bni.IsCreateNew = false;
            }
            else
            {
                // Create new backup job
                bni.OriginalJob = Job.CreateNewJob(JobType.Backup) as BackupJob;
                bni.IsCreateNew = true;
            }

            param.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, bni);

            regionManager.RequestNavigate("MainRegion",
                                            BackupTargetViewUri,
                                            param);

        }

        /// <summary>
        /// Navigate to backup option page
        /// </summary>
        /// <param name="parameter">navigation parameters</param>
        public void GotoBackupOptionViewViaParameters(NavigationParameters parameter)
        {
            // Forwards the caller's parameters unchanged to the option page after adding it.
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<NavigationParameters>(GotoBackupOptionViewViaParameters), new object[] { parameter });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupOptionView");
            if (null == type)
                return;
            AddView("MainRegion", "BackupOptionView", type);
            regionManager.RequestNavigate("MainRegion",
                                            BackupOptionViewUri,
                                            parameter);

        }

        public void GotoBackupOptionView(object obj)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoBackupOptionView), new object[] { obj });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            Type type = backupAssembly.GetType("BackItUp.Modules.Backup.BackupOptionView");
            if (null == type)
                return;
            AddView("MainRegion", "BackupOptionView", type);

            // Builds the same BackupNaviInfo as GotoBackupTargetView, a new TempJob plus the given
            // or a new OriginalJob, and sends it to the option page.
            NavigationParameters param = new NavigationParameters();
            var job = obj as BackupJob;

            var bni = new BackupNaviInfo();
            bni.OriginalJob = job;
            bni.TempJob = Job.CreateNewJob(JobType.Backup) as BackupJob;

            if (null != job)
            {
                // Edit backup's path and excluded list, Edit client will check for the user canceling changes
                bni.OriginalJob = job;
                bni.IsCreateNew = false;
            }
            else
            {
                // Create new backup job
                bni.OriginalJob = Job.CreateNewJob(JobType.Backup) as BackupJob;
                bni.IsCreateNew = true;
            }

            param.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, bni);

            regionManager.RequestNavigate("MainRegion",
                                            BackupOptionViewUri,
                                            param);

        }

        #endregion

        #region Restore View

        /// <summary>
        /// Navigate to restore page
        /// </summary>
        /// <param name="obj">job object is needed for restoring</param>
        public void GotoRestoreSourcesView(object obj, object uiRestoreData = null)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object, object>(GotoRestoreSourcesView), new object[] { obj, uiRestoreData });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            // Resolved from the Restore module, and added under the same text that
            // RestoreSourcesViewUri carries.
            Type type = restoreAssembly.GetType("BackItUp.Modules.Restore.RestoreSourcesViewEX");
            if (null == type)
                return;
            AddView("MainRegion", "RestoreSourcesViewEX", type);

            // Both entries are added even when null: a non-BackupJob obj becomes null under the
            // restore job key, and uiRestoreData is null when the default is taken.
            NavigationParameters param = new NavigationParameters();
            var job = obj as BackupJob;
            param.Add(StringConstant.PARAM_KEY_RESTORE_JOBUTILITY, job);
            param.Add(StringConstant.PARAM_KEY_RESTORE_BROWSEUIRESTOREDATA, uiRestoreData);
            regionManager.RequestNavigate("MainRegion",
                                            RestoreSourcesViewUri,
                                            param);
        }
        #endregion

        /// <summary>
        /// Navigate to mobile backup page
        /// </summary>
        /// <param name="obj"></param>
        public void GotoMobileBackupView(object obj)
        {
            if (null == Application.Current)
                return;

            if (false == Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action<object>(GotoMobileBackupView), new object[] { obj });
                return;
            }

            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (null == regionManager)
                throw new ArgumentNullException("IRegionManager");
            // No AddView call comes first here, so navigation must resolve the
            // PageSmartPhoneBackup name by itself.
            regionManager.RequestNavigate("MainRegion",
                                            MobileBackupViewUri);
        }


        #region URI constants
        /// <summary>
        /// URI constants for each view.
        /// It easily redirect the correct view.
        /// Navigation will need to depends on it. 
        /// </summary>
        private static Uri AccountUpgradeViewUri = new Uri("AccountUpgradeView", UriKind.Relative);
        /// <summary>
        /// Each URI's text is the name the region looks up. Where a page is added through AddView,
        /// the same text is its view name, for example BackupTargetEXView, so navigation finds the
        /// instance already added.
        /// </summary>
        private static Uri HomeViewUri = new Uri("HomeView", UriKind.Relative);
        private static Uri HomeNoJobViewUri = new Uri("NoneJobHomeView", UriKind.Relative);
        /// <summary>
        /// The URI text is JobListView, which differs from this field's name. Editing it changes
        /// which view that navigation asks for.
        /// </summary>
        private static Uri BackupJobListViewUri = new Uri("JobListView", UriKind.Relative);
        private static Uri BackupTypeSelectionViewUri = new Uri("BackupTypeSelectionView", UriKind.Relative);
        private static Uri BackupTypeSelectionViewEXUri = new Uri("BackupTypeSelectionViewEX", UriKind.Relative);
        /// <summary>
        /// Shared by both online storage methods, so both reach the one view added as
        /// OnlineStorageSelectionView.
        /// </summary>
        private static Uri BackupOnlineStorageSelectionViewUri = new Uri("OnlineStorageSelectionView", UriKind.Relative);
        /// <summary>
        /// Used by both sources-page methods.
        /// </summary>
        private static Uri BackupSourcesViewUri = new Uri("BackupSourcesView", UriKind.Relative);
        private static Uri BackupTargetViewUri = new Uri("BackupTargetEXView", UriKind.Relative);
        /// <summary>
        /// Used by both option-page methods.
        /// </summary>
        private static Uri BackupOptionViewUri = new Uri("BackupOptionView", UriKind.Relative);
        private static Uri SyncViewUri = new Uri("SyncView", UriKind.Relative);
        private static Uri SyncFolderSelectViewUri = new Uri("SyncFoldersSelectView", UriKind.Relative);
        private static Uri RestoreSourcesViewUri = new Uri("RestoreSourcesViewEX", UriKind.Relative);
        /// <summary>
        /// Points at PageSmartPhoneBackup, a name this class never adds through AddView.
        /// </summary>
        private static Uri MobileBackupViewUri = new Uri("PageSmartPhoneBackup", UriKind.Relative);
        #endregion
    }
}

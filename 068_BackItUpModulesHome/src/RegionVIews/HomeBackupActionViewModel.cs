/*
 * Drives the home screen's action panel for one backup job received through navigation: starting
 * or cancelling it, stopping pre-indexing, listing and exporting its failed files, opening an
 * online target's web page, and toggling automatic shutdown. OnNavigatedTo sets CurrentJob and
 * reloads the shutdown flag, and the command handlers then act on CurrentJob, so they rely on a
 * navigation having supplied a job first. OnExecuteEnterError copies the job's failed files into
 * FailedFileList and opens the list, and OnExportFailedList writes that same collection to CSV, so
 * an export holds whatever the list last showed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using BackItUp;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System;
using Alphaleonis.Win32.Filesystem;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Models;
using BackItUp.Infrastructure.Navigation;
using BIUCore;
using BIUCore.Error;
using BIUCore.Models;
using BIUCore.Cloud;
using BIUCore.Cloud.WebDav;
using Utilities;
using Utilities.Common;
using Utilities.Extensions;
using Utilities.WindowsAPI;
using Microsoft.Win32;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.NLogger;

namespace BackItUp.Modules.Home.RegionVIews
{
    /// <summary>
    /// Backup information in Home view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HomeBackupActionViewModel : ViewModelBase, INavigationAware
    {
        private UIJobItem currentJob;
        private bool isFailedFileListOpen;
        private ObservableCollection<FailedFile> failedFileList;
        private bool isShutdownAutomatically;

        /// <summary>
        /// Set from the navigation parameter with an "as" cast, so it is null when the parameter is
        /// missing or is not a UIJobItem; OnBackup checks for that before using it.
        /// </summary>
        public UIJobItem CurrentJob
        {
            get
            {
                return currentJob;
            }
            set
            {
                currentJob = value;
                RaisePropertyChanged("CurrentJob");
            }
        }

        /// <summary>
        /// Set to true by OnExecuteEnterError once FailedFileList has been refilled; nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool IsFailedFileListOpen
        {
            get
            {
                return isFailedFileListOpen;
            }
            set
            {
                isFailedFileListOpen = value;
                RaisePropertyChanged("IsFailedFileListOpen");
            }
        }

        /// <summary>
        /// Created once in the constructor and then refilled in place by OnExecuteEnterError, so
        /// anything bound to it sees Clear and Add notifications rather than a new instance.
        /// </summary>
        public ObservableCollection<FailedFile> FailedFileList
        {
            get
            {
                return failedFileList;
            }
            set
            {
                failedFileList = value;
                RaisePropertyChanged("FailedFileList");
            }
        }

        /// <summary>
        /// Every assignment writes the value to the cached settings under the same key that
        /// OnNavigatedTo reads, before raising the change notification; this includes the
        /// assignment in OnNavigatedTo itself.
        /// </summary>
        public bool IsShutdownAutomatically
        {
            get
            {
                return isShutdownAutomatically;
            }
            set
            {
                isShutdownAutomatically = value;
                AppSettings.Instance.SetCachedSetting("IsShutdownAutomatically", isShutdownAutomatically);
                RaisePropertyChanged("IsShutdownAutomatically");
            }
        }

        public ICommand BackupNowCommand { get; private set; }

        public ICommand ErrorEnterExecutionCommand { get; private set; }

        public ICommand OpenFileLocationCommand { get; private set; }

        public ICommand OpenClouldUrlCommand { get; private set; }

        public ICommand CheckShutDownCommand { get; private set; }

        public ICommand ExportFailedListCommand { get; private set; }

        /// <summary>
        /// All six commands share the CanExcute predicate; the generic
        /// DelegateCommand&lt;object&gt; is used where the handler takes the command parameter,
        /// such as the FailedFile passed to OpenFileLocationCommand.
        /// </summary>
        [ImportingConstructor]
        private HomeBackupActionViewModel()
        {
            failedFileList = new ObservableCollection<FailedFile>();

            BackupNowCommand = new DelegateCommand<object>(OnBackup, CanExcute);
            ErrorEnterExecutionCommand = new DelegateCommand<object>(OnExecuteEnterError, CanExcute);
            OpenFileLocationCommand = new DelegateCommand<object>(OnOpenFileLocation, CanExcute);
            OpenClouldUrlCommand = new DelegateCommand<object>(OnOpenClouldUrl, CanExcute);
            CheckShutDownCommand = new DelegateCommand(OnCheckShutDown, CanExcute);
            ExportFailedListCommand = new DelegateCommand(OnExportFailedList, CanExcute);
        }

        /// <summary>
        /// One command both starts and stops: it cancels a job that is really running, ends
        /// pre-indexing if that is under way, and otherwise starts the job. It returns first when
        /// there is no job or inner job, when CheckLimitationAndGuideToUpgrade returns false, or
        /// when an online target needs signing in again.
        /// </summary>
        private void OnBackup(object parameter)
        {
            if (null == CurrentJob)
                return;

            if (null == CurrentJob.InnerJobUtility)
                return;

            if (!CurrentJob.CheckLimitationAndGuideToUpgrade())
                return;

            // backupJob stays null for job types other than BackupJob, which skips the online
            // sign-in checks here and the cancel confirmation further down.
            BackupJob backupJob = CurrentJob.InnerJobUtility as BackupJob;
            // check whether is webdav or not, if yes, we need to detect whether webdav is still login or not.
            if (backupJob != null && backupJob.JobTarget == JobTarget.ONLINE_TARGET)
            {
                if (backupJob.ExtendJobTarget.ServiceProtocol == ServiceProtocol.OAUTH)
                {
                    // OAuth targets are looked up by target and by the account e-mail stored in
                    // the job options; a missing or signed-out cloud opens the sign-in prompt, and
                    // the click then neither starts nor stops the job.
                    IMyCloud cloud = CloudManager.Instance.FindCloudByEmail(backupJob.ExtendJobTarget.OnlineTarget, backupJob.Option.OnlineUserEmail);

                    if (null == cloud || !cloud.IsSignedIn)
                    {
                        LogHelper.UILogger.DebugFormat("null == cloud || !cloud.IsLogedIn(), need log in again");
                        ViewController.Instance.SignInToOnlineStorage(cloud, backupJob.ExtendJobTarget.OnlineTarget);
                        return;
                    }
                }
                else if (backupJob.ExtendJobTarget.ServiceProtocol == ServiceProtocol.WEBDAV)
                {
                    // The null-conditional reads pass null host and user name when
                    // OnlineServiceInfo is missing; when no cloud is found, the sign-in prompt is
                    // shown and the click ends there.
                    IWebDavCloud webDavCloud = WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget.OnlineServiceInfo?.Host,
                        backupJob.ExtendJobTarget.OnlineServiceInfo?.UserName);

                    if (Extension.IsNull(webDavCloud))
                    {
                        LogHelper.UILogger.DebugFormat("null == webDavCloud || !webDavCloud.IsLogedIn(), need log in again");
                        ViewController.Instance.SignInToOnlineStorage(webDavCloud, backupJob.ExtendJobTarget.OnlineTarget);
                        return;
                    }
                }
            }

            // Only local targets ask for confirmation before cancelling; online targets and job
            // types other than BackupJob are force-stopped without asking.
            if (CurrentJob.InnerJobUtility.GetIsJobRealRunning())
            {
                if(backupJob != null && backupJob.JobTarget == JobTarget.LOCAL_TARGET)
                {
                    var result = Theme.TaskDialogHelper.ShowTaskDialog(string.Empty, FindStringResource("IDS_DO_YOU_REALLY_CANCEL_JOB"),
                       FindStringResource("IDS_YES"), FindStringResource("IDS_NO"),
                       null);

                    // Anything but an explicit true from the dialog keeps the job running.
                    if (result != true)
                        return;                    
               }

                //send tracking data to ellemex guide.
                var operationInfo = JobUtility.JobTypeToEllemexGuideCancelOperation(CurrentJob.InnerJobUtility.Type);
                // The four operation values come from the job type, while the counts and strings
                // are fixed to zero and empty; the record is sent from the callback handed to
                // ForceStop rather than here.
                EllemexGuideTracking tracking = new EllemexGuideTracking(
                    operationInfo.Item1,
                    operationInfo.Item2,
                    operationInfo.Item3,
                    operationInfo.Item4,
                    0,
                    0,
                    string.Empty,
                    string.Empty);

                //job is really running
                BIUCore.DataManager.UIJobManagerInstance.ForceStop(CurrentJob.InnerJobUtility, () =>
                    {
                        EllemexGuideHelper.SendEllemexGuideTracking(tracking);
                    });
            }
            else if (CurrentJob.InnerJobUtility.GetIsPreIndexing())
            {
                //pre-indexing in this state
                if (CurrentJob.InnerJobUtility.JobStatus != null)
                {
                    // Clearing IsIndexing is how a click cancels pre-indexing; with a null
                    // JobStatus the click has no effect.
                    CurrentJob.InnerJobUtility.JobStatus.IsIndexing = false;
                }
            }
            else
            {
                // Neither really running nor pre-indexing, so the click starts the job.
                JobUtility.StartOneJobCommand(CurrentJob.InnerJobUtility);
            }
        }

        /// <summary>
        /// Application.FindResource throws when the key is not found; a resource that exists but is
        /// not a string gives null.
        /// </summary>
        private string FindStringResource(string key)
        {
            var resource = Application.Current.FindResource(key) as string;

            return resource;
        }

        /// <summary>
        /// The list opens only for a real error that HandleSpecialError does not handle itself and
        /// that has at least one failed file; each early return leaves the previous list contents
        /// and open state untouched.
        /// </summary>
        private void OnExecuteEnterError(object parameter)
        {
            if (null == CurrentJob.InnerJobUtility
                || null == CurrentJob.InnerJobUtility.Error)
                return;

            if (CurrentJob.InnerJobUtility.Error.ErrorCode == ErrorCode.CODE_OK)
                return;

            if (CurrentJob.InnerJobUtility.HandleSpecialError())
                return;

            if (CurrentJob.InnerJobUtility.Error.FailedFileList.Count == 0)
                return;

            // Cleared and refilled rather than replaced, so the binding stays intact; an error
            // with 3 failed files leaves exactly those 3, whatever was shown for an earlier job.
            FailedFileList.Clear();

            foreach (var failedFile in CurrentJob.InnerJobUtility.Error.FailedFileList)
            {
                FailedFileList.Add(failedFile);
            }

            IsFailedFileListOpen = true;
        }

        private void OnOpenFileLocation(object parameter)
        {
            // The command parameter must be a FailedFile, since the cast throws for any other
            // type.
            string filePath = ((FailedFile)parameter).FilePath;

            if (string.IsNullOrEmpty(filePath))
                return;

            try
            {
                ShowSelectedInExplorer.FileOrFolder(filePath);
            }
            catch (Exception e)
            {
                // When selecting the item in Explorer throws, the error is logged and Explorer is
                // launched directly with the path as its argument instead.
                LogHelper.UILogger.Error("Failed", e);
                //fallback to other way to implement it.
                ShellAPI.ShellExecute(IntPtr.Zero,
                "open", "explorer.exe", filePath, "", ShellAPI.ShowCommands.SW_SHOWNORMAL);
            }
        }

        /// <summary>
        /// Only a BackupJob with an online target produces a URL; local targets and other job types
        /// leave it empty, and nothing is opened.
        /// </summary>
        private void OnOpenClouldUrl(object parameter)
        {
            if (null == CurrentJob.InnerJobUtility)
                return;

            if (CurrentJob.InnerJobUtility is BackupJob)
            {
                BackupJob backupJob = CurrentJob.InnerJobUtility as BackupJob;
                string url = string.Empty;

                if (backupJob.JobTarget == JobTarget.ONLINE_TARGET)
                {
                    url = backupJob.GetOnlineUrlString();
                }

                if (string.IsNullOrEmpty(url))
                    return;

                LogHelper.UILogger.DebugFormat("Open url: {0}", url);
                Utility.OnStartProcess(url);
            }
        }

        private void OnCheckShutDown()
        {
            // Going through the property means the toggled value is also saved to the cached
            // settings.
            IsShutdownAutomatically = !IsShutdownAutomatically;
        }

        /// <summary>
        /// Cancelling the dialog does nothing; otherwise a localized message, with [CSV_FILE_NAME]
        /// replaced by the chosen path, reports success or failure either way.
        /// </summary>
        private void OnExportFailedList()
        {
            //Save the failed file list to csv file with specified path.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Ellemex BackItUp";                              //Save dialog title
            sfd.FileName = "backup_failed_files.csv";                 //File name
            sfd.DefaultExt = ".csv";                                  //Default file extension.
            sfd.Filter = "CSV documents | *.csv";                     //Default file type filter.
            bool? res = sfd.ShowDialog();
            if (true == res)
            {
                //if user confirm to export CSV file, then save it to specified path.
                var str = string.Empty;
                if (WriteFailedFileListToCsv(sfd.FileName))
                {
                    str = ResourceProvider.LoadString("IDS_EXPORT_CSV_SUCCESSFULLY").Replace("[CSV_FILE_NAME]", sfd.FileName);
                }
                else
                {
                    str = ResourceProvider.LoadString("IDS_EXPORT_CSV_FAILED").Replace("[CSV_FILE_NAME]", sfd.FileName);
                }

                Theme.TaskDialogHelper.ShowTaskDialog("Ellemex BackItUp", str,
                       FindStringResource("IDS_YES"), null, null);
            }
        }

        /// <summary>
        /// Returns false without creating a file for an empty path or an empty list, and false
        /// after logging when creating or writing throws; it returns true only once every row has
        /// been written and the writer disposed.
        /// </summary>
        private bool WriteFailedFileListToCsv(string filename)
        {
            if (filename.IsNullOrEmpty())
                return false;

            if (FailedFileList.IsNullOrEmpty())
                return false;

            try
            {
                //Save the failed file list to csv file with specified path.
                using (StreamWriter writer = Alphaleonis.Win32.Filesystem.File.CreateText(filename))
                {
                    writer.WriteLine("File name" + ", " + "File path" + ", " + "Reason of failure");

                    foreach (FailedFile file in FailedFileList)
                    {
                        // Each row holds three values in header order, joined by a comma and a
                        // space and written as they are without quoting; a file a.txt in C:\Data
                        // with message Locked gives "a.txt, C:\Data\a.txt, Locked".
                        writer.WriteLine(file.FileName + ", " + file.FilePath + ", " + file.Message);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Debug("WriteFailedFileListToCsv exception:", e);
                return false;
            }
        }

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so the existing shared instance handles every navigation to this view
            // instead of a new one being created.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each navigation replaces the current job with the one passed under the selected-job
            // key, and re-reads the shutdown flag with false as the default when nothing is
            // cached.
            NavigationParameters navigationParameters = navigationContext.GetNavigationParameters();

            CurrentJob = navigationParameters[StringConstant.PARAM_KEY_HOME_SELECTEDUIJOB] as UIJobItem;

            IsShutdownAutomatically = Convert.ToBoolean(AppSettings.Instance.GetCachedSetting("IsShutdownAutomatically", false));
        }
        #endregion
    }
}

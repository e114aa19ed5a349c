/*
 * Shows the WPF dialogs that the job manager asks for during backups and writes the user's answer
 * into the event's ResultCode, which the raising code reads when the handler returns. A single
 * lazily created instance subscribes in Init and unsubscribes in Uninit. In between,
 * UIJobManagerInstance_ShowDialog sorts each request by ActionEvent and handles it inline or in a
 * private Show* method. Branches that use Dispatcher.Invoke block the raising thread until their
 * dialog is done, so their answer is in place on return; branches that use BeginInvoke return at
 * once with the default Yes. Disc-wait and license-limitation answers can end in
 * CancelBackupProgress force-stopping the job.
 */
namespace BackItUp.Modules.Backup.Controls
{
    using BackItUp.Infrastructure;
    using BackItUp.Infrastructure.CommonUtility;
    using BackItUp.Infrastructure.Interface;
    using BackItUp.Infrastructure.Limitation;
    using BackItUp.Infrastructure.Models;
    using BackItUp.Infrastructure.EllemexAPIWrapper;
    using BackItUp.Modules.Backup.Controls.OCDBackup;
    using BackItUp.Modules.Backup.Controls.ODDBackup;
    using BackItUp.Modules.Backup.Models;
    using BackItUp.NLogger;
    using BackItUp.Theme;
    using BackItUp.Theme.CustomControl;
    using BIUCore;
    using BIUCore.Error;
    using BIUCore.Event;
    using BIUCore.Models;
    using BIUCore.Native;
    using Microsoft.Win32;
    using Ellemex.License;
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using Utilities;
    using Utilities.Common;
    using Utilities.Configuration;
    using Utilities.Extensions;
    using Utilities.WindowsAPI;

    /// <summary>
    /// Process-wide singleton: the constructor is private and the only instance lives in Nested.
    /// Window fields hold a dialog while it is open, so a repeated request for that dialog opens
    /// nothing new; each field is cleared once PopupDialog returns, since the code reads the
    /// window's Result right after that call.
    /// </summary>
    public sealed class BackupController
    {
        /// <summary> The window_ odd waiting. </summary>
        private WaitingForDiscWindow window_WaitingForDisc;

        /// <summary> The window_ odd warning. </summary>
        private DiscWarningWindow window_DiscWarning;

        /// <summary> The window_ erase. </summary>
        private EraseWindow window_Erase;

        /// <summary> The window_ erase window. </summary>
        private EraseProgressWindow window_EraseProgress;

        /// <summary> The window_ online not enough space. </summary>
        private WindowTaskDialog window_OnlineNotEnoughSpace;
        /// <summary>
        /// Set while CheckLimitation is showing the limitation dialog on the UI thread. A call that
        /// reaches the check while it is true shows nothing and keeps its Yes result.
        /// </summary>
        private bool isLimitationDialogPopup;

        /// <summary> The instance.</summary>
        public static BackupController Instance
        {
            get
            {
                // Nested.instance is built by the runtime's static initialization the first time
                // Instance is read, so creation happens once without explicit locking.
                return Nested.instance;
            }
        }
        private BackupController()
        {
        }
        /// <summary>
        /// Subscribes only when the job manager exists; otherwise no dialog requests are ever
        /// handled, yet true is still returned. Each call adds another subscription, so calling it
        /// twice would run the handler twice per event.
        /// </summary>
        public bool Init()
        {
            
            if (DataManager.UIJobManagerInstance != null)
            {
                DataManager.UIJobManagerInstance.ShowDialog += UIJobManagerInstance_ShowDialog;
            }

            return true;
        }

        /// <summary>
        /// Removes one subscription per call, so it must be paired with each successful Init.
        /// </summary>
        public void Uninit()
        {
            if (DataManager.UIJobManagerInstance != null)
            {
                DataManager.UIJobManagerInstance.ShowDialog -= UIJobManagerInstance_ShowDialog;
            }
        }

        public void CloseWindowsWithSpecified(params Type[] args)
        {

        }

        /// <summary>
        /// Cancels the backup.
        /// </summary>
        private void CancelBackupProgress(Job job)
        {
            // The job type maps to a four-part tracking tuple. The record is built before the
            // stop, with zeros and empty strings for its remaining fields, and it is sent only
            // from inside the callback passed to ForceStop.
            var ellemexGuideOperation = BackItUp.Infrastructure.CommonUtility.JobUtility.JobTypeToEllemexGuideCancelOperation(job.Type);
            EllemexGuideTracking ellemexGuideTracking = new EllemexGuideTracking(ellemexGuideOperation.Item1, ellemexGuideOperation.Item2, ellemexGuideOperation.Item3, ellemexGuideOperation.Item4, 0, 0, string.Empty, string.Empty);
            DataManager.UIJobManagerInstance.ForceStop(job, () =>
            {
                EllemexGuideHelper.SendEllemexGuideTracking(ellemexGuideTracking);
            });
        }

        /// <summary>
        /// Remembers the last limitation decision made at WAIT_CD_END while the waiting window was
        /// visible; it starts as Yes. Example: the window is open and the limitation is refused, so
        /// No is stored; a later WAIT_CD_END with no window answers No again and cancels without
        /// asking.
        /// </summary>
        private ShowDialogResult lastWaitCDEndResult = ShowDialogResult.Yes;

        /// <summary>
        /// Handles the ShowDialog event of the UIJobManagerInstance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ShowDialogEventArgs"/> instance containing the event data.</param>
        private void UIJobManagerInstance_ShowDialog(object sender, ShowDialogEventArgs e)
        {
            try
            {
                LogHelper.UILogger.DebugFormat("Receive UIJobManagerInstance_ShowDialog, ActionType is {0}, ActionEvent is {1}", e.ActionType.ToString(), e.ActionEvent.ToString());

                // Only notification and question requests are handled; for any other action type,
                // ResultCode is left as the raiser set it.
                if (e.ActionType != ActionType.SENDNOTIFICATION && e.ActionType != ActionType.SENDQUESTION)
                {
                    return;
                }
                // This default is the answer for branches that post their work with BeginInvoke,
                // skip a dialog because one is already open, or take no action.
                e.ResultCode = ShowDialogResult.Yes;

                switch (e.ActionEvent)
                {
                    case ActionEvent.WAIT_CD_BEGIN:
                        // Posted asynchronously so the job thread is not held while the user waits
                        // for a disc. The window stays until the user dismisses it or WAIT_CD_END
                        // closes it.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                         {
                             if (window_WaitingForDisc == null)
                             {
                                 window_WaitingForDisc = new WaitingForDiscWindow(e);
                                 Utility.PopupDialog(window_WaitingForDisc);

                                 // Cleared once the window has closed so the next WAIT_CD_BEGIN can
                                 // open a new window; while the field is set, a second
                                 // WAIT_CD_BEGIN opens nothing.
                                 var popResult = window_WaitingForDisc.Result;
                                 window_WaitingForDisc = null;

                                 // Any result other than OK force-stops the optical-disc job from
                                 // the UI thread.
                                 if (popResult != PopupExtension.ResultCode.OK)
                                 {
                                     CancelBackupProgress(e.ActionUtility.ODDJob);
                                 }
                             }
                         }));
                        break;

                    case ActionEvent.WAIT_CD_END:
                        {
                            // Without a visible waiting window the previous decision is reused and
                            // the limitation check is skipped; otherwise the check runs and its
                            // answer is both returned and stored.
                            if (window_WaitingForDisc == null || !window_WaitingForDisc.IsVisible)
                            {
                                e.ResultCode = lastWaitCDEndResult;
                                
                            }
                            else
                            {
                               
                                e.ResultCode = lastWaitCDEndResult = CheckLimitation(e.ActionUtility);
                                
                            }

                            // A No answer stops the job here, on the raising thread, before the
                            // window is closed.
                            if (e.ResultCode == ShowDialogResult.No)
                            {
                                CancelBackupProgress(e.ActionUtility.ODDJob);
                            }

                            // Invoke blocks until the close has run, so the waiting window is gone
                            // when the handler returns. Closing it lets the PopupDialog call in
                            // the WAIT_CD_BEGIN callback return and clear the field.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                            {
                                CloseWindowsWithSpecified(typeof(WaitingForDiscWindow));

                                if (window_WaitingForDisc != null)
                                {
                                    window_WaitingForDisc.Close();
                                }
                            }));
                        }
                        break;

                    case ActionEvent.IGNORE_DISC_WARNING:
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            // With the ignore-warning setting on, no dialog appears:
                            // ODD_AlwaysUseSelectedDisc true gives Yes, false gives No. Otherwise
                            // Cancel in the warning gives No and any other result gives Yes.
                            if (AppSettings.Instance.GetBoolean("ODD_IsIgnoreDiscExistWarning", false))
                            {
                                bool toSelectDisc = AppSettings.Instance.GetBoolean("ODD_AlwaysUseSelectedDisc", false);
                                e.ResultCode = toSelectDisc ? ShowDialogResult.Yes : ShowDialogResult.No;
                            }
                            else
                            {
                                if (window_DiscWarning == null)
                                {
                                    window_DiscWarning = new DiscWarningWindow();
                                    Utility.PopupDialog(window_DiscWarning);

                                    var popResult = window_DiscWarning.Result;
                                    window_DiscWarning = null;

                                    if (popResult == PopupExtension.ResultCode.Cancel)
                                    {
                                        e.ResultCode = ShowDialogResult.No;
                                    }
                                    else
                                    {
                                        e.ResultCode = ShowDialogResult.Yes;
                                    }
                                }
                            }
                        }));
                        break;

                    case ActionEvent.CONFIRM_ERASE:
                        // Invoke blocks the raising thread. Cancel answers No and skips the
                        // progress window; otherwise the progress window is shown modally and Yes
                        // is set only after it returns. If an erase window is already open, the
                        // answer stays Yes.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            if (window_Erase == null)
                            {
                                window_Erase = new EraseWindow();
                                Utility.PopupDialog(window_Erase);

                                var popResult = window_Erase.Result;
                                window_Erase = null;

                                if (popResult == PopupExtension.ResultCode.Cancel)
                                {
                                    e.ResultCode = ShowDialogResult.No;
                                    return;
                                }

                                if (window_EraseProgress == null)
                                {
                                    window_EraseProgress = new EraseProgressWindow();
                                    Utility.PopupDialog(window_EraseProgress);
                                    window_EraseProgress = null;
                                }

                                e.ResultCode = ShowDialogResult.Yes;
                            }
                        }));
                        break;

                    case ActionEvent.WAIT_DVD_BEGIN:
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            if (window_WaitingForDisc == null)
                            {
                                return;
                            }
                        }));
                        break;

                    case ActionEvent.WAIT_DVD_END:
                        {
                            // Unlike WAIT_CD_END, the limitation check runs on every DVD end
                            // event, with no window check and no stored result.
                            e.ResultCode = CheckLimitation(e.ActionUtility);

                            if (e.ResultCode == ShowDialogResult.No)
                            {
                                CancelBackupProgress(e.ActionUtility.ODDJob);
                            }
                        }
                        break;

                    case ActionEvent.DISPLAY_MULTISESSION_NOT_SUPPORTED:
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            // The main window handle is read on the UI thread inside Invoke and
                            // passed as the owner of the connection prompt.
                            var mainWindowHandle = new WindowInteropHelper(Application.Current?.MainWindow).Handle;
                            WinError result = NetworkShareConnector.ConnectToRemote(mainWindowHandle, string.Empty, e.ActionUtility.RemoteUNC, true);
                            // Success answers Yes; any other WinError gives the enum's zero value
                            // through default.
                            e.ResultCode = result == WinError.ERROR_SUCCESS ? ShowDialogResult.Yes : default(ShowDialogResult);
                        }));
                        break;
                    case ActionEvent.COMMON_DIALOG:
                        this.ShowCommonDialog(e);
                        break;

                    case ActionEvent.SHOW_NOT_ENOUGH_SPACE_DIALOG:
                        this.ShowNotEnoughSpaceDialog(e);
                        break;

                    case ActionEvent.CLOSE_DIALOG:
                        this.CloseDialog(e);
                        break;

                    case ActionEvent.MISSING_BACKUP_TARGET:
                        this.ShowMissingBackupTargetDialog(e);
                        break;

                    case ActionEvent.MULTISESSION_NOT_SUPPORTED:
                        this.ShowMultisessionNotSupportedDialog(e);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown in this thread lets the job go on with Yes and is logged at
                // debug level. Exceptions inside BeginInvoke callbacks run later on the dispatcher
                // and do not reach this catch.
                e.ResultCode = ShowDialogResult.Yes;
                LogHelper.UILogger.Debug($"Exception in {nameof(BackupController)}.{nameof(UIJobManagerInstance_ShowDialog)}", ex);
            }
        }

        /// <summary>
        /// Returns Yes unless ActionUtility is an ODDBackupActionUtility whose Message1 is
        /// non-empty; the as cast turns any other type into null. Message1 is parsed by name into a
        /// license limitation id, and Enum.Parse throws on an unknown name, which the caller turns
        /// into Yes. The id is converted to the app's limitation and activated on the UI thread. A
        /// false result from activation answers No.
        /// </summary>
        private ShowDialogResult CheckLimitation(dynamic ActionUtility)
        {
            ShowDialogResult resultCode = ShowDialogResult.Yes;

            //Check for Limitation
            var utility = ActionUtility as ODDBackupActionUtility;

            if( utility != null && !string.IsNullOrEmpty(utility.Messages.Message1))
            {
                
                LogHelper.UILogger.DebugFormat("CheckLimitation LicenseLimitationId is: {0}", utility.Messages.Message1);
               
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    // The flag is cleared only on the normal path. If parsing or activation
                    // throws, it stays true and later checks skip the dialog.
                    if (!isLimitationDialogPopup)
                    {
                        isLimitationDialogPopup = true;
                        LicenseLimitationId id = (LicenseLimitationId)Enum.Parse(typeof(LicenseLimitationId), utility.Messages.Message1);
                        var result = LimitationController.Instance.ActivateLicenseLimitation(LimitationHelper.ConverterEllemexLicenseLimitationIdToBIULimitation(id));
                        
                        if(!result)
                        {
                            resultCode = ShowDialogResult.No;
                        }

                        isLimitationDialogPopup = false;
                    }
                }));
            }

            return resultCode;
        }

        /// <summary>
        /// The direct cast throws for any other utility type, which the caller's catch turns into
        /// Yes. Only CLOUD_SPACE_FULL closes the stored not-enough-space dialog, and it does so
        /// asynchronously; when no dialog is stored, nothing happens.
        /// </summary>
        private void CloseDialog(ShowDialogEventArgs e)
        {
            if (e == null || (e.ActionUtility == null))
            {
                return;
            }

            var closeDialogActionUtility = (CloseDialogActionUtility)e.ActionUtility;
            if (closeDialogActionUtility.ErrCode == ErrorCode.CLOUD_SPACE_FULL)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (window_OnlineNotEnoughSpace != null)
                    {
                        window_OnlineNotEnoughSpace.CloseDialog();
                    }
                }));
            }
        }

        /// <summary>
        /// Every dialog here is posted with BeginInvoke, so ResultCode keeps its default Yes. The
        /// M-Disc message is always shown. Cloud-full and access-denied show nothing in the
        /// freemium version, and other error codes are ignored.
        /// </summary>
        private void ShowCommonDialog(ShowDialogEventArgs e)
        {
            if (e == null || (e.ActionUtility == null))
            {
                return;
            }

            var dglUtility = (BIUCore.Event.CommonDialogActionUtility)e.ActionUtility;

            var errCode = dglUtility.ErrCode;
            switch (errCode)
            {
                case ErrorCode.UNSUPPORTED_MILLENIA_DISC:
                    this.ShowUnsupportedMilleniaDisc(errCode);
                    return;

                case ErrorCode.CLOUD_SPACE_FULL:
                    if (AppSettings.Instance.IsFreemiumVersion)
                    {
                        // Nothing to do here.
                    }
                    else
                    {
                        this.ShowCloudSpaceIsFull(errCode);
                    }

                    return;

                case ErrorCode.BACKUP_ACCESS_DENIED:
                    if (AppSettings.Instance.IsFreemiumVersion)
                    {
                        // Nothing to do here.
                    }
                    else
                    {
                        if (ErrorCode.BACKUP_ACCESS_DENIED == errCode)
                        {
                            this.GotoIAMPage(dglUtility.CurJob);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The strings and the error-code text are prepared on the calling thread, and the
        /// analytics event is sent before the dialog is posted. The null no and cancel labels give
        /// a dialog with a single Yes button.
        /// </summary>
        private void ShowUnsupportedMilleniaDisc(ErrorCode errorCode = ErrorCode.UNSUPPORTED_MILLENIA_DISC)
        {
            string heading = ResourceProvider.LoadString("IDS_BACKUP_FAILED");
            string description = ResourceProvider.LoadString("IDS_MDISC_CAPABILITY_MESSAGE");
            description = BackItUp.Infrastructure.CommonUtility.ApplicationUtility.ComposeErrorStringWithCode(errorCode, description);
            string yes = ResourceProvider.LoadString("IDS_YES");

            string no = null;
            string cancel = null;

            AnalyticsHelper.TrackErrorEvent("Application", "Error%20Displayed", (int)errorCode);

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                TaskDialogHelper.ShowTaskDialog(heading, description, yes, no, cancel);
            }));
        }
        /// <summary>
        /// Shows Upgrade and Cancel buttons. The dialog is handed back through ref into
        /// window_OnlineNotEnoughSpace, which lets a CLOSE_DIALOG for CLOUD_SPACE_FULL close it
        /// while it is open.
        /// </summary>
        private void ShowCloudSpaceIsFull(ErrorCode errorCode = ErrorCode.CLOUD_SPACE_FULL)
        {
            string heading = ResourceProvider.LoadString("IDS_BACKUP_FAILED");
            string description = ResourceProvider.LoadString("IDS_RECOMMEND_CLOUD_UPGRADE");
            description = BackItUp.Infrastructure.CommonUtility.ApplicationUtility.ComposeErrorStringWithCode(errorCode, description);
            string yes = ResourceProvider.LoadString("IDS_UPGRADE");
            string no = ResourceProvider.LoadString("IDS_CANCEL");

            string cancel = null;

            AnalyticsHelper.TrackErrorEvent("Application", "Error%20Displayed", (int)errorCode);

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                
                
                    bool? showUpgradePage = TaskDialogHelper.ShowTaskDialog(heading, description, yes, no, cancel, ref this.window_OnlineNotEnoughSpace);

                    // Upgrade button
                    if (showUpgradePage == true)
                    {
                        UpgradeSettingInfo info = new UpgradeSettingInfo()
                        {
                            EventName = "Upgrade%20via%20not%20enough%20storage%20popup",
                            Condition = UpgradeSettingInfo.Conditions.ONLINESTORAGE,
                            Target = BIUCore.Models.JobTarget.TOCLOUD,
                        };
                        ViewController.Instance.GotoAccountUpgradeView(info);
                    }
                    // Cleared after the dialog returns, so a later CLOSE_DIALOG finds nothing to
                    // close.
                    this.window_OnlineNotEnoughSpace = null;
             
            }));
        }

        /// <summary>
        /// Builds upgrade details from the job on the UI thread. Backup jobs supply schedule,
        /// target, encryption and compression; sync jobs supply schedule and the Sync creator. A
        /// null job or any other type opens the view with an empty UpgradeSettingInfo.
        /// </summary>
        private void GotoIAMPage(Job job)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                UpgradeSettingInfo info = new UpgradeSettingInfo();

                if (job != null && job.Type == JobType.BACKUP)
                {
                    var backupJob = job as BackupJob;
                    info.EventName = "Upgrade%20via%20schedule";
                    info.Creator = UpgradeSettingInfo.JobCreator.NBIU;
                    info.ScheduleType = backupJob.JobScheduleOption.ScheduleType;
                    info.Target = backupJob.JobTarget;
                    info.IsEncryption = backupJob.Option.IsNeedPassword;
                    info.CompressionType = backupJob.Option.CompressLevel;
                }
                else if (job != null && job.Type == JobType.SYNC)
                {
                    var syncJob = job as SyncJob;
                    info.EventName = "Upgrade%20via%20schedule";
                    info.ScheduleType = syncJob.JobScheduleOption.ScheduleType;
                    info.Creator = UpgradeSettingInfo.JobCreator.Sync;
                }

                ViewController.Instance.GotoAccountUpgradeView(info, true);
            }));
        }

        /// <summary>
        /// Returns without changing ResultCode only when the event or utility is null. Past that
        /// point, finally sets No on every path, including when Message2 is null and when parsing
        /// fails.
        /// </summary>
        private void ShowNotEnoughSpaceDialog(ShowDialogEventArgs e)
        {
            if (e == null || (e.ActionUtility == null))
            {
                return;
            }

            try
            {
                var utility = (ODDBackupActionUtility)e.ActionUtility;

                if (utility.Messages.Message2 == null)
                {
                    return;
                }

                string heading = "Ellemex BackItUp";
                string description = ResourceProvider.LoadString("IDS_NOTENOUGHSPACEINFO");
                // Message2 is read as a decimal byte count. A non-numeric or out-of-range value
                // throws here and is logged, and no dialog appears.
                string spaceSize = long.Parse(utility.Messages.Message2).ToFileSize();
                description = description.Replace("[SIZE]", spaceSize);
                string close = ResourceProvider.LoadString("IDS_APP_CLOSE");

                // Invoke blocks until the single Close button dismisses the dialog.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    TaskDialogHelper.ShowTaskDialog(heading, description, string.Empty, close, string.Empty);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("exception", ex);
            }
            finally
            {
                e.ResultCode = ShowDialogResult.No;
            }
        }

        /// <summary>
        /// Past the null checks the answer is always No, even after Retry. A folder chosen by the
        /// user is handed back through utility.UserSelectedNewFolder for the raising code to read.
        /// A null BKSource ends before any dialog.
        /// </summary>
        private void ShowMissingBackupTargetDialog(ShowDialogEventArgs e)
        {
            if (e == null || (e.ActionUtility == null))
            {
                return;
            }

            try
            {
                var utility = (MissingBackupTargetDialogActionUtility)e.ActionUtility;

                if (utility.BKSource == null)
                {
                    return;
                }

                string heading = ResourceProvider.LoadString("IDS_TASK_SELECT_ANOHTER_TARGET");
                string description = ResourceProvider.LoadString("IDS_TASK_TARGET_NOT_FOUND");
                string yes = ResourceProvider.LoadString("IDS_RETRY");
                string no = ResourceProvider.LoadString("IDS_CANCEL");
                string cancel = null;

                // The missing folder path fills the {0} placeholder with a plain string replace,
                // not string.Format.
                description = description.Replace("{0}", utility.TargetFolder);

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    bool? showNewFolderSelect = TaskDialogHelper.ShowTaskDialog(heading, description, yes, no, cancel, ref this.window_OnlineNotEnoughSpace);

                    // Select new folder
                    if (showNewFolderSelect == true)
                    {
                        utility.UserSelectedNewFolder = PathHelper.BrowseFolder(description, string.Empty);
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("exception", ex);
            }
            finally
            {
                e.ResultCode = ShowDialogResult.No;
            }
        }

        /// <summary>
        /// ResultCode is set to No before any work so that a failure anywhere answers No. The
        /// finally block turns only an explicit OK, a true result, into Yes.
        /// </summary>
        private void ShowMultisessionNotSupportedDialog(ShowDialogEventArgs e)
        {
            if (e == null || (e.ActionUtility == null))
            {
                return;
            }

            bool? isContinue = false;
            try
            {
                e.ResultCode = ShowDialogResult.No;

                var utility = (ODDBackupActionUtility)e.ActionUtility;

                string heading = ResourceProvider.LoadString("Ellemex BackItUp");
                // The mode name replaces %s. When Messages is null, the localized unknown-mode
                // string is used instead.
                string description = ResourceProvider.LoadString("IDS_MULTISESSION_NOT_SUPPORTED")
                                     .Replace("%s", utility.Messages.IsNull() ? ResourceProvider.LoadString("IDS_UNKNOWN_MODE_STRING") : utility.Messages.Message1);
                string yes = ResourceProvider.LoadString("IDS_OK");
                string no = ResourceProvider.LoadString("IDS_CANCEL");

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    isContinue = TaskDialogHelper.ShowTaskDialog(heading, description, yes, no, null);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error($"{nameof(this.ShowMultisessionNotSupportedDialog)} exception", ex);
            }
            finally
            {
                e.ResultCode = isContinue == true ? ShowDialogResult.Yes : ShowDialogResult.No;
            }
        }

        #region Nested type: Nested

        /// <summary>
        /// A nested holder class, so the instance is constructed the first time Instance is read.
        /// </summary>
        private class Nested
        {
            #region Static Fields

            internal static readonly BackupController instance = new BackupController();

            #endregion
        }
        #endregion
    }
}

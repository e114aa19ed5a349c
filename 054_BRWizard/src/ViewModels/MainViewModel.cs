/*
 * Drives the wizard screen. It picks the backup or restore view from the start tab and lists the
 * ready drives. On Start it runs the size, offline-drive and folder checks, then hands the work to
 * a singleton operator. During a run it listens to the operator's PropertyChanged, relays
 * progress, and on IsFinished writes the status line and detaches on the UI thread. IsOperating
 * gates both commands.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BRWizard.Helper;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;

namespace BRWizard.ViewModels
{
    /// <summary>
    /// The wizard's main view model: backs up the media library and the user data to a drive or
    /// restores them from one, through BackupOperator and RestoreOperator.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainViewModel : BRViewModelBase
    {
        public const string BackupViewMode = "BRW.BackupView";
        public const string RestoreViewMode = "BRW.RestoreView";

        private readonly int startTab;
        private object viewMode;
        private BROperatorBase currentOperator;

        public MainViewModel()
        {
            // The hub writes the tab (1 backup, 2 restore) before it closes to hand over to the
            // wizard; App.OnExit resets it, so it is kept here for StartApplication.
            startTab = RegistryHelper.BRWizardStartTab;
            // Any start tab other than 2, including a non-positive value, opens the backup view.
            viewMode = startTab == 2 ? RestoreViewMode : BackupViewMode;
            IsIncludeContents = true;
            // Only drives that are ready at construction are listed, and the list is never
            // refreshed. Names lose their trailing backslash, so "E:\" becomes "E:".
            Drives = DriveInfo.GetDrives().Where(drive => drive.IsReady).Select(drive => drive.Name.TrimEnd('\\')).ToList();
            StartCommand = new GenericCommand(parameter => Start()) { CanExecuteCallback = parameter => !IsOperating };
            // Cancel is offered only during a run, and only while the attached operator allows it.
            CancelCommand = new GenericCommand(parameter => Cancel()) { CanExecuteCallback = parameter => IsOperating && currentOperator != null && currentOperator.CanCancel };
        }

        public object ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                if (!Equals(viewMode, value))
                {
                    viewMode = value;
                    // IsBackupView is derived from ViewMode, so both are announced together.
                    ReportPropertyChanged("ViewMode", "IsBackupView");
                }
            }
        }

        public bool IsBackupView
        {
            get { return Equals(ViewMode, BackupViewMode); }
        }

        public System.Collections.Generic.IList<string> Drives { get; private set; }

        /// <summary>
        /// The drive that receives the backup or holds the backup to restore.
        /// </summary>
        public string BackupDrive { get; set; }

        /// <summary>
        /// The drive the media files are restored to.
        /// </summary>
        public string RestoreDrive { get; set; }

        public bool IsIncludeContents { get; set; }

        public bool IsFullBackup { get; set; }

        public string StatusText { get; private set; }

        public int Progress
        {
            get { return currentOperator == null ? 0 : currentOperator.Progress; }
        }

        public string CurrentCopyFolderName
        {
            get { return currentOperator == null ? null : currentOperator.CurrentCopyFolderName; }
        }

        public ICommand StartCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Starts the hub again when the wizard was opened from it.
        /// </summary>
        public void StartApplication()
        {
            // A non-positive start tab means no hub tab was recorded, so nothing is launched.
            if (startTab <= 0)
            {
                return;
            }

            try
            {
                SolutionExplorerHelper.LaunchEllemexMediaHome(new string[0]);
            }
            catch (Exception e)
            {
                // A launch failure is logged and not rethrown.
                MHStackTrace.Instance.Trace(e);
            }
        }

        private void Start()
        {
            // With no backup drive chosen, Start returns without setting any status.
            if (string.IsNullOrEmpty(BackupDrive))
            {
                return;
            }

            bool started;
            if (IsBackupView)
            {
                var backup = BackupOperator.Instance;
                // The order is: read sizes, stop on an offline drive, prepare the folder, then
                // attach and start. Attaching before StartBackup means no progress or finish
                // notification is missed.
                backup.GetBackupDataSize(IsFullBackup);
                if (backup.HasOfflineDrive())
                {
                    SetStatus(Strings.IDS_BRW_BACKUP, StringLoader.LoadString("IDS_BRW_OFFLINE_DRIVE"));
                    return;
                }

                backup.CheckBackupFolderExist(BackupDrive, IsIncludeContents);
                Attach(backup);
                started = backup.StartBackup(BackupDrive, IsIncludeContents);
            }
            else
            {
                var restore = RestoreOperator.Instance;
                if (!restore.GetBackupDataSize(BackupDrive))
                {
                    // An unreadable backup is reported with the enum name as its text, not a
                    // localised string.
                    SetStatus(Strings.IDS_BRW_RESTORE, BackupError.SourceNotExist.ToString());
                    return;
                }

                if (restore.HasOfflineDrive())
                {
                    SetStatus(Strings.IDS_BRW_RESTORE, StringLoader.LoadString("IDS_BRW_OFFLINE_DRIVE"));
                    return;
                }

                // Without a separate restore drive, files go back to the drive that holds the
                // backup.
                var target = string.IsNullOrEmpty(RestoreDrive) ? BackupDrive : RestoreDrive;
                restore.CheckRestoreFolderExist(target);
                Attach(restore);
                started = restore.StartRestore(target);
            }

            // A run that did not start is detached at once, and IsOperating stays false so Start
            // is available again.
            IsOperating = started;
            if (!started)
            {
                Detach();
            }
        }

        private void Cancel()
        {
            if (currentOperator != null)
            {
                currentOperator.Cancel();
            }
        }

        private void Attach(BROperatorBase value)
        {
            // Detaching first means the view model listens to at most one operator. Because the
            // operators are singletons, this also prevents subscribing twice to the same one.
            Detach();
            currentOperator = value;
            currentOperator.PropertyChanged += Operator_PropertyChanged;
        }

        private void Detach()
        {
            if (currentOperator != null)
            {
                currentOperator.PropertyChanged -= Operator_PropertyChanged;
                currentOperator = null;
            }
        }

        private void Operator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast holds because only BROperatorBase instances are ever attached.
            var value = (BROperatorBase)sender;
            if (e.PropertyName == "IsFinished" && value.IsFinished)
            {
                var title = IsBackupView ? Strings.IDS_BRW_BACKUP : Strings.IDS_BRW_RESTORE;
                // On failure, the status shows the error type name followed by its message.
                SetStatus(title, value.IsSucceeded ? StringLoader.LoadString("IDS_BRW_FINISHED") : value.Error.ErrorType + " " + value.Error.Message);
                // BeginInvoke runs this later on the application's dispatcher, after the
                // operator's notification has returned. InvalidateRequerySuggested then makes WPF
                // re-query both commands.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Detach();
                    IsOperating = false;
                    CommandManager.InvalidateRequerySuggested();
                }));
                return;
            }

            // Every other operator change, including CopiedSize and Progress, is relayed as
            // Progress and CurrentCopyFolderName.
            ReportPropertyChanged("Progress", "CurrentCopyFolderName");
        }

        private void SetStatus(string title, string message)
        {
            StatusText = title + ": " + message;
            ReportPropertyChanged("StatusText");
        }
    }
}

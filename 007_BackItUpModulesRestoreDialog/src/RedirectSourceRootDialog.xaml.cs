/*
 * Dialog shown when a backup job's target cannot be found, offering two ways to resolve it: browse
 * for a new root folder, or, for local-network targets, reconnect to the target server. The window
 * binds to itself, so the commands and the notifying properties drive the XAML view. Either path
 * writes its outcome into Result and closes the window, and the caller reads Result afterwards.
 * Result starts as Cancel with an empty folder, and OnClose resets it to Cancel.
 */
using Alphaleonis.Win32.Filesystem;
using BackItUp.NLogger;
using BackItUp.Theme.CustomControl;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using Windows = System.Windows;
using System.Windows.Interop;
using Utilities.Common;
using Utilities.Extensions;
using Utilities.WindowsAPI;

namespace BackItUp.Modules.Restore.Dialog
{
    public partial class RedirectSourceRootDialog : NormalWindow, INotifyPropertyChanged
    {
        #region Member
        private string _defaultNewFolder = String.Empty;
        private string _errorMessage = String.Empty;
        private BackupJob _backupJob;
        private bool _isLocalNetworkAsTarget = false;
        #endregion
        #region Property
        /// <summary>
        /// Defaults to Cancel with an empty folder, so closing the window without a successful
        /// choice reports Cancel to the caller.
        /// </summary>
        public RedirectSourceRootDialogResult Result { get; set; } = new RedirectSourceRootDialogResult() { DialogResult = System.Windows.Forms.DialogResult.Cancel, NewRootFolder = String.Empty };
        /// <summary>
        /// Set once in the constructor from the job's target type; the view can bind to it to
        /// decide whether reconnecting is offered.
        /// </summary>
        public bool IsLocalNetworkAsTarget
        {
            get { return _isLocalNetworkAsTarget; }
            set
            {
                _isLocalNetworkAsTarget = value;
                OnPropertyChanged("IsLocalNetworkAsTarget");
            }
        }
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        public String FailedJobName
        {
            get; set;
        }
        #endregion
        #region Command
        public System.Windows.Input.ICommand BrowseCommand { get; set; }
        public System.Windows.Input.ICommand ReconnectToLocalNetworkCommand { get; set; }
        #endregion
        #region Constructor
        public RedirectSourceRootDialog(string defaultNewFolder, BackupJob backupJob, Windows.Window owner = null)
        {
            this.InitializeComponent();
            // Binding to the window itself is what lets the XAML reach the commands and properties
            // declared here.
            this.DataContext = this;
            _defaultNewFolder = defaultNewFolder;
            _backupJob = backupJob;
            IsLocalNetworkAsTarget = _backupJob.JobTarget == JobTarget.LocalNetwork;
            // Fills the resource text's [JOB_NAME] and [BACKUP_TARGET] placeholders with the job's
            // name and target path.
            FailedJobName = ResourceProvider.LoadString("IDS_FAILED_TO_FIND_BACKUP_TARGET").Replace("[JOB_NAME]", _backupJob?.JobName).Replace("[BACKUP_TARGET]", _backupJob?.TargetPath);
            this.Owner = owner;
            BrowseCommand = new DelegateCommand(OnBrowse);
            ReconnectToLocalNetworkCommand = new DelegateCommand(OnReconnectToLocalNetwork);
        }

        #endregion
        #region Method

        private void OnReconnectToLocalNetwork()
        {
            // Clears any earlier message before a new attempt.
            ErrorMessage = String.Empty;
            var handle = new WindowInteropHelper(this).Handle;
            string targetServer = _backupJob.TargetPath;
            try
            {
                // A UNC target is cut back to its server root, e.g. \\host\share\dir gives \\host.
                // If Uri parsing throws, the error is logged at debug level and the full target
                // path is used instead.
                if (targetServer.StartsWith(@"\\"))
                {
                    var uri = new Uri(_backupJob.TargetPath);
                    targetServer = $@"\\{uri.Host}";
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }

            // Uses this window's handle, so any connection prompt appears over this dialog.
            var result = NetworkShareConnector.ConnectToRemote(handle, string.Empty, targetServer, true);
            if (result == WinError.NO_ERROR)
            {
                Result.DialogResult = System.Windows.Forms.DialogResult.OK;
                Result.NewRootFolder = _backupJob.TargetPath;
                this.Close();
            }
        }
        private void OnBrowse()
        {
            ErrorMessage = String.Empty;

            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.Description = ResourceProvider.LoadString("IDS_EMPTY_FILENAME_MSG");
            // Creates the suggested folder if it is missing, so the browser can open on it.
            if (!String.IsNullOrEmpty(_defaultNewFolder) && !Directory.Exists(_defaultNewFolder))
            {
                Directory.CreateDirectory(_defaultNewFolder);
            }

            // Only an empty default reaches the MyComputer branch; any non-empty default is
            // preselected instead.
            if (String.IsNullOrEmpty(_defaultNewFolder) && !Directory.Exists(_defaultNewFolder))
            {
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            }
            else
            {
                folderBrowserDialog.SelectedPath = _defaultNewFolder;
            }
            Result.DialogResult = folderBrowserDialog.ShowDialog();
            // Cancelling the folder browser returns early and leaves this dialog open.
            if (Result.DialogResult == System.Windows.Forms.DialogResult.Cancel) return;
            Result.NewRootFolder = folderBrowserDialog.SelectedPath.Trim();
            // The window closes only when the trimmed selection is not empty.
            if (!Extension.IsNullOrEmpty(Result.NewRootFolder))
            {
                this.Close();
            }


        }
        protected override void OnClose()
        {
            // Marks the result Cancel before the base close logic runs.
            Result.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            base.OnClose();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #endregion

        #region Event handling, e.g. property change notification, etc.
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
        /// <summary>
        /// Carries the outcome back to the caller: the dialog result and the chosen root folder.
        /// </summary>
        public class RedirectSourceRootDialogResult
        {
            public System.Windows.Forms.DialogResult DialogResult { get; set; }
            public string NewRootFolder { get; set; }
        }
    }
}

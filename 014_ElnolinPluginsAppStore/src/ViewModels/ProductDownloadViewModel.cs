/*
 * Connects app store downloads to the shared NetworkFileTransferManager. Download starts a
 * transfer whose Tag is TaskTypeGuid followed by the ProductInformation text, and the manager's
 * TaskAdded and TaskRemoved events are filtered by that prefix. An added task gets a
 * ProductDownloadOperation in the progress view. A task removed in the Completed state raises
 * ProductDownloaded with the file path and the parsed product data. The constructor also picks the
 * download folder and guards shutdown while transfers exist.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Windows;
    using NetworkFileTransferLibrary;
    using Elnolin.Plugins.AppStore.Properties;
    using Elnolin.Plugins.AppStore.Resources;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// The constructor attaches handlers to the main window, the main view model and the singleton
    /// manager, and initializes that manager, so each extra instance would attach every handler
    /// again.
    /// </summary>
    [Export]
    public class ProductDownloadViewModel : ViewModelBase
    {
        /// <summary>
        /// The task type guid
        /// </summary>
        private const string TaskTypeGuid = "{B8A732B5-6653-49CA-8E4D-9832FD3879DA}";

        /// <summary>
        /// The progress info view.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoView = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        /// <summary>
        /// Occurs when [product downloaded].
        /// </summary>
        public event EventHandler<ProductInformationEventArgs> ProductDownloaded;

        public ProductDownloadViewModel()
        {
            // Without a main window, only the closing guard below is skipped.
            var window = Application.Current.MainWindow;
            if (window != null)
            {
                window.Closing += this.MainWindow_Closing;
            }

            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            if (mainViewModel != null)
            {
                mainViewModel.ClosingWithAutoRun += this.mainViewModel_ClosingWithAutoRun;
            }

            // These handlers are attached before Initialize, so any TaskAdded or TaskRemoved
            // raised during initialization is already handled.
            NetworkFileTransferManager.Instance.TaskAdded += this.NetworkFileTransferManager_TaskAdded;
            NetworkFileTransferManager.Instance.TaskRemoved += this.NetworkFileTransferManager_TaskRemoved;
            string downLocalDic = Settings.Default.DownloadPath;

            // A folder that is unset or no longer exists falls back to the local application data
            // folder, which is also saved as the new setting.
            if (string.IsNullOrEmpty(downLocalDic) || !Directory.Exists(downLocalDic))
            {
                downLocalDic = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
                Settings.Default.DownloadPath = downLocalDic;
                Settings.Default.Save();
            }

            // LocalDirectory is assigned before Initialize is called.
            NetworkFileTransferManager.Instance.LocalDirectory = downLocalDic;
            NetworkFileTransferManager.Instance.Initialize();
        }

        /// <summary>
        /// Main Window is closing
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Another handler has already cancelled the close, so no question is asked.
            if (e.Cancel)
            {
                return;
            }

            // The user is asked only when the manager reports at least one task. The dialog
            // defaults to No, and No keeps the window open.
            if (NetworkFileTransferManager.Instance.TryGetTransferTasks().Count > 0
                && UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_JOB_RUNNING_WARNING, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.YesNo, null, MessageBoxResult.No) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// when launcher autrun , have download task will be cancled
        /// </summary>
        private void mainViewModel_ClosingWithAutoRun(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            NetworkFileTransferManager transferManager = NetworkFileTransferManager.Instance;
            // This is the same prompt as on window closing, except that answering Yes clears every
            // task in the manager, not only app store ones.
            if (transferManager.TryGetTransferTasks().Count > 0)
            {
                var result = UXMessageBox.Show(
                          Elnolin.Sdk.Resources.Strings.IDS_JOB_RUNNING_WARNING,
                          Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE,
                          MessageBoxButton.YesNo,
                          null,
                          MessageBoxResult.No);

                if (result == MessageBoxResult.No)
                {
                    e.Cancel = true;
                }
                else
                {
                    //for cancel download instead of pending
                    transferManager.ClearAllTasks();
                }
            }
        }

        /// <summary>
        /// Handle TaskAdded Event
        /// </summary>
        private void NetworkFileTransferManager_TaskAdded(object sender, TasksChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // IndexOf must return 0, meaning the prefix must open the Tag. Tasks without it,
                // or with it elsewhere, belong to other features and are ignored.
                if (e.Task.Parameter.Tag.IndexOf(TaskTypeGuid, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return;
                }

                // Short-circuiting means TryStart runs only for Paused tasks. A paused task that
                // will not start, or a task in any other state, is removed instead of shown.
                if ((e.Task.State == TaskState.Paused && e.Task.TryStart()) || (e.Task.State == TaskState.Created || e.Task.State == TaskState.Downloading))
                {
                    this.progressInfoView.Add(new ProductDownloadOperation(e.Task));
                }
                else
                {
                    // max tasks
                    NetworkFileTransferManager.Instance.RemoveTask(e.Task.TaskId);
                }
            }));
        }

        /// <summary>
        /// Handle TaskRemoved Event
        /// </summary>
        private void NetworkFileTransferManager_TaskRemoved(object sender, TasksChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.Task.Parameter.Tag.IndexOf(TaskTypeGuid, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return;
                }

                // Only tasks removed in the Completed state report a download, and only when the
                // text after the prefix parses.
                if (e.Task.State == TaskState.Completed)
                {
                    // For example, the Tag "{...38-character prefix...}Fonts|L1|False|True" yields
                    // "Fonts|L1|False|True", which parses into four fields.
                    ProductInformation productInformation = ProductInformation.Parse(e.Task.Parameter.Tag.Substring(TaskTypeGuid.Length));
                    // The delegate is copied to a local so that an unsubscribe between the null
                    // check and the call cannot leave it null.
                    var handler = this.ProductDownloaded;
                    if (handler != null && productInformation != null)
                    {
                        handler(this, new ProductInformationEventArgs(e.Task.TargetFilePath, productInformation));
                    }
                }
            }));
        }

        /// <summary>
        /// Returns false without starting anything when a task for a product of the same name,
        /// compared case-insensitively, already exists. Otherwise it returns whether the manager
        /// accepted the new task.
        /// </summary>
        public static bool Download(string productName, string pathForDownload, string cookies, ProductInformation productInformation)
        {
            if (productInformation == null)
            {
                throw new ArgumentNullException("productInformation");
            }

            // The file goes to the folder currently saved in settings, and the Tag is the prefix
            // plus productInformation.ToString(), which TaskRemoved later parses back.
            TaskParameter para = new TaskParameter
            {
                Title = productName, ServerPath = pathForDownload, Cookies = cookies, LocalPath = Settings.Default.DownloadPath, Tag = TaskTypeGuid + productInformation,
            };

            foreach (TransferTask task in NetworkFileTransferManager.Instance.TryGetTransferTasks())
            {
                // Tasks without a parameter or a Tag are skipped in the duplicate check.
                if (task == null || task.Parameter == null || task.Parameter.Tag == null)
                {
                    continue;
                }

                ProductInformation curProductInformation = ProductInformation.Parse(task.Parameter.Tag.Substring(TaskTypeGuid.Length));
                if (curProductInformation != null && curProductInformation.Name.Equals(productInformation.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            // StartTask returning null is treated as a refusal.
            return NetworkFileTransferManager.Instance.StartTask(TaskType.DownloadIBDFile, para) != null;
        }
    }
}

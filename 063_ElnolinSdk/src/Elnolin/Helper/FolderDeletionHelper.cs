/*
 * Tracks background erase tasks in the local and device media libraries and, when a deletion is
 * large, shows one shared modal busy dialog until every tracked deletion has completed. Three
 * entry points build a helper: indexed folders removed from the local library, a full library
 * clean, and a device's last-deleted items. Each helper collects erase task ids, raises
 * DeleteStarted if it has any, and sets ItemsCount. Helpers whose count exceeds
 * CommonSettings.Instance.MaximumFileCountWithoutDialog join the static folderDeletions list, and
 * when the last of them finishes the dialog is hidden. A three-second timer also hides the dialog
 * when it sees SyncEventName set to "HideDialog", and closing the dialog can shut the application
 * down.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.Helper
{
    public class FolderDeletionHelper
    {
        #region variables
        /// <summary>
        /// Set by CancelDeleteCommand and never cleared here; once true, any later closing of the
        /// busy dialog shuts the application down.
        /// </summary>
        private static bool isCancel = false;
        public static event EventHandler<EventArgs> DeleteStarted;
        public static event EventHandler<EventArgs> DeleteFinished;
        public static event EventHandler<EventArgs> DeviceDeleteFinished;
        /// <summary>
        /// Erase task ids this instance still waits for; the ErasingCompleted handlers remove ids
        /// as they finish and treat an empty list as the end of this helper's deletion.
        /// </summary>
        private IList<int> pendingDeletionTaskIds;
        /// <summary>
        /// Helpers whose ItemsCount exceeded the dialog threshold; the dialog is hidden only when
        /// the last of them completes, so overlapping deletions share one dialog.
        /// </summary>
        private static List<FolderDeletionHelper> folderDeletions = new List<FolderDeletionHelper>();
        /// <summary>
        /// Number of files the deletion covers, compared against MaximumFileCountWithoutDialog to
        /// decide whether the helper is tracked in folderDeletions and the dialog shown; stays 0
        /// unless a constructor sets it.
        /// </summary>
        public int ItemsCount
        {
            get;
            private set;
        }
        /// <summary>
        /// Dialog title supplied through SetApplicationName and read when the dialog is created, so
        /// it must be set before the dialog first opens.
        /// </summary>
        private static string title;
        /// <summary>
        /// The single busy dialog shared by all helpers; null when none is open, which lets
        /// ShowDialog skip creating a second one.
        /// </summary>
        private static LibraryBusyDialog busyDialog;
        private static DispatcherTimer dialogTimer;
        #endregion variables

        #region constructor
        /// <summary>
        /// Used for a full library clean: the task ids come from FileEraser.EraseAll, ItemsCount is
        /// forced to int.MaxValue so the dialog appears regardless of size, and the file rows of
        /// the folders being deleted are removed on a pool thread.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private FolderDeletionHelper(IEnumerable<int> taskIds, LibraryAdapter libraryAdapter, MediaLibrary mediaLibrary)
        {
            // Subscribed before the ids are stored, so completions raised on this adapter are
            // matched against the list built below.
            libraryAdapter.ErasingCompleted += libraryAdapter_ErasingCompleted;
            this.pendingDeletionTaskIds = taskIds.ToList();
            if (this.pendingDeletionTaskIds.Any() && DeleteStarted != null)
            {
                DeleteStarted(this, new EventArgs());
            }

            this.ItemsCount = int.MaxValue;
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    // The folder id list is fetched inside the local library's Invoke and then
                    // consumed across several later Invoke calls through one shared enumerator.
                    var ids = MediaLibraries.LocalLibrary.Invoke(l => mediaLibrary.FileEraser.GetDeletingFolderIdList(mediaLibrary));

                    var enumerator = ids.GetEnumerator();

                    // Each pass deletes the files of consecutive folders until at least 1000 are
                    // removed or the ids run out, then saves, keeping each save bounded. A
                    // folder's files are always deleted together, so with 990 already counted a
                    // folder of 50 files brings the batch to 1040. The loop ends on the first pass
                    // that deletes nothing, which happens only once the enumerator is exhausted.
                    while (true)
                    {
                        var count = 0;

                        MediaLibraries.LocalLibrary.Invoke(library =>
                        {
                            try
                            {
                                while (count < 1000 && enumerator.MoveNext())
                                {
                                    foreach (var file in mediaLibrary.Entities.File
                                                                     .Where(@file => @file.FKFolder == enumerator.Current).ToList())
                                    {
                                        count++;
                                        library.Entities.DeleteObject(file);
                                    }
                                }

                                library.Save(true);
                            }
                            catch (Exception ex)
                            {
                                // A failed batch is only traced; if count is already above zero
                                // the outer loop carries on with the remaining folders, otherwise
                                // it stops.
                                MHStackTrace.Instance.Trace(ex);
                            }
                        });

                        if (count == 0)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            });
        }

        /// <summary>
        /// Used when indexed folders are removed from the local library: for each removed folder it
        /// counts the files under it, queues a delete for it and every subfolder, and removes the
        /// file rows in batches on a pool thread.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private FolderDeletionHelper(MediaLibrary mediaLibrary, ICollection<IndexedFolder> removedFolders)
        {
            // Hooks the local library, which produces the folder erase tasks queued below.
            MediaLibraries.LocalLibrary.ErasingCompleted += libraryAdapter_ErasingCompleted;
            this.pendingDeletionTaskIds = new List<int>();

            foreach (var indexedFolder in removedFolders)
            {
                var currentDrive = indexedFolder.Drive;
                // folderName is the path relative to its drive; folders on that drive whose
                // FolderName starts with it (IndexOf == 0) are treated as inside the removed
                // folder.
                var folderName = LibraryPathHelper.GetFolderNamePart(currentDrive.DriveName, new Uri(indexedFolder.FolderPath));

                // Counts accumulate over all removed folders, so two removed folders holding 600
                // and 700 files give ItemsCount 1300.
                this.ItemsCount += (from file in mediaLibrary.Entities.File
                                    from folder in mediaLibrary.Entities.Folder
                                    where file.FKFolder == folder.PKFolder &&
                                          folder.FKDrive == indexedFolder.Drive.PKDrive &&
                                          folder.FolderName.IndexOf(folderName) == 0
                                    select file).Count();

                // ToArray takes a snapshot before deletions start; each folder gets its Drive set
                // before Folder.DeleteFolder, and the returned task id is then awaited.
                foreach (var currentFolder in currentDrive.GetFoldersRecursive(folderName).ToArray())
                {
                    currentFolder.Drive = currentDrive;
                    var taskId = Folder.DeleteFolder(mediaLibrary, currentFolder);

                    this.pendingDeletionTaskIds.Add(taskId);
                }

                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        // The matching file rows are read once inside Invoke, then deleted 1000 at
                        // a time with a save after each batch; the loop ends on the first pass
                        // that deletes nothing.
                        var files = MediaLibraries.LocalLibrary.Invoke(library => (from file in mediaLibrary.Entities.File
                                                                                   from folder in mediaLibrary.Entities.Folder
                                                                                   where file.FKFolder == folder.PKFolder &&
                                                                                         folder.FKDrive == indexedFolder.Drive.PKDrive &&
                                                                                         folder.FolderName.IndexOf(folderName) == 0
                                                                                   select file).ToList());

                        var enumerator = files.GetEnumerator();

                        while (true)
                        {
                            var count = 0;

                            MediaLibraries.LocalLibrary.Invoke(library =>
                            {
                                try
                                {
                                    while (count < 1000 && enumerator.MoveNext())
                                    {
                                        library.Entities.DeleteObject(enumerator.Current);
                                        count++;
                                    }

                                    library.Save(true);
                                }
                                catch (Exception ex)
                                {
                                    MHStackTrace.Instance.Trace(ex);
                                }
                            });

                            if (count == 0)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                });
            }

            // DeleteStarted fires only if at least one folder delete was queued.
            if (this.pendingDeletionTaskIds.Any() && DeleteStarted != null)
            {
                DeleteStarted(this, new EventArgs());
            }

            // Saves the library once all folder deletes are queued; the pool-thread file batches
            // save on their own.
            mediaLibrary.Save(true);
        }

        /// <summary>
        /// Used for a device: erases its last-deleted items in the device library and counts the
        /// device's files; ItemsCount stays 0 when no erase task was returned.
        /// </summary>
        private FolderDeletionHelper(string deviceName)
        {
            MediaLibraries.DeviceLibrary.ErasingCompleted += this.DeviceLibrary_ErasingCompleted;
            MediaLibraries.DeviceLibrary.Invoke(library =>
            {
                pendingDeletionTaskIds = library.FileEraser.EraseLastDeleted(library, 0, 0, deviceName, true);

                if (pendingDeletionTaskIds.Any())
                {
                    // Counts files whose folder's Drive matches that folder's FKDrive and carries
                    // the given device name.
                    this.ItemsCount = library.Entities.File.Count(@file => @file.Folder.Drive.PKDrive == @file.Folder.FKDrive && @file.Folder.Drive.DriveName == deviceName);
                    if (DeleteStarted != null)
                    {
                        DeleteStarted(this, new EventArgs());
                    }
                }
            }, DispatcherPriority.Normal);
        }
        #endregion constructor

        #region  FolderDeletionHelper_Event
        /// <summary>
        /// Ignores ids this helper does not own. When the last id is gone the handler detaches and
        /// a helper above the threshold leaves folderDeletions; DeviceDeleteFinished is raised only
        /// when that removal empties the list, so a below-threshold device deletion raises no
        /// finish event.
        /// </summary>
        private void DeviceLibrary_ErasingCompleted(object sender, ErasingCompletedEventArgs e)
        {
            if (this.pendingDeletionTaskIds.Contains(e.TaskId))
            {
                this.pendingDeletionTaskIds.Remove(e.TaskId);
                if (this.pendingDeletionTaskIds.Count == 0)
                {
                    MediaLibraries.DeviceLibrary.ErasingCompleted -= DeviceLibrary_ErasingCompleted;
                    if (this.ItemsCount > CommonSettings.Instance.MaximumFileCountWithoutDialog)
                    {
                        folderDeletions.Remove(this);
                        if (folderDeletions.Count == 0)
                        {
                            // Saving the value lets dialogTimer_Tick, which polls SyncEventName,
                            // act on it as well; HideDialog below closes the dialog at once.
                            CommonSettings.Instance.SyncEventName = "HideDialog";
                            CommonSettings.Instance.Save();
                            HideDialog();
                            if (DeviceDeleteFinished != null)
                            {
                                DeviceDeleteFinished(this, new EventArgs());
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles local erase completions the same way, but DeleteFinished is raised for every
        /// helper once its last id completes, whatever its size.
        /// </summary>
        private void libraryAdapter_ErasingCompleted(object sender, ErasingCompletedEventArgs e)
        {
            if (this.pendingDeletionTaskIds.Contains(e.TaskId))
            {
                this.pendingDeletionTaskIds.Remove(e.TaskId);
                if (this.pendingDeletionTaskIds.Count == 0)
                {
                    MediaLibraries.LocalLibrary.ErasingCompleted -= libraryAdapter_ErasingCompleted;
                    if (this.ItemsCount > CommonSettings.Instance.MaximumFileCountWithoutDialog)
                    {
                        folderDeletions.Remove(this);
                        if (folderDeletions.Count == 0)
                        {
                            CommonSettings.Instance.SyncEventName = "HideDialog";
                            CommonSettings.Instance.Save();
                            HideDialog();
                        }
                    }

                    if (DeleteFinished != null)
                    {
                        DeleteFinished(this, new EventArgs());
                    }
                }
            }
        }
        #endregion  FolderDeletionHelper_Event

        #region FolderDeletionHelper_Method
        /// <summary>
        /// Must be called before removed indexed folders can start deletions; each extra call adds
        /// another subscription.
        /// </summary>
        internal static void Initialize()
        {
            MediaLibraries.LocalLibrary.IndexedFoldersChanged += LocalLibrary_IndexedFoldersChanged;
        }

        private static void LocalLibrary_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
        {
            // Acts only when the event carries removed folders; building the helper already starts
            // the deletion, and only large ones are tracked with the dialog.
            if (e != null && e.MediaLibrary != null && e.Result != null && !e.Result.RemovedFolders.IsNullOrEmpty())
            {
                var helper = new FolderDeletionHelper(e.MediaLibrary, e.Result.RemovedFolders);
                if (helper.ItemsCount > CommonSettings.Instance.MaximumFileCountWithoutDialog)
                {
                    folderDeletions.Add(helper);
                    ShowDialog();
                }
            }
        }

        public static void DeviceLibraryDeleteFolders(string deviceName)
        {
            var helper = new FolderDeletionHelper(deviceName);
            if (helper.ItemsCount > CommonSettings.Instance.MaximumFileCountWithoutDialog)
            {
                folderDeletions.Add(helper);
                ShowDialog();
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher and creates a dialog only when none is open, so repeated calls
        /// from overlapping deletions reuse one dialog. Without an owner window the main window is
        /// disabled instead, and HideDialog re-enables it. The timer is started before the modal
        /// ShowDialog call, which does not return until the dialog is closed.
        /// </summary>
        public static void ShowDialog()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (busyDialog == null)
                {
                    busyDialog = new LibraryBusyDialog
                    {
                        Owner = Application.Current == null ? null : Application.Current.FindActiveWindow(),
                        Title = title,
                        CanCancel = true,
                        CancelCommand = CancelDeleteCommand
                    };
                    if (busyDialog.Owner == null && Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.IsEnabled = false;
                    }

                    busyDialog.Closed += busyDialog_Closed;
                    StartTimer();

                    busyDialog.ShowDialog();
                }
            }));
        }

        /// <summary>
        /// Closes the dialog on the UI dispatcher and does nothing when none is open;
        /// busyDialog_Closed reads the static field, so it is cleared only after Close.
        /// </summary>
        private static void HideDialog()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (busyDialog != null)
                {
                    busyDialog.Close();
                    busyDialog = null;
                    if (Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.IsEnabled = true;
                    }
                }
            }));
        }

        public static void SetApplicationName(string name)
        {
            title = name;
        }

        /// <summary>
        /// Erases everything in the given library through the adapter's BeginInvoke; a helper is
        /// created only when EraseAll returned task ids.
        /// </summary>
        public static void OnMediaLibraryCleaning(LibraryAdapter libraryAdapter)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            libraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var taskIds = mediaLibrary.FileEraser.EraseAll(mediaLibrary);
                if (taskIds.Any())
                {
                    ContinueDeletion(taskIds, libraryAdapter, mediaLibrary);
                }
            });
        }

        /// <summary>
        /// This helper's ItemsCount is int.MaxValue, so it passes any smaller threshold: the dialog
        /// is shown and the mutex is marked as deleting folders.
        /// </summary>
        private static void ContinueDeletion(IEnumerable<int> taskIds, LibraryAdapter libraryAdapter, MediaLibrary mediaLibrary)
        {
            var helper = new FolderDeletionHelper(taskIds, libraryAdapter, mediaLibrary);
            if (helper.ItemsCount > CommonSettings.Instance.MaximumFileCountWithoutDialog)
            {
                folderDeletions.Add(helper);
                ShowDialog();
                DatabaseOwnerMutex.Instance.SetFolderDeleting();
            }
        }

        /// <summary>
        /// Shuts the application down when the user cancelled, or when counted deletions are still
        /// pending and this process owns the database mutex; a dialog closed after the last
        /// deletion finished leaves the application running.
        /// </summary>
        private static void busyDialog_Closed(object sender, EventArgs e)
        {
            busyDialog.Closed -= busyDialog_Closed;

            if (isCancel || (folderDeletions.Count > 0 && DatabaseOwnerMutex.Instance != null && DatabaseOwnerMutex.Instance.IsOwner))
            {
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Each read returns a new command; executing it sets isCancel and hides the dialog, whose
        /// Closed handler then shuts the application down.
        /// </summary>
        public static ICommand CancelDeleteCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = a => 
                    {
                        isCancel = true;
                        HideDialog();
                    }
                };
            }
        }
        #endregion FolderDeletionHelper_Method

        #region  Timer
        /// <summary>
        /// Clears SyncEventName first so a stale "HideDialog" from an earlier run does not close
        /// the new dialog on the first tick; any previous timer is stopped and replaced.
        /// </summary>
        private static void StartTimer()
        {
            CommonSettings.Instance.SyncEventName = string.Empty;
            if (dialogTimer != null)
            {
                dialogTimer.Stop();
            }
            dialogTimer = new DispatcherTimer();
            dialogTimer.Interval = TimeSpan.FromSeconds(3);
            dialogTimer.Tick += new EventHandler(dialogTimer_Tick);
            dialogTimer.Start();
        }
        /// <summary>
        /// Runs every three seconds: it stops itself once the dialog is gone; otherwise, when
        /// SyncEventName reads "HideDialog", it stops, hides the dialog, and resets and saves the
        /// value so it is not acted on again.
        /// </summary>
        private static void dialogTimer_Tick(object sender, EventArgs e)
        {
            if (busyDialog == null && dialogTimer != null)
            {
                dialogTimer.Stop();
                dialogTimer = null;
            }
            else
            {
                if (CommonSettings.Instance.SyncEventName == "HideDialog")
                {
                    dialogTimer.Stop();
                    dialogTimer = null;
                    HideDialog();

                    CommonSettings.Instance.SyncEventName = string.Empty;
                    CommonSettings.Instance.Save();
                }
            }
        }
        #endregion Timer
    }
}

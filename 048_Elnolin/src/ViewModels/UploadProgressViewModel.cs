/*
 * Shows two kinds of entries in a shared progress list: one follows file uploads through a
 * transfer manager's events, and the other follows slideshow transcoding and then queues the
 * resulting mp4 files for upload. Each class keeps at most one live instance in a static field.
 * For uploads, Show hooks static handlers. TransferStarted creates the entry, FileAdded,
 * ProgressChanged and FileUploaded update its counts, percentage and text, and TransferFinished
 * reports failures and clears the shared state. For transcoding, Show creates the entry and starts
 * sharing, and the finish handler unhooks everything and uploads each output. While an upload
 * entry exists, closing the main window first asks for confirmation.
 */
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.DeviceOperations;
using Elnolin.Dialogs;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Strings = Elnolin.Resources.Strings; 

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A static field holds the single live entry, and all event handlers are static, so the
    /// instance exists only from TransferStarted to TransferFinished.
    /// </summary>
    public class UploadProgressViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// This is null when no transfer is running; most handlers check it before touching
        /// instance state.
        /// </summary>
        private static UploadProgressViewModel progressInfo;
        /// <summary>
        /// This is resolved from the composition container once, when the type is initialised, and
        /// shared by all entries.
        /// </summary>
        private static IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        /// <summary>
        /// Holds the remembered answer to the overwrite prompt; TransferFinished resets it to
        /// Unknown, so a "for all" choice lasts for one transfer only.
        /// </summary>
        private static OverwriteType overwriteType = OverwriteType.Unknown;
        private IList<string> failedFiles = new List<string>();
        /// <summary>
        /// Counts every FileUploaded result, failed or not, and feeds the "current of total"
        /// numbers.
        /// </summary>
        private int finishedCount = 0;
        /// <summary>
        /// Percentage of the current file, taken from the latest ProgressChanged event.
        /// </summary>
        private int progress = 0;
        private string description;
        private string tooltip;

        /// <summary>
        /// Must run before a transfer starts so that TransferStarted creates the entry. It assumes
        /// FileManager is a TransferManager; otherwise the as-cast yields null and the next line
        /// throws.
        /// </summary>
        public static void Show()
        {
            var fileManager = CallManager.Instance.FileManager as TransferManager;
            fileManager.ProgressChanged += FileManager_ProgressChanged;
            CallManager.Instance.FileManager.FileUploaded += FileManager_FileUploaded;
            CallManager.Instance.FileManager.FileAdded += FileManager_FileAdded;
            fileManager.TransferStarted += FileManager_TransferStarted;
            fileManager.TransferFinished += FileManager_TransferFinished;
            // Installs the overwrite prompt as a callback; Hide unhooks the events but leaves this
            // callback in place.
            CallManager.Instance.FileManager.AskForOverwrite = AskforOverwrite;
        }

        public static void Hide()
        {
            var fileManager = CallManager.Instance.FileManager as TransferManager;
            fileManager.ProgressChanged -= FileManager_ProgressChanged;
            CallManager.Instance.FileManager.FileUploaded -= FileManager_FileUploaded;
            CallManager.Instance.FileManager.FileAdded -= FileManager_FileAdded;
            fileManager.TransferStarted -= FileManager_TransferStarted;
            fileManager.TransferFinished -= FileManager_TransferFinished;
        }

        /// <summary>
        /// Refreshes the description as files are added, before any byte progress arrives.
        /// </summary>
        private static void FileManager_FileAdded(object sender, ProgressChangedEventArgs e)
        {
            if (progressInfo != null)
            {
                // Gives the 1-based index of the file in progress, capped at the total. With 2
                // finished and 3 remaining this gives min(3, 5) = 3 of 5; with 0 remaining it
                // stays at 2 of 2.
                int finishcount = Math.Min(progressInfo.finishedCount + 1, progressInfo.finishedCount + (int)e.RemainedCount);
                progressInfo.description = String.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_BIT_UPLOAD_FORMAT, finishcount, progressInfo.finishedCount + (int)e.RemainedCount);
                progressInfo.ReportPropertyChanged("Description");
            }
        }

        private static void FileManager_TransferFinished(object sender, EventArgs e)
        {
            
            if (progressInfo != null)
            {
                // Removes the entry from the progress list before any failure dialog is shown.
                progressInfoViewModel.Remove(progressInfo);

                if (progressInfo.failedFiles.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    int index = 0;

                    // Counts the names it visits and stops at the sixth without appending it, so
                    // at most five names are listed, separated by newlines.
                    foreach (string file in progressInfo.failedFiles)
                    {
                        index++;

                        if (index > 5)
                        {
                            break;
                        }

                        if (index > 1)
                        {
                            sb.AppendLine();
                        }

                        sb.Append(file);
                    }

                    // This holds only when there were more than five failures. For 7 failures,
                    // five names are followed by the "has more" line.
                    if (index > 5)
                    {
                        sb.AppendLine();
                        sb.AppendLine(Elnolin.Resources.Strings.IDS_DOWNLOAD_HAS_MORE);
                    }

                    // If the manager does not ask for a result dialog, the failed names are
                    // dropped without being shown.
                    if((CallManager.Instance.FileManager as TransferManager).IsNeedShowResultDialog)
                    {
                        // The heading uses the full failure count, which can be larger than the
                        // number of names listed.
                        var dialog = new BackItUpDownloadFailure(String.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_UPLOAD_FAILURE_REPORT, progressInfo.failedFiles.Count), sb.ToString(), System.Windows.Media.Imaging.BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_cancel_48.png")));
                        dialog.Title = Strings.IDS_UPLOAD_FAILURE_TITLE;
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.ShowDialog();
                    }
                }

                progressInfo = null;

                // Undoes the closing guard added in TransferStarted.
                Application.Current.MainWindow.Closing -= MainWindow_Closing;
            }

            // This repeats the reset for the case where no entry existed, so the overwrite choice
            // is cleared either way.
            progressInfo = null;
            overwriteType = OverwriteType.Unknown;
        }

        private static void FileManager_TransferStarted(object sender, EventArgs e)
        {
            // A second TransferStarted while an entry exists keeps that entry, so the counts carry
            // on instead of restarting.
            if (progressInfo == null)
            {
                progressInfo = new UploadProgressViewModel();
                progressInfoViewModel.Add(progressInfo);
                progressInfo.finishedCount = 0;
                progressInfo.progress = 0;

                Application.Current.MainWindow.Closing += MainWindow_Closing;
            }
        }

        private static void FileManager_FileUploaded(object sender, FileUploadedEventArgs e)
        {
            if (progressInfo != null)
            {
                // Both successes and failures advance the count.
                progressInfo.finishedCount++;

                if (e.Failed)
                {
                    // If the upload is failed, the entry will not be removed.
                    // To remove it which affects the gv confusion.
                    if (e.File != null)
                    {
                        progressInfo.failedFiles.Add(e.File.Name);
                        var deleteCall = new Sdk.Helper.BackItUp.DeleteEntriesCall(e.File.Id);
                        CallManager.Instance.RequestCall(deleteCall, true);
                    }
                    else if (e.Path != null)
                    {
                        // When only a local path is known, just its file-name part is recorded,
                        // and no delete is requested.
                        progressInfo.failedFiles.Add(Path.GetFileName(e.Path));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check progressInfo, so it relies on
        /// TransferStarted having created the entry.
        /// </summary>
        private static void FileManager_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int finishcount = Math.Min(progressInfo.finishedCount + 1, progressInfo.finishedCount + (int)e.RemainedCount);
            // For example, 250 bytes sent of 1000 gives 25.
            int percentage = (int)(e.DownloadedSize * 100 / e.TotalLength);

            progressInfo.progress = percentage;
            progressInfo.description = String.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_BIT_UPLOAD_FORMAT, finishcount, progressInfo.finishedCount + (int)e.RemainedCount);
            progressInfo.tooltip = String.Format(CultureInfo.CurrentCulture, Strings.IDS_BIT_DOWNLOAD_TOOLTIP, e.File.Name, percentage);
            // Raises change notifications for all three bound properties in one call.
            progressInfo.ReportPropertyChanged("TotalProgress", "Description", "ToolTip");
        }

        /// <summary>
        /// Leaves the window alone if another handler has already cancelled closing. Otherwise it
        /// asks the user, with No as the default, and answering No keeps the window open.
        /// </summary>
        private static void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            if (UXMessageBox.Show(Sdk.Resources.Strings.IDS_JOB_RUNNING_WARNING, Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.YesNo, null, MessageBoxResult.No) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true to overwrite. A stored "for all" answer skips the dialog, while a "once"
        /// answer is stored but does not stop the next file from asking.
        /// </summary>
        private static bool AskforOverwrite(string fileName)
        {
            if (overwriteType == OverwriteType.SkipForAll)
            {
                return false;
            }
            else if (overwriteType == OverwriteType.ReplaceForAll)
            {
                return true;
            }
            switch (Elnolin.Dialogs.FileReplaceDialog.Show(fileName, true))
            {
            case ReplaceDialogResults.Ok:
                overwriteType = OverwriteType.ReplaceOnce;
                return true;
            case ReplaceDialogResults.OkRememberResultForAll:
                overwriteType = OverwriteType.ReplaceForAll;
                return true;
            case ReplaceDialogResults.Cancel:
                overwriteType = OverwriteType.SkipOnce;
                return false;
            case ReplaceDialogResults.CancelRememberResultForAll:
                overwriteType = OverwriteType.SkipForAll;
                return false;
            // Any other dialog result skips the file and forgets the choice.
            default:
                overwriteType = OverwriteType.Unknown;
                return false;
            }
        }

        /// <summary>
        /// Shows the generic upload text until FileAdded or ProgressChanged sets a formatted
        /// description.
        /// </summary>
        public string Description
        {
            get
            {
                return string.IsNullOrEmpty(description) ?
                    Elnolin.Resources.Strings.IDS_BIT_UPLOAD : description;
            }
        }
        /// <summary>
        /// These IProgressInfo members are constant: no extra details, no bubble, no remaining
        /// time, a determinate bar and a visible cancel button.
        /// </summary>
        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public string ProgressDetails
        {
            get { return string.Empty; }
        }

        public string ProgressBubble
        {
            get { return string.Empty; }
        }

        public int TotalProgress
        {
            get { return progress; }
        }

        public bool IsIndeterminate
        {
            get { return false; }
        }

        public bool IsCancelButtonHidden
        {
            get { return false; }
        }

        public bool IsSuccessfullyDone
        {
            get { return false; }
        }

        public bool HasTotalRemainTime
        {
            get { return false; }
        }

        public TimeSpan TotalRemainTime
        {
            get { return TimeSpan.Zero; }
        }

        /// <summary>
        /// Builds a new command on each read. It cancels the whole transfer manager, not just this
        /// entry.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get 
            {
                return new GenericCommand
                {
                    CanExecuteCallback = obj => true,
                    ExecuteCallback = obj => (CallManager.Instance.FileManager as TransferManager).Cancel(),
                };
            }
        }

        public System.Windows.Input.ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        /// <summary>
        /// This stays null until the first ProgressChanged event.
        /// </summary>
        public string ToolTip
        {
            get { return tooltip; }
        }
    }

    /// <summary>
    /// Also keeps a single static entry; IsTranscoding is true exactly while that entry is set.
    /// </summary>
    public class TranscodeProgressViewModel : ViewModelBase, IProgressInfo
    {
        private static TranscodeProgressViewModel progressInfo;
        private static IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();


        /// <summary>
        /// A copy of the list given to Show, used for the count in the description and to name the
        /// expected output files.
        /// </summary>
        private IEnumerable<SlideshowViewModel> slideshows;


        private string description;

        public static bool IsTranscoding
        {
            get
            {
                return
                    progressInfo != null;
            }
        }

        private string tooltip;
        private int totalProgress;

        /// <summary>
        /// A null or empty list returns at once, with no entry created.
        /// </summary>
        public static void Show(IList<SlideshowViewModel> slideshows)
        {
            if (slideshows.IsNullOrEmpty())
            {
                return;
            }

            progressInfo = new TranscodeProgressViewModel();
            // The copy is taken before the list is passed by ref below, so the entry keeps the
            // original items even if the call replaces the caller's list.
            progressInfo.slideshows = new List<SlideshowViewModel>(slideshows);
            progressInfoViewModel.Add(progressInfo);

            // Stays true until TranscodeFinished sets it back to false.
            Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.KeepRunning = true;
            // Hooks Revoked so that revoking cancels the transcoder.
            Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.Revoked += CallManager_Revoked;

            var publishProvider = CompositionHelper.Default.Container.GetExportedValue<ShareSlideshowPublishViewModel>();

            publishProvider.TranscodeFinished += ShareSlideshowPublishViewModel_TranscodeFinished;
            publishProvider.PropertyChanged += ShareSlideshowPublishViewModel_PropertyChanged;
            publishProvider.TryShareSlideshow(ref slideshows, null);
        }

        private static void ShareSlideshowPublishViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress")
            {
                var publisher = sender as ShareSlideshowPublishViewModel;
                if (publisher != null)
                {
                    progressInfo.totalProgress = publisher.Progress;
                    progressInfo.ReportPropertyChanged("TotalProgress");
                }
            }
            else if (e.PropertyName == "CurrentIndex")
            {
                var publisher = sender as ShareSlideshowPublishViewModel;
                if (publisher != null)
                {
                    // For example, CurrentIndex 2 with 3 slideshows appends " (2/3)" to the
                    // transcoding text.
                    progressInfo.description = Sdk.Resources.Strings.IDS_TRANSCODING + string.Format(CultureInfo.CurrentCulture, " ({0}/{1})", publisher.CurrentIndex, progressInfo.slideshows.Count());

                    progressInfo.ReportPropertyChanged("Description");
                }
            }
        }

        private static void ShareSlideshowPublishViewModel_TranscodeFinished(object sender, EventArgs e)
        {
            // Resolves the publisher from the container again rather than using the sender, and
            // does all cleanup only if that returns an instance.
            var publisher = CompositionHelper.Default.Container.GetExportedValue<ShareSlideshowPublishViewModel>();
            if (publisher != null)
            {
                Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.Revoked -= CallManager_Revoked;
                publisher.TranscodeFinished -= ShareSlideshowPublishViewModel_TranscodeFinished;
                publisher.PropertyChanged -= ShareSlideshowPublishViewModel_PropertyChanged;

                // Outputs are uploaded only after a successful transcode; on failure or cancel the
                // entry is just removed.
                if (publisher.IsSucceeded)
                {
                    if (!progressInfo.slideshows.IsNullOrEmpty())
                    {
                        foreach (var slideshow in progressInfo.slideshows)
                        {
                            var slideshow_file_name = slideshow.Name + ".mp4";
                            // Each output is expected as "<name>.mp4" in the ellemex.slideshowtmp
                            // folder under the temp path. FileInfo.Length throws if that file is
                            // missing.
                            var temp_path = Path.Combine(Path.Combine(Path.GetTempPath(), "ellemex.slideshowtmp"), slideshow_file_name);

                            var fi = new FileInfo(temp_path);
                            // Each file is queued with an mp4 content type, its size on disk and
                            // the current time.
                            Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.FileManager.UploadFile(temp_path, "video/mp4", fi.Length, DateTime.Now);
                        }
                    }
                }

                // Runs whether or not the transcode succeeded, so IsTranscoding becomes false.
                progressInfoViewModel.Remove(progressInfo);
                progressInfo = null;
                Elnolin.Sdk.Helper.BackItUp.CallManager.Instance.KeepRunning = false;
            }
        }

        private static void CallManager_Revoked(object sender, EventArgs e)
        {
            var publisher = CompositionHelper.Default.Container.GetExportedValue<ShareSlideshowPublishViewModel>();
            if (publisher != null)
            {
                publisher.CancelTranscoder();
            }
        }

        /// <summary>
        /// Shows the generic upload text until the first CurrentIndex change sets the transcoding
        /// text.
        /// </summary>
        public string Description
        {
            get
            {
                return string.IsNullOrEmpty(description) ?
                    Elnolin.Resources.Strings.IDS_BIT_UPLOAD : description;
            }
        }
        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public string ProgressDetails
        {
            get { return string.Empty; }
        }

        public string ProgressBubble
        {
            get { return string.Empty; }
        }

        public string ToolTip
        {
            get { return tooltip; }
        }

        public int TotalProgress
        {
            get { return totalProgress; }
        }

        public bool IsIndeterminate
        {
            get
            {
                return false;
            }
        }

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

        public bool HasTotalRemainTime
        {
            get
            {
                return false;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Does the same thing as a revoke: asks the resolved publisher to cancel transcoding.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = obj => true,
                    ExecuteCallback = obj =>
                    {
                        var publisher = CompositionHelper.Default.Container.GetExportedValue<ShareSlideshowPublishViewModel>();
                        if (publisher != null)
                        {
                            publisher.CancelTranscoder();
                        }
                    }
                };
            }
        }

        public System.Windows.Input.ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }
    }
}

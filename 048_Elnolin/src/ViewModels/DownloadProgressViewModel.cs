/*
 * Reports the progress of cloud downloads as one shared progress item. Show attaches static
 * handlers and callbacks to CallManager's DownloadManager. TransferStarted creates the single
 * static progressInfo, registers it with the progress panel and snapshots the configured download
 * folders. ProgressChanged and FileDownloaded update its counts and text, and TransferFinished
 * reports failures, unregisters it and resets all static state. The overwrite and folder callbacks
 * ask or tell the user, using static state that lasts for one transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.DeviceOperations;
using Elnolin.Dialogs;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;
using Elnolin.Resources;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Download progress view model.
    /// </summary>
    public class DownloadProgressViewModel : ViewModelBase, IProgressInfo
    {
        #region Constructor & Dispose

        #endregion

        #region Public Methods
        /// <summary>
        /// Show the view.
        /// </summary>
        public static void Show()
        {
            // Event handlers are added with +=, while the three callbacks are assigned with =,
            // which replaces any callback set earlier.
            CallManager.Instance.DownloadManager.ProgressChanged += DownloadManager_ProgressChanged;
            CallManager.Instance.DownloadManager.FileDownloaded += DownloadManager_FileDownloaded;
            CallManager.Instance.DownloadManager.TransferStarted += DownloadManager_DownloadStarted;
            CallManager.Instance.DownloadManager.TransferFinished += DownloadManager_DownloadFinished;
            CallManager.Instance.DownloadManager.AskForOverwrite = AskforOverwrite;
            CallManager.Instance.DownloadManager.TellDownloadDirectory = TellDownloadDirectory;
            CallManager.Instance.DownloadManager.TellDiskSpaceNotEnough = TellDiskSpaceNotEnough;
        }
        /// <summary>
        /// Hide the view.
        /// </summary>
        public static void Hide()
        {
            // Only the FileDownloaded handler is detached; the other handlers and the callbacks
            // stay attached.
            CallManager.Instance.DownloadManager.FileDownloaded -= DownloadManager_FileDownloaded;
        }
        #endregion

        #region Private events
        /// <summary>
        /// All handlers return early when no transfer session exists, that is, when progressInfo is
        /// null.
        /// </summary>
        private static void DownloadManager_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (progressInfo == null)
            {
                return;
            }
            
            //finishedCount is the number of downloaded files, add 1 means the current file downloading.
            int completedCount = Math.Min(progressInfo.finishedCount + 1, progressInfo.finishedCount + e.RemainedCount );
            // Integer division truncates the percentage. Example: 512 of 2048 bytes gives 25, and
            // a zero TotalLength gives 0 instead of dividing by zero.
            int progress = e.TotalLength > 0 ? (int)(e.DownloadedSize * 100 / e.TotalLength) : 0;
            progressInfo.progress = progress;

            progressInfo.description = String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.IDS_BIT_DOWNLOAD_FORMAT, 
                completedCount, progressInfo.finishedCount + e.RemainedCount);

            progressInfo.tooltip = String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.IDS_BIT_DOWNLOAD_TOOLTIP, 
                e.File.Name, progress);

            progressInfo.ReportPropertyChanged(nameof(TotalProgress), nameof(Description), nameof(ToolTip));
        }


        private static void DownloadManager_FileDownloaded(object sender, FileDownloadedEventArgs e)
        {
            if (progressInfo == null)
            {
                return;
            }

            // Failed files also count as finished, so the "n of total" text keeps moving forward
            // through failures.
            progressInfo.finishedCount++;
            if (!e.Succeeded)
            {
                progressInfo.failedFiles.Add(e.File.Name);
            }
            //update progress is in the ProgressChanged event, not here.
        }

        /// <summary>
        /// A TransferStarted that arrives while a session exists is ignored. The folder snapshot
        /// taken here lets TellDownloadDirectory notice later changes.
        /// </summary>
        private static void DownloadManager_DownloadStarted(object sender, EventArgs e)
        {
            if (progressInfo == null)
            {
                progressInfo = new DownloadProgressViewModel();
                progressInfoViewModel.Add(progressInfo);
                progressInfo.finishedCount = 0;
                progressInfo.progress = 0;

                mediaKindToDirectory[MediaKind.Music] = Elnolin.Properties.Settings.Default.BIUDownloadMusicFolder + Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP;
                mediaKindToDirectory[MediaKind.Image] = Elnolin.Properties.Settings.Default.BIUDownloadImageFolder + Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP;
                mediaKindToDirectory[MediaKind.Video] = Elnolin.Properties.Settings.Default.BIUDownloadVideoFolder + Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP;
                temporaryDirectory = Elnolin.Properties.Settings.Default.BIUDownloadTemporaryFolder + Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP + "_temp";
            }
        }

        private static void DownloadManager_DownloadFinished(object sender, EventArgs e)
        {
            if (progressInfo == null)
            {
                return;
            }

            // The item is taken off the progress panel before any failure dialog is shown.
            progressInfoViewModel.Remove(progressInfo);
            if(progressInfo.failedFiles.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                int index = 0;
                // At most five names are listed, one per line. Example: with 7 failures, index
                // reaches 6, the loop breaks and the "has more" line is added; with exactly 5, the
                // loop ends at 5 and nothing is added.
                foreach(string failedFile in progressInfo.failedFiles)
                {
                    ++index;
                    if(index > 5)
                    {
                        break;
                    }
                    if(index > 1)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(failedFile);
                }
                if(index > 5)
                {
                    sb.AppendLine();
                    sb.AppendLine(Strings.IDS_DOWNLOAD_HAS_MORE);
                }

                //if in offline mode, there is only one failed file, but it is not user's fault, do not show this failure.
                if (CallManager.Instance.DownloadManager.IsNeedShowResultDialog)
                {
                    // The heading uses the full failure count, even when the list below it is cut
                    // to five names.
                    var dialog = new BackItUpDownloadFailure(String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.IDS_DOWNLOAD_FAILURE_REPORT, progressInfo.failedFiles.Count), sb.ToString(),
                                BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_cancel_48.png"), BitmapCreateOptions.None, BitmapCacheOption.Default));
                    dialog.Title = Strings.IDS_DOWNLOAD_FAILURE_TITLE;
                    dialog.Owner = App.Current.MainWindow;
                    dialog.ShowDialog();
                }
            }

            // Clearing the session, the remembered overwrite choice and the folder snapshot means
            // the next transfer starts fresh.
            progressInfo = null;
            overwriteType = OverwriteType.None;

            mediaKindToDirectory.Clear();
        }

        /// <summary>
        /// Only the remembered choices skip the dialog. A this-time-only answer is stored, but the
        /// next file still shows the dialog.
        /// </summary>
        private static bool AskforOverwrite(string fileName)
        {
            if(overwriteType == OverwriteType.NoAndRemember)
            {
                return false;
            }
            if(overwriteType == OverwriteType.YesAndRemember)
            {
                return true;
            }

            switch(FileReplaceDialog.Show(fileName, true))
            {
                case ReplaceDialogResults.Ok:
                    overwriteType = OverwriteType.YesThisTimeOnly;
                    return true;
                case ReplaceDialogResults.OkRememberResultForAll:
                    overwriteType = OverwriteType.YesAndRemember;
                    return true;
                case ReplaceDialogResults.Cancel:
                    overwriteType = OverwriteType.NoThisTimeOnly;
                    return false;
                case ReplaceDialogResults.CancelRememberResultForAll:
                    overwriteType = OverwriteType.NoAndRemember;
                    return false;
                default:
                    // Any other dialog result counts as a refusal and clears the stored choice.
                    overwriteType = OverwriteType.None;
                    return false;
            }
        }

        private static void TellDownloadDirectory(bool temporary, MediaKind mediaKind, string direcotry)
        {
            // The message appears when the reported folder differs from the recorded one, or when
            // no folder is recorded for that media kind. Recording the new folder afterwards means
            // each change is announced only once per transfer.
            if ((temporary && temporaryDirectory != direcotry) ||
                (!temporary && (!mediaKindToDirectory.ContainsKey(mediaKind) || mediaKindToDirectory[mediaKind] != direcotry)))
            {
                // The folder path replaces the literal "[FOLDER_PATH]" placeholder in the resource
                // text.
                string info = Strings.IDS_BIT_DOWNLOAD_DIRECTORY_CHANGED.Replace("[FOLDER_PATH]", direcotry);
                UXMessageBox.Show(info);
            }

            if (temporary)
            {
                temporaryDirectory = direcotry;
            }
            else
            {
                mediaKindToDirectory[mediaKind] = direcotry;
            }
        }

        private static void TellDiskSpaceNotEnough(string driverName)
        {
            // The drive name is formatted into the message with the current culture.
            UXMessageBox.Show(String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.IDS_BIT_NOT_ENOUGH_SPACE, driverName));
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// failedFiles and finishedCount belong to each instance, but only the instance held in
        /// progressInfo is ever updated.
        /// </summary>
        private IList<string> failedFiles = new List<string>();
        /// <summary>
        /// This holds the single active transfer session that all the static handlers share; it is
        /// null between transfers.
        /// </summary>
        private static DownloadProgressViewModel progressInfo;
        /// <summary>
        /// Resolved once, when the type is first initialized, from the composition container.
        /// </summary>
        private static IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        private int finishedCount;
        private int progress;
        private string progressDetails = string.Empty;
        private static OverwriteType overwriteType = OverwriteType.None;

        private static IDictionary<MediaKind, string> mediaKindToDirectory = new Dictionary<MediaKind, string>();



        private static string temporaryDirectory;
        private string description;
        private string tooltip;
        #endregion

        #region Public Properties

        #region IProgressInfo Members

        public string Description
        {
            get
            {
                // Before the first progress event sets description, the generic download text is
                // shown.
                if (String.IsNullOrEmpty(description))
                {
                    return Resources.Strings.IDS_BIT_DOWNLOAD;
                }
                return description;
            }
        }

        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public string ProgressDetails
        {
            get { return progressDetails; }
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

        public ICommand CancelCommand
        {
            get 
            { 
                // Cancel is always enabled, and it cancels the whole DownloadManager rather than a
                // single file.
                return new GenericCommand 
                { 
                    CanExecuteCallback = (a) => { return true; }, 
                    ExecuteCallback = (a) => 
                    {
                        CallManager.Instance.DownloadManager.Cancel();
                    } 
                };
            }
        }

        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; } 
        }

        public string ToolTip
        {
            get { return tooltip; }
        }
        #endregion

        #endregion
    }
}

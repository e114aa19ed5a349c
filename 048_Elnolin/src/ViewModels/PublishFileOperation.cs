/*
 * Runs the export of slideshows to video files and reports its progress to the shared progress
 * display. Publish builds the list of SlideshowItem entries from the owner's data model, then
 * BeginTranscoding checks the media on a worker thread and starts TranscodeNext on the UI
 * dispatcher. Each completion event from the Transcoder marks the finished item and starts the
 * next pending one, until none remain and State returns to Idle. The State setter is the single
 * point that adds or removes this object from the progress list, starts or stops the one-second
 * refresh timer, and sets the shared IsExportToFile flag that blocks a second export. Cancel and
 * DeleteItem both use the Canceling state, and needRestart tells the completion handler whether to
 * skip one item or stop the whole run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.ApplicationFrameWork.Interfaces;
using Ellemex.Event;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Helper;
using NMTTranscoderLib;
using Elnolin.DataModel;
using Elnolin.Event;
using Elnolin.Helper;
using Elnolin.Helper.Extensions;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Events;
using Elnolin.Sdk.Fx.Helpers;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Wpf.Fx;
using UXMessageBox = Elnolin.Sdk.Dialogs.UXMessageBox;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Export-to-file publish operation that also acts as its own progress entry, so the progress
    /// view binds directly to Description, TotalProgress and TotalRemainTime here.
    /// </summary>
    public class PublishFileOperation : PublishOperation, IProgressInfo
    {
        /// <summary>
        /// Drives the TotalRemainTime notification, because the TotalRemainTime setter stores the
        /// value without raising PropertyChanged.
        /// </summary>
        private readonly DispatcherTimer timeoutTimer;

        public PublishFileOperation(
            PublishViewModel owner)
            : base(owner)
        {
            // Ticks once per second at background priority on this object's dispatcher, and starts
            // disabled until UpdateProgressView starts it.
            timeoutTimer = new DispatcherTimer(
                TimeSpan.FromSeconds(1),
                DispatcherPriority.Background,
                this.UpdateRemainTimeTimeout_Tick,
                ((DispatcherObject)this).Dispatcher)
            {
                IsEnabled = false
            };
            // Stays zero until TranscodeNext has started an item, and TranscodeNext keeps the
            // caller's target path only while it is zero.
            this.CurrentTranscodeFileIndex = 0;
        }

        private string description;
        private string descriptionDetails;
        private int totalProgress;
        private TimeSpan totalRemainTime;
        private Transcoder transcoder;
        private SlideshowItem[] slideshowsItems;
        private PublishState state;
        private DateTime publishCalled;
        /// <summary>
        /// Set by DeleteItem when the item being transcoded is removed, so the next completion
        /// event in the Canceling state skips just that item and continues with the rest.
        /// </summary>
        private bool needRestart;

        /// <summary>
        /// Resolved from the composition container on first use; its IsExportToFile flag is what
        /// CanPublish checks.
        /// </summary>
        private readonly Lazy<PublishStatusViewModel> lazyPublishStatusViewModel =
            CompositionHelper.Default.Container.GetExport<PublishStatusViewModel>();

        /// <summary>
        /// Shared list of running jobs that this operation joins while publishing and leaves when
        /// it stops.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel =
            CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        public SlideshowItem[] SlideshowsItems
        {
            get
            {
                return slideshowsItems;
            }

            // Disposes every item of the previous array before it is replaced, so setting null or
            // a new array releases the old items.
            set
            {
                if (slideshowsItems != null)
                {
                    Dispose(slideshowsItems);
                }

                slideshowsItems = value;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Strings.IDS_EXPORT_TO_FILE;
            }
        }

        public override Uri IconUri
        {
            get
            {
                return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_32.png");
            }
        }

        public override Uri IconDisabledUri
        {
            get
            {
                return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_disabled_32.png");
            }
        }

        public override Uri IconHoverUri
        {
            get
            {
                return new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_UploadToCommunity_32_hover.png");
            }
        }

        public string DescriptionDetails
        {
            get
            {
                return descriptionDetails;
            }

            private set
            {
                if (value != descriptionDetails)
                {
                    descriptionDetails = value;
                    ReportPropertyChanged("DescriptionDetails");
                }
            }
        }

        public TranscoderParameter TranscoderParameter { get; set; }

        public bool IsFinished { get; set; }

        /// <summary>
        /// Changing the state updates the progress list, the timer, the IsExportToFile flag and
        /// IsFinished, all on the UI thread; setting the same state again does nothing.
        /// </summary>
        public PublishState State
        {
            get
            {
                return state;
            }

            set
            {
                if (state != value)
                {
                    PublishState oldState = state;
                    state = value;
                    // Invoke runs synchronously, so callers on worker threads, such as
                    // BeginTranscoding, block until the UI work is done; if there is no
                    // application or dispatcher, none of these updates happen.
                    App.Current?.Dispatcher?.Invoke(() =>
                    {
                        // Progress entries and the timer are not used when the owner is a
                        // ShareSlideshowPublishViewModel, but the flag and notifications below
                        // still are.
                        if (!(Owner is ShareSlideshowPublishViewModel))
                        {
                            UpdateProgressView(IsPublishing);
                        }

                        lazyPublishStatusViewModel.Value.IsExportToFile = IsPublishing;
                        ReportPropertyChanged("IsPublishing");

                        // IsFinished becomes true only when a running or canceling export returns
                        // to Idle; a move from Empty or ClearContentScope to Idle does not set it.
                        if (oldState == PublishState.Transcoding || oldState == PublishState.Canceling)
                        {
                            if (state == PublishState.Idle)
                            {
                                IsFinished = true;
                                ReportPropertyChanged("IsFinished");
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Joining the list starts the timer; leaving it clears the displayed text, progress and
        /// remaining time first, so a later run starts from zero.
        /// </summary>
        private void UpdateProgressView(bool isPublishing)
        {
            if (isPublishing)
            {
                progressInfoViewModel.Add(this);
                timeoutTimer.Start();
            }
            else
            {
                Reset();
                progressInfoViewModel.Remove(this);
                timeoutTimer.Stop();
            }
        }

        public bool IsPublishing
        {
            get
            {
                // ClearContentScope, Empty and Idle all count as not publishing.
                return (State == PublishState.Transcoding) || (State == PublishState.Canceling);
            }
        }

        /// <summary>
        /// Created on first access and wired to both handlers; after DisposeTranscoder clears the
        /// field, the next access builds a fresh transcoder.
        /// </summary>
        private Transcoder Transcoder
        {
            get
            {
                if (transcoder == null)
                {
                    transcoder = new Transcoder();
                    transcoder.PropertyChanged += transcoder_PropertyChanged;
                    transcoder.TranscoderEvent += transcoder_TranscoderEvent;
                }

                return transcoder;
            }
        }

        /// <summary>
        /// One-based position of the item being transcoded among items not marked deleted; for
        /// items A, B, C with B running it is 2.
        /// </summary>
        public int CurrentTranscodeFileIndex { get; set; }

        /// <summary>
        /// Only raises the notification, so bindings reread the TotalRemainTime value last copied
        /// from the transcoder.
        /// </summary>
        private void UpdateRemainTimeTimeout_Tick(object sender, EventArgs e)
        {
            ReportPropertyChanged("TotalRemainTime");
        }

        /// <summary>
        /// Events are told apart by exact name; a started event sets the transcoding text and a
        /// completed event drives the move to the next item, the cancel handling or the error
        /// handling.
        /// </summary>
        private void transcoder_TranscoderEvent(object sender, TranscoderEventEventArgs e)
        {
            if (e.Name == "NMT.Event.Started..{B1EDB45A-2F80-4e2b-8365-3EBA98873A85}")
            {
                Description = Sdk.Resources.Strings.IDS_TRANSCODING;
            }
            else if (e.Name == "NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}")
            {
                Description = string.Empty;

                // Any error stops the transcoder and clears the progress before OnError sets Idle
                // and shows a message, so pending items are not continued.
                if (e.ErrorCode != NMT_ErrorCode.ERROR_NONE)
                {
                    if (transcoder != null)
                    {
                        transcoder.Stop();
                    }

                    Reset();

                    OnError(e.ErrorCode);
                }
                else if (IsPublishing)
                {
                    if (State == PublishState.Canceling)
                    {
                        // we wanne remove a current transcoded file so cancel this
                        // file and start transcoding next file.
                        if (needRestart)
                        {
                            var slideshow = SlideshowsItems.FirstOrDefault(item => item.IsTranscoded == false && item.IsDeleted == false);
                            if (slideshow != null)
                            {
                                slideshow.IsDeleted = true;
                            }

                            needRestart = false;

                            TranscodeNext();
                        }
                        // stop the whole transcoding.
                        else
                        {
                            if (transcoder != null)
                            {
                                transcoder.Stop();
                            }

                            State = PublishState.Idle;

                            // Removes the partly written output of the canceled item; a failure to
                            // delete is traced and does not stop the cancel.
                            try
                            {
                                File.Delete(TranscoderParameter.Target.LocalPath);
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }
                    }
                    else if (State == PublishState.Transcoding)
                    {
                        // Same first-pending rule as above: the item just finished is the first
                        // not yet transcoded, so it is marked done before TranscodeNext looks for
                        // the next one.
                        SlideshowItem slideshow = SlideshowsItems.FirstOrDefault(item => item.IsTranscoded == false && item.IsDeleted == false);
                        if (slideshow != null)
                        {
                            slideshow.IsTranscoded = true;
                        }

                        TranscodeNext();
                    }
                }
            }
        }

        /// <summary>
        /// Setting Idle first removes the progress entry before the modal message box appears; a
        /// user abort gets its own message, every other code the general transcoding message.
        /// </summary>
        private void OnError(NMT_ErrorCode errorCode)
        {
            State = PublishState.Idle;

            if (errorCode == NMT_ErrorCode.ERROR_USER_ABORT)
            {
                UXMessageBox.Show(Strings.IDS_PUBLISH_ERROR_USER_ABORT, Strings.IDS_PUBLISH);
            }
            else
            {
                UXMessageBox.Show(Strings.IDS_PUBLISH_ERROR_TRANSCODING, Strings.IDS_PUBLISH);
            }
        }

        /// <summary>
        /// Copies the transcoder's progress into this object; Progress is cast to int, so a value
        /// of 42.7 is shown as 42.
        /// </summary>
        private void transcoder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress")
            {
                TotalProgress = (int)transcoder.Progress;
            }
            else if (e.PropertyName == "TotalRemainTime")
            {
                TotalRemainTime = transcoder.TotalRemainTime;
            }
        }

        /// <summary>
        /// Refuses while another export to file is marked running, and otherwise needs at least one
        /// item and the slideshow content view mode.
        /// </summary>
        public override bool CanPublish()
        {
            PublishStatusViewModel publishStatusViewModel = CompositionHelper.Default.Container.GetExportedValue<PublishStatusViewModel>();
            if (publishStatusViewModel != null && publishStatusViewModel.IsExportToFile)
            {
                return false;
            }

            // The view mode is compared as an exact string.
            return (!Owner.Items.IsEmpty) && (Owner.PublishContentViewMode == "PublishContentViewMode.Slideshow");
        }

        /// <summary>
        /// Order matters: old items are cleaned up, the progress is reset, the new items are built
        /// and set to Idle, and only then does transcoding begin.
        /// </summary>
        protected override void Publish()
        {
            this.publishCalled = DateTime.Now;

            if (!CanPublish())
            {
                return;
            }

            // In the ClearContentScope case, publish-to-file already has an open
            // device<->slideshow session. We need to clean up the current items,
            // before initiating the next ones.
            if (State == PublishState.ClearContentScope)
            {
                CleanupItems();
            }

            // Clears the text and numbers left over from a previous run before the new data model
            // is built.
            Reset();
            InitializeDataModel();

            // With ForceDialogFreeTranscoding the owner's preemptive check is skipped; otherwise a
            // false result from it ends the publish with the new items built but nothing started.
            if (Owner.ForceDialogFreeTranscoding)
            {
                BeginTranscoding();
            }
            else
            {
                if (!Owner.PreemptiveCheck(null))
                {
                    return;
                }

                BeginTranscoding();
            }
        }

        public override void ClearContentScope()
        {
            State = PublishState.ClearContentScope;
        }

        /// <summary>
        /// Used by the SlideshowsItems setter to release each item of the array being replaced.
        /// </summary>
        private static void Dispose(IEnumerable<IDisposable> disposables)
        {
            foreach (IDisposable disposable in disposables)
            {
                disposable.Dispose();
            }
        }

        private void Reset()
        {
            Description = string.Empty;
            DescriptionDetails = string.Empty;
            TotalProgress = 0;
            TotalRemainTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Deletes the items' output files, drops the array, and leaves the operation in the Empty
        /// state.
        /// </summary>
        private void CleanupItems()
        {
            if (SlideshowsItems != null)
            {
                Cleanup(SlideshowsItems);
                SlideshowsItems = null;
            }

            State = PublishState.Empty;
        }

        /// <summary>
        /// Only files that exist are touched, and only when ForceDialogFreeTranscoding is off; an
        /// IOException on one file is traced and the loop goes on with the rest.
        /// </summary>
        private void Cleanup(SlideshowItem[] slideshows)
        {
            foreach (var slideshow in slideshows)
            {
                string targetFile = slideshow.FileMediaItem.FileName;
                if (Ellemex.MediaLibrary.FileOperations.Exists(targetFile))
                {
                    try
                    {
                        if (!Owner.ForceDialogFreeTranscoding)
                        {
                            Ellemex.MediaLibrary.FileOperations.Delete(targetFile);
                        }
                    }
                    catch (IOException ex)
                    {
                        Trace.TraceWarning("Skipping cleanup of {0} {1}", targetFile, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds without the DEBUG
        /// symbol; when present it moves the file beside the running assembly.
        /// </summary>
        [Conditional("DEBUG")]
        private static void MoveToArtifactsFolder(string fileName)
        {
            string newName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.GetFileName(fileName));
            Trace.TraceInformation("MoveToArtifactsFolder {0} => {1}", fileName, newName);
            File.Move(fileName, newName);
        }

        /// <summary>
        /// Passes true to CreateDataModel and keeps only the slideshow entries; assigning
        /// SlideshowsItems disposes any earlier array.
        /// </summary>
        private void InitializeDataModel()
        {
            var datamodel = Owner.CreateDataModel(true);
            SlideshowsItems = datamodel.Items.OfType<PublishDataItemSlideshow>().ToSlideshowItems().ToArray();
            State = PublishState.Idle;
        }

        /// <summary>
        /// The field is cleared before disposal, so a later access to Transcoder creates a new
        /// instance instead of using the disposed one.
        /// </summary>
        private void DisposeTranscoder()
        {
            Transcoder transcoder = this.transcoder;
            this.transcoder = null;

            if (transcoder != null)
            {
                transcoder.PropertyChanged -= this.transcoder_PropertyChanged;
                transcoder.TranscoderEvent -= this.transcoder_TranscoderEvent;
                transcoder.Dispose();
            }
        }

        /// <summary>
        /// The media check runs on a pool thread; TranscodeNext is posted back to the UI
        /// dispatcher, while the failure path sets Idle from the pool thread, which the State
        /// setter marshals.
        /// </summary>
        private void BeginTranscoding()
        {
            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                // Collects the media of every pending slideshow; a local file that no longer
                // exists is left out, while non-file URIs are always kept.
                List<IMediaItemBase> selectedMediaItems =
                    SlideshowsItems
                    .Where(item => item.IsTranscoded == false && item.IsDeleted == false)
                    .SelectMany(item => item.Slideshow.Items.OfType<IMediaItemBase>()
                    .Where(i => i.Uri.IsFile == false || File.Exists(i.Uri.LocalPath)))
                    .ToList();

                // Transcoding starts only when some media remain and the license check accepts
                // them for the chosen format.
                if (selectedMediaItems.Any() && PublishLicenseCheckHelper.CheckEncoderAndDecoderLimitationsForTranscode(selectedMediaItems, TranscoderParameter.Format))
                {
                    App.Current?.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TranscodeNext();
                    }));
                }
                else
                {
                    State = PublishState.Idle;
                }
            });
        }

        /// <summary>
        /// Starts the first pending item, or stops and returns to Idle when none remain; each
        /// completion event calls this again, so items run one after another.
        /// </summary>
        private void TranscodeNext()
        {
            var item = SlideshowsItems.Where(slideshow => slideshow.IsTranscoded == false && slideshow.IsDeleted == false);

            if (item.Any())
            {
                State = PublishState.Transcoding;

                var published = item.First();
                // After the first item, each later item gets a new parameter writing to a temp
                // folder under the item's name with an .mp4 extension, keeping the format and
                // resolution.
                if (this.CurrentTranscodeFileIndex > 0)
                {
                    string Name = ((INamedItem)published.Slideshow).Name + ".mp4";
                    string path = Path.Combine(Path.Combine(Path.GetTempPath(), "ellemex.slideshowtmp"), Name);
                    TranscoderParameter transcoderParameter = new TranscoderParameter
                    {
                        Format = this.TranscoderParameter.Format,
                        Resolution = this.TranscoderParameter.Resolution,
                        Target = new Uri(path)
                    };
                    this.TranscoderParameter = transcoderParameter;
                }

                // If the transcoder will not start, it is stopped and the state returns to Idle,
                // which ends the run.
                if (!Transcoder.BeginTranscode(published.Slideshow, TranscoderParameter))
                {
                    Transcoder.Stop();
                    State = PublishState.Idle;
                }

                // The index counts only items not marked deleted, so deleting earlier items does
                // not leave a gap in the displayed number.
                CurrentTranscodeFileIndex = SlideshowsItems.Where(slideshow => slideshow.IsDeleted == false).ToList().IndexOf(published) + 1;
                ReportPropertyChanged("CurrentTranscodeFileIndex");
            }
            else
            {
                // if ForceDialogFreeTranscoding is true, we have to reset properties again 
                // because ProgressViewModel is still showing the single file transcoding.
                // Also, ProgressViewModel is showing all transcoding progress of every other tasks:
                // syncing, publish to file, publish to slideshow

                if (Owner.ForceDialogFreeTranscoding)
                {
                    // In this mode the progress is also reset, because the shared progress view
                    // still shows this file's numbers.
                    Transcoder.Stop();
                    State = PublishState.Idle;
                    Reset();
                }
                else
                {
                    Transcoder.Stop();
                    State = PublishState.Idle;
                }
            } 
        }

        /// <summary>
        /// Cancel is offered only while transcoding or already canceling.
        /// </summary>
        public override bool CanCancel()
        {
            return IsPublishing;
        }

        /// <summary>
        /// Entering Canceling makes the next completion event stop the run instead of moving on;
        /// BeginCancel is sent only on the first cancel, not when already canceling.
        /// </summary>
        public override void Cancel()
        {
            if (IsPublishing)
            {
                PublishState oldState = State;
                State = PublishState.Canceling;

                if (oldState == PublishState.Transcoding)
                {
                    transcoder.BeginCancel();
                }
            }
        }

        /// <summary>
        /// Removes a slideshow by name while publishing; when nothing is publishing, or no name
        /// matches, nothing changes.
        /// </summary>
        public void DeleteItem(string name)
        {
            if (IsPublishing)
            {
                // Only the first item with a matching name is taken.
                SlideshowItem slideshow = SlideshowsItems.FirstOrDefault(item => ((INamedItem)item.Slideshow).Name == name);

                // If the item is found.
                if (slideshow != null)
                {
                    // Find the index of the slideshow excluding already deleted items.
                    int index = SlideshowsItems.Where(item => item.IsDeleted == false).ToList().IndexOf(slideshow);

                    // If the index is the same as CurrentTranscodeFileIndex, we have to cancel
                    // transcoding of the slideshow which is reportedly current one.
                    if (CurrentTranscodeFileIndex == (index + 1))
                    {
                        // The item being transcoded is canceled with needRestart set, so the
                        // completion handler marks it deleted and starts the next item.
                        needRestart = true;
                        Cancel();
                    }
                    else
                    {
                        // Mark it deleted so it is excluded from UI, tooltips and
                        // somewhere transcoding job.
                        slideshow.IsDeleted = true;
                        // Items before the current one shift its position down; for A, B, C with C
                        // running (index 3), deleting A leaves C at 2, while deleting an item
                        // after the current one keeps the index.
                        if (CurrentTranscodeFileIndex > (index + 1))
                        {
                            --CurrentTranscodeFileIndex;
                        }

                        ReportPropertyChanged("CurrentTranscodeFileIndex");
                    }
                }
            }
        }

        /// <summary>
        /// While transcoding, the handlers are detached before the cancel is requested, so the
        /// later completion event does not reach this disposed object.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (IsPublishing)
            {
                if (State == PublishState.Transcoding)
                {
                    transcoder.PropertyChanged -= transcoder_PropertyChanged;
                    transcoder.TranscoderEvent -= transcoder_TranscoderEvent;

                    transcoder.BeginCancel();
                }

                State = PublishState.Canceling;
            }

            // Runs in every case, so the transcoder is disposed whether or not an export was
            // running.
            DisposeTranscoder();
        }

        /// <summary>
        /// Both overrides do nothing for this operation.
        /// </summary>
        public override void UpdateEstimatedSize()
        {
        }

        public override void UpdateDriveInfo()
        {
        }

        #region IProgressInfo

        /// <summary>
        /// Gets the from the item own provided description of the current running job.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            private set
            {
                if (value != description)
                {
                    description = value;
                    this.ReportPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets the additional information related to a progress value.
        /// </summary>
        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the total progress of the running task in percent.
        /// </summary>
        public int TotalProgress
        {
            get
            {
                return totalProgress;
            }

            // Raises both notifications, because the percent string is derived from this value.
            private set
            {
                if (value != totalProgress)
                {
                    totalProgress = value;
                    ReportPropertyChanged("TotalProgress");
                    ReportPropertyChanged("TotalProgressPercentString");
                }
            }
        }

        /// <summary>
        /// Gets the total progress percent string that is to displayed in the progress bubble
        /// </summary>
        public string TotalProgressPercentString
        {
            get
            {
                // The integer percent is scaled to a fraction for the P0 format, so 42 becomes
                // 0.42 and formats as a whole percent such as 42% in the current culture.
                return string.Format(CultureInfo.CurrentCulture, "{0:P0}", Convert.ToDouble(TotalProgress) * 0.01d);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the running task provides the <see cref="TotalRemainTime" />.
        /// </summary>
        public bool HasTotalRemainTime
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the remaining time of a running task.
        /// </summary>
        public TimeSpan TotalRemainTime
        {
            get
            {
                return totalRemainTime;
            }

            // No notification is raised here; the timer's tick reports the change once per second.
            private set
            {
                if (value != totalRemainTime)
                {
                    totalRemainTime = value;
                }
            }
        }

        /// <summary>
        /// Gets the status details information of a progress value.
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
        #region IPublishViewModel.GoBackCommand implementation

        /// <summary>
        /// A new command is built on each read, and its CanExecuteCallback returns false, so bound
        /// controls stay disabled and the callback that selects the Publish view does not run
        /// through them.
        /// </summary>
        public ICommand GoBackCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => false,
                    ExecuteCallback = a => MainView.TrySelectView(MainViewMode.Publish)
                };
            }
        }

        public string ToolTip { get { return null; } }

        #endregion IPublishViewModel.GoBackCommand implementation

        public bool IsIndeterminate
        {
            get
            {
                return false;
            }
        }

        public string ProgressBubble
        {
            get
            {
                return string.Empty;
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
    }
}

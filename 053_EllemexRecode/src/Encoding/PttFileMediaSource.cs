/*
 * Represents one media file as a tree of items built from two sources: file metadata read up front
 * and the transcoder's configurator tree for that file. The constructor adds one stream container
 * per root configurator child and fills each with video, audio and subtitle items. It then derives
 * the main title, resolution and codec flags, duration and name. One Create overload opens a file
 * for the first time and returns null when the file has no streams or construction fails; the
 * other rebuilds a source for a saved job on a new out-of-process transcoder and restores the
 * job's settings onto it. The static AbortForUnknownAudio flag is cleared by the job overload and
 * set when the user declines to continue after unsupported audio is reported.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Encoding.PTT.MediaSource;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using NMTTranscoderLib;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.Resources;
using Ellemex.Framework.UXLibrary.Controls;

namespace Ellemex.Recode.Encoding
{
    public class PttFileMediaSource : PttFileItem, IMediaSource
    {
        /// <summary>
        /// Prefix for container names: the container for root child i is named RootTitleName
        /// followed by i, for example Title0.
        /// </summary>
        public static readonly string RootTitleName = "Title";
        /// <summary>
        /// Process-wide flag shared by every instance. It is cleared at the start of the job-based
        /// Create and set by AddChildren, so callers must read it after construction.
        /// </summary>
        public static bool AbortForUnknownAudio = false;

        /// <summary>
        /// Reuses the metadata and thumbnail already held by source instead of reading the file
        /// again; only the transcoder, configurator tree and items are new. Job settings are read
        /// onto the result before the encoder is updated, and AI upscaling metadata is written
        /// last, and only when the job applies it.
        /// </summary>
        public static PttFileMediaSource Create(MediaContentJobVM masterVideoJob, PttFileMediaSource source)
        {
            PttFileMediaSource result = null;
            string path = masterVideoJob.Job.MediaSourcePath;

            AbortForUnknownAudio = false;

            // The manager is needed only to create the transcoder, so its COM reference is
            // released right away. The transcoder is kept by the result and released in Dispose.
            NMTTranscoderLib.NMTranscoderManagerOutProcClass manager = new NMTTranscoderLib.NMTranscoderManagerOutProcClass();
            NMTTranscoderLib.INMTranscoder transcoder = ((NMTTranscoderLib.INMTranscoderManager)manager).CreateTranscoder("NMT.TranscoderId.File..{3E857FFE-9C32-4BC5-A1A7-016B2C4926EB}");
            Marshal.ReleaseComObject(manager);

            // The file must be added before the root configurator is taken, because the
            // constructor walks that configurator's children to build the item tree.
            TranscodeHelper.AddSourceFile(transcoder, path);

            result = new PttFileMediaSource(source.RetrievedMetaData, transcoder, transcoder.GetRootItemConfigurator(), path, source.Thumbnail);
            if (result != null)
            {
                Helper.Serializer.MediaSourceItemSerializer.Read(result, masterVideoJob.Job);
                masterVideoJob.UpdateEncoder(result);

                if (PttTranscodingBase.IsAIUpscalingApplied(masterVideoJob))
                {
                    result.SetAIUpscalingMetadata();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the same set of XMP fields to every title returned by MediaTitles(true). The tool
        /// version comes from the entry assembly, or from the executing assembly when there is no
        /// entry assembly. It is formatted as four dot-separated parts: major, minor, build and
        /// revision.
        /// </summary>
        public void SetAIUpscalingMetadata()
        {
            Version apiVersion =
                (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

            foreach (var title in this.MediaTitles(true)
                                      .OfType<PttItem>()
                                      .Where(t => t != null))
            {
                // The source is the file name without its folder or extension.
                title.XMP_Source = System.IO.Path.GetFileNameWithoutExtension(this.SourcePath);
                title.XMP_Description = "Original footage enhanced using Ellemex Recode. AI processing increased spatial resolution, reduced compression artifacts, restored fine details, and improved overall visual quality while preserving the original scene content.";
                title.XMP_Instruction = "AI enhancement only. No objects, people, events, or scene composition were intentionally added, removed, or modified.";
                // Local time followed by its UTC offset, for example ending in +02:00 in a zone
                // two hours ahead of UTC.
                title.XMP_DateCreated = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
                title.XMP_CreatorTool = "Ellemex Recode";
                title.XMP_DigitalSourceType = "http://cv.iptc.org/newscodes/digitalsourcetype/algorithmicallyEnhanced";
                title.XMP_AISystemUsed = "Ellemex AI Video Upscaling";
                title.XMP_AISystemVersionUsed = string.Format(
                    "{0}.{1}.{2}.{3}",
                    apiVersion.Major,
                    apiVersion.Minor,
                    apiVersion.Build,
                    apiVersion.Revision);
            }
        }

        /// <summary>
        /// First-time path that reads metadata and thumbnail from the file itself. It returns null
        /// when no metadata is available, when the file reports zero streams, or when the
        /// constructor throws, for example because Uri rejects a relative path. Such an exception
        /// is not passed on.
        /// </summary>
        public static PttFileMediaSource Create(INMTranscoder transcoder, string path, FileAnalysis analysis = null)
        {
            PttFileMediaSource result = null;
            System.Drawing.Bitmap thumbnail;
            IObjectMetadata metaData = MetadataHelper.GetFileMetaDataAndThumbnail(path, MetadataHelper.PropertySets.All, out thumbnail);
            if (metaData != null)
            {
                if (metaData.StreamCount > 0)
                {
                    try
                    {
                        result = new PttFileMediaSource(metaData, transcoder, transcoder.GetRootItemConfigurator(),
                                                        path, thumbnail);
                        // The analysis is optional; without it the interlace flags and crop keep
                        // their defaults.
                        if (result != null && analysis != null)
                            result.SetAnalysis(analysis);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the analysis flags and sets the scan type of every video stream in the tree from
        /// IsInterlaced. It also hands the chapter list to the first child when that child is a
        /// PttItem. A null analysis changes nothing.
        /// </summary>
        public void SetAnalysis(FileAnalysis analysis)
        {
            if (analysis != null)
            {
                IsInterlaced = analysis.IsInterlaced;
                IsTelecined = analysis.IsTelecined;
                IsTopFieldFirst = analysis.IsTopFieldFirst;
                CropRectangle = analysis.CropRectangle;
                foreach (var video in Descendants().Where(s => (s is PttFileVideoStream)).Select(s => (s as PttFileVideoStream)))
                {
                    video.ScanType = IsInterlaced ? VideoScanType.Interlaced : VideoScanType.NonInterlaced;
                }
                if (FirstChild is PttItem pttItem)
                {
                    pttItem.SetChapters(analysis.Chapters);
                }
            }
        }

        public bool IsUltraHD { get; private set; }
        public bool IsHevc { get; private set; }

        /// <summary>
        /// Refreshes CompressedSize from the transcoder's estimate and TargetDuration from the
        /// first title's trimmed duration. Any exception while reading the estimate sets the size
        /// to 0 instead of failing.
        /// </summary>
        public void UpdateEstimatedSize()
        {
            try
            {
                NMTTranscoderLib.INMTranscoderOptions opts = PttConfigurator.GetItemOptions();

                if (opts != null)
                {
                    CompressedSize = OptionsHelper.GetEstimatedSize(opts);
                    // The options object is a COM reference obtained here, so it is released after
                    // use.
                    if (Marshal.IsComObject(opts)) Marshal.ReleaseComObject(opts);
                }
            }
            catch (Exception)
            {
                CompressedSize = 0;
            }
            var titleItem = FirstChild as PttItem;
            var totalDuration = titleItem.Duration;
            // When the title reports no duration, audio and video titles fall back to the
            // file-level duration from the general metadata; the type check ignores case. Any
            // other stream type keeps 0.
            if (totalDuration == 0)
            {
                string type = (FirstChild as PttFileItem).StreamType;
                if (string.Compare(type, "audio", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    totalDuration = PttFileItem.GetDuration(RetrievedMetaData.GeneralMetadata);
                }
                if (string.Compare(type, "video", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    totalDuration = PttFileItem.GetDuration(RetrievedMetaData.GeneralMetadata);
                }
            }
            // The TargetDuration setter raises no change notification, so it is raised here by
            // hand.
            TargetDuration = titleItem == null ? TimeSpan.Zero : titleItem.Trim.GetTrimmedDuration(totalDuration);
            ReportPropertyChanged("TargetDuration");
        }

        /// <summary>
        /// Creates one stream container per root configurator child and gives container i the
        /// file's stream metadata at index i. Each container is filled by AddChildren and fully
        /// enabled. It is then passed as the previous item of the next container, so siblings are
        /// linked in configurator order.
        /// </summary>
        private void AddFirstChild(PttFileItem item, INMTranscoderItemConfigurator configurator)
        {
            if (item == null)
                return;

            PttFileItem itemToAdd = null;

            int count = configurator.GetChildItemCount();
            for (int i = 0; i < count; i++)
            {
                string strId = configurator.GetChildItemId(i);
                INMTranscoderItemConfigurator child = configurator.GetChildItemConfigurator(strId);

                PttFileStreamContainer titleItem =
                    new PttFileStreamContainer(RetrievedMetaData.GetStreamMetadata(i), child, item, itemToAdd,
                                               RootTitleName + i.ToString());

                if (titleItem != null)
                {
                    AddChildren(titleItem, titleItem.PttConfigurator);
                    titleItem.EnableAll(true);
                    itemToAdd = titleItem;
                }
            }
        }

        /// <summary>
        /// Builds stream items for the first N configurator children of item, where N is the
        /// smaller of the metadata stream count and the child count; for example, 4 metadata
        /// streams and 3 children give 3. Each stream's kind comes from the file metadata, not from
        /// the configurator.
        /// </summary>
        private void AddChildren(PttFileItem item, INMTranscoderItemConfigurator configurator)
        {
            int audioCount = 0;
            int videoCount = 0;
            PttFileItem itemToAdd = null;
            IPropertyContainer metaData = null;
            IPropertyKey keyStreamType = PropertyKeyFactory.Create(PredefinedPropertyKey.ObjectMetadataStreamType);
            int streamCount = RetrievedMetaData.StreamCount < configurator.GetChildItemCount() ? RetrievedMetaData.StreamCount : configurator.GetChildItemCount();
            int streamItemIndex = 0;
            int audioStreamCount = 0;
            int subtitleStreamCount = 0;

            string unsupportedAudioIds = "";

            for (int i = 0; i < streamCount; i++)
            {
                INMTranscoderItemConfigurator childConfig = configurator.GetChildItemConfigurator(configurator.GetChildItemId(i));
                PttFileItem stream = null;

                metaData = RetrievedMetaData.GetStreamMetadata(i);
                if (metaData == null)
                {
                    // Missing metadata ends the walk at once, and the reindex, source type, track
                    // flag and unsupported-audio prompt below are then skipped.
                    return;
                }

                string type = metaData.GetString(keyStreamType);
                MetadataHelper.GetMetaInfoStringValue(childConfig, "NMT.MetaData.Item.Type");
                // streamItemIndex advances for every stream, including those that get no item, so
                // names keep the stream position: Stream0, Stream1 and so on.
                string name = "Stream" + (streamItemIndex++).ToString();
                switch (type)
                {
                    case "VIDEO":
                        stream = new PttFileVideoStream(metaData, childConfig, item, itemToAdd, name, IsInterlaced, i);
                        videoCount++;
                        stream.Name = string.Format(StringLoader.Load("idsVideoTitle"), videoCount);
                        this.Duration = stream.Duration;
                        break;
                    case "AUDIO":
                        // An audio stream gets an item only when its metadata has a
                        // bits-per-sample value above 0.
                        if ( // We support PCM format!
                            metaData.HasProperty(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioMetadataBitsPerSample))
                            && metaData.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioMetadataBitsPerSample)) > 0)
                        {
                            stream = new PttFileAudioStream(metaData, childConfig, item, itemToAdd, name, audioStreamCount++);
                            audioCount++;
                        }
                        else
                        {
                            // Other formats are not supported
                            try
                            {
                                // Counted even though unsupported, so later audio items keep their
                                // position among all audio streams. Example: for Video, audio
                                // without bits per sample, then 16-bit audio, the supported stream
                                // gets audio index 1 and unsupportedAudioIds becomes "2".
                                // Positions in that list are 1-based.
                                audioStreamCount++;
                                if (unsupportedAudioIds.Length > 0)
                                    unsupportedAudioIds += ",";
                                unsupportedAudioIds += (i + 1).ToString();
                                INMTranscoderOptions opts = childConfig.GetItemOptions();
                                if (opts != null)
                                {
                                    // Switches the unsupported stream off in the transcoder. Any
                                    // error here is ignored and the loop carries on.
                                    INMTranscoderOptionUseItem itemUse =
                                        OptionsHelper.GetSafeOption<INMTranscoderOptionUseItem>(opts,
                                                                                                "NMT.Option.UseItem..{CC15DC07-B626-4ee8-892C-9B5819C304DA}");
                                    if (itemUse != null)
                                    {
                                        itemUse.SetUseItem(
                                            NMT_OPTION_USEITEM_STATE.NMT_OPTION_USEITEM_STATE_DISABLED);
                                        if (Marshal.IsComObject(itemUse)) Marshal.ReleaseComObject(itemUse);
                                    }

                                    if (Marshal.IsComObject(opts)) Marshal.ReleaseComObject(opts);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        break;
                    // Subtitle streams have their own counter; any other stream type creates no
                    // item.
                    case "SUBPICTURE":
                        stream = new PttFileSubtitleStream(metaData, childConfig, item, itemToAdd, name, subtitleStreamCount++);
                        break;
                }
                if (stream != null)
                {
                    // Each created item is finished and enabled, then becomes the previous item
                    // for the next stream.
                    stream.PostConstruct();
                    stream.EnableAll(true);
                    itemToAdd = stream;
                }
            }
            // Renumbers the container's direct children once all items exist.
            item.ImmediateChildren().ReindexStreams();
            // Each container processed overwrites these two values, so with several containers the
            // last one decides them. SingleAudioTrack counts only supported audio items.
            SourceType = videoCount == 0 ? MediaSourceType.MusicOnlyFile : MediaSourceType.MoviePicturesFile;
            SingleAudioTrack = (audioCount == 1);

            // Print message box if user job is set 
            if (Locator.Instance.MasterVM.JobStack != null &&
                Locator.Instance.MasterVM.JobStack.CurrentMode != JobStackMode.Terminating &&
                unsupportedAudioIds.Length > 0
                && !RecodeMessageBox.ShowOkCancel(StringLoader.Load("idsAbortWithUnknownAudio")
                                          .Replace("[FILE_NAME]",SourcePath)
                                          .Replace("[ID]", unsupportedAudioIds),
                                       "Ellemex Recode", PredefinedButtonId.OkId, null)
                )
            {
                // Set only when all of these hold: a job stack exists and is not terminating, at
                // least one audio stream was unsupported, and the OK/Cancel prompt returns false.
                // Before the prompt is shown, its text gets the file path and the comma-separated
                // stream positions.
                AbortForUnknownAudio = true;
            }
        }

        /// <summary>
        /// A second call does nothing. The base class is disposed first. The transcoder COM
        /// reference is released only during managed disposal, and the property is nulled
        /// afterwards so it cannot be released twice.
        /// </summary>
        protected override void Dispose(bool releaseManagedResources)
        {
            if (_isDisposed)
                return;

            base.Dispose(releaseManagedResources);

            if (releaseManagedResources && this.Transcoder != null)
            {
                if (Marshal.IsComObject(this.Transcoder)) Marshal.ReleaseComObject(this.Transcoder);
                this.Transcoder = null;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// The root item uses the first stream's metadata and has no parent or previous item. The
        /// item tree must exist before MainTitle, the flags and Duration are read from it, and
        /// PostConstruct runs last. Uri throws for a relative path, and FileInfo.Length throws when
        /// the file does not exist.
        /// </summary>
        PttFileMediaSource(IObjectMetadata metaData, NMTTranscoderLib.INMTranscoder transcoder, NMTTranscoderLib.INMTranscoderItemConfigurator config,
            string path, System.Drawing.Bitmap thumbnail)
            : base(metaData.GetStreamMetadata(0), config, null, null, "Root")
        {
            this.RetrievedMetaData = metaData;
            this.Transcoder = transcoder;

            this.Thumbnail = thumbnail;

            this.Uri = new Uri(path);
            this.SourcePath = path;
            this.Size = new FileInfo(path).Length;

            AddFirstChild(this, PttConfigurator);

            this.MainTitle = this.MediaTitles(false).FirstOrDefault() as IStreamContainer;
            this.IsUltraHD = false;
            if (this.MainTitle != null)
            {
                var videoStream = this.MainTitle.VideoStreams.FirstOrDefault();
                if (videoStream != null)
                {
                    // Ultra HD means at least 8294400 pixels: 3840x2160 gives exactly that and
                    // counts, while 2560x1440 gives 3686400 and does not.
                    this.IsUltraHD = (videoStream.VideoResolution.Horizontal *
                            videoStream.VideoResolution.Vertical) >= 8294400;
                    // Exact, case-sensitive comparison of the codec name.
                    this.IsHevc = videoStream.Codec.Equals("MPEGH_H265");
                }

            }

            // Uses the same fallback as UpdateEstimatedSize: a zero duration on an audio or video
            // first child is replaced by the general file duration.
            Duration = (FirstChild as PttFileItem).Duration;
            if (Duration == 0)
            {
                string type = (FirstChild as PttFileItem).StreamType;
                if (string.Compare(type, "audio", true) == 0)
                {
                    Duration = PttFileItem.GetDuration(metaData.GeneralMetadata);
                }
                if (string.Compare(type, "video", true) == 0)
                {
                    Duration = PttFileItem.GetDuration(metaData.GeneralMetadata);
                }
            }

            // Falls back to the file name without extension when the first child has no name.
            Name = string.IsNullOrEmpty(FirstChild.Name) ? Path.GetFileNameWithoutExtension(this.SourcePath) : FirstChild.Name;

            PostConstruct();
        }

        private long _compressedSize;
        private bool _isAudioOnly;

        public string SourcePath { get; private set; }
        public bool IsInterlaced { get; private set; }
        public bool IsTelecined { get; private set; }
        public bool IsTopFieldFirst { get; private set; }
        public CropRect CropRectangle { get; private set; }

        /// <summary>
        /// Raises a change notification through UpdateNotifyableProperty when set.
        /// </summary>
        public long CompressedSize
        {
            get { return _compressedSize; }
            protected set { UpdateNotifyableProperty(ref _compressedSize, value, "CompressedSize"); }
        }
        public TimeSpan TargetDuration { get; private set; }


        public Uri Uri { get; private set; }
        public MediaSourceType SourceType { get; private set; }
        public bool SingleAudioTrack { get; private set; }

        public INMTranscoder Transcoder { get; private set; }

        public System.Drawing.Bitmap Thumbnail
        {
            get;
            protected set;
        }

        public IObjectMetadata RetrievedMetaData
        {
            get;
            protected set;
        }
        /// <summary>
        /// Gives each title the profile of its own encoder from the container. Titles whose entry
        /// is not a PttEncoder, or has no profile, keep their current profile. A null container
        /// does nothing.
        /// </summary>
        public virtual void SetEncoderProfile(Ellemex.Recode.CommonContracts.Encoding.IEncoderContainer encoderContainer)
        {
            if (encoderContainer != null)
            {
                foreach (var title in this.MediaTitles(true).OfType<PttItem>())
                {
                    PttEncoder encoder = encoderContainer[title] as PttEncoder;
                    if (encoder != null && encoder.Profile != null)
                    {
                        title.SetProfile(encoder.Profile);
                    }
                }
            }
        }
        public bool IsAudioOnly
        {
            get
            {
                return this._isAudioOnly;
            }
            // Turning audio-only on sets the audio-only option on every configurator in the tree,
            // skipping any that fail; turning it off leaves those options as they are. In both
            // cases, every descendant of the first child that is not an audio or subtitle stream
            // is disabled in audio-only mode and enabled otherwise. The array snapshot is taken
            // before any Enabled value changes.
            set
            {
                this._isAudioOnly = value;
                if (this._isAudioOnly)
                {
                    // Enable AudioOnly options
                    foreach (var item in this.PttConfigurator.Descendants())
                    {
                        try
                        {
                            INMTranscoderOptions transcoderOptions = item.GetItemOptions();
                            if (transcoderOptions != null)
                            {
                                OptionsHelper.SetAudioOnly(transcoderOptions, true);
                                if (Marshal.IsComObject(transcoderOptions)) Marshal.ReleaseComObject(transcoderOptions);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // We don't want the other streams assuming that they take up some of the space
                foreach (var item in this.FirstChild.Descendants().Where(i => !(i is IAudioStream) && !(i is ISubtitleStream)).ToArray())
                {
                    item.Enabled = !this._isAudioOnly;
                }

            }
        }

        /// <summary>
        /// Holds the first title from MediaTitles(false) and is set once in the constructor. It is
        /// null when there is no title, in which case IsUltraHD and IsHevc stay false.
        /// </summary>
        public IStreamContainer MainTitle
        {
            get;
            private set;
        }
    }
}

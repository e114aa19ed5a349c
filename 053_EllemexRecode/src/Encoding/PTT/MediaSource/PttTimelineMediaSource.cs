namespace Ellemex.Recode.Encoding.PTT.MediaSource
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;

    using Ellemex.Recode.CommonContracts.Encoding;
    using Ellemex.Recode.Helper;
    using Ellemex.Recode.Helper.JobProcessing;
    using Ellemex.Recode.ViewModels;

    /// <summary>
    /// PTT media source holding a transcoder instance of time-line/montage kind.
    /// They also define PTT timeline item configurators on top of the transcoder
    /// configurators.
    /// </summary>
    internal class PttTimelineMediaSource : PttTimelineItem
    {
        /// <summary>
        /// The transcoder instance of this time-line root item. This is the only
        /// place where we may release the COM object.
        /// </summary>
        public NMTTranscoderLib.INMTranscoder Transcoder { get; private set; }

        /// <summary>
        /// Encoder taken from the master job's default encoder when the root item is built; its
        /// profile is applied to this item.
        /// </summary>
        public IEncoder Encoder { get; private set; }

        protected override void Dispose(bool releaseManagedResources)
        {
            // Guards against a second release of the COM transcoder when Dispose runs more than
            // once.
            if (this._isDisposed)
            {
                return;
            }

            // Base items are torn down before the transcoder they were created from is released.
            base.Dispose(releaseManagedResources);

            if (releaseManagedResources && this.Transcoder != null)
            {
                // Only the managed dispose path releases the transcoder; a finalizer-driven call
                // leaves it alone.
                if (Marshal.IsComObject(this.Transcoder))
                Marshal.ReleaseComObject(this.Transcoder);
                this.Transcoder = null;
            }

            this._isDisposed = true;
        }

        /// <summary>
        /// Builds the timeline from every linked job of the master, creates an out-of-process
        /// timeline transcoder, attaches the timeline and wraps the root item configurator.
        /// </summary>
        public static PttTimelineMediaSource Create(MediaContentJobVM masterVideoJob)
        {
            // Build the time line of the root job with all its linked jobs and IS

            var timelineBuilder = new FileTranscodingTimelineBuilder();
            // With a null master the timeline stays empty, but the constructor later reads
            // masterVideoJob, so a null job fails there.
            if (masterVideoJob != null)
            {
                foreach (var linkedJob in masterVideoJob.GetLinkedJobs(true)
                    /* SplitJobVMs are top most meaning they are not a linked job of any other job */)
                {
                    // A linked job that is not a MediaContentJobVM is passed on as null.
                    timelineBuilder.AddMediaSource(linkedJob as MediaContentJobVM, null);
                }
            }

            NMTTranscoderLib.INMTranscoder rootTranscoder;
            var manager = new NMTTranscoderLib.NMTranscoderManagerOutProcClass();
            // The transcoder is created before the manager is released; the transcoder reference
            // itself is kept and released only in Dispose.
            rootTranscoder = manager.CreateTranscoder("NMT.TranscoderId.Timeline..{1DEEF8A5-F0C0-4179-ADD4-11DAD26F5E87}");

            var transcoderConfigTimeline = rootTranscoder as NMTTranscoderLib.INMTranscoderConfiguratorTimeline;
            if (transcoderConfigTimeline != null)
            {
                // Rotation is switched off only when the transcoder exposes the timeline
                // configurator interface.
                transcoderConfigTimeline.PutEnableRotation(false);
            }

            // Attach the transcoder to the timeline instance and define sources for root and children
            timelineBuilder.AttachToTranscoder(rootTranscoder);

            // Log timeline xml structure
            if (((App)System.Windows.Application.Current).JobLoggingIsEnabled)
            {
                var jobLoggingTask = new JobLoggingTask(masterVideoJob);
                // The timeline XML is taken after AttachToTranscoder, so it shows the attached
                // structure.
                jobLoggingTask.AppendInfo("\n\n=== Timeline data: ============================\n" + timelineBuilder.TimelineXmlData);
            }

            // Release manager (since transcoder is in process we can not release)
            if (Marshal.IsComObject(manager))
            Marshal.ReleaseComObject(manager);

            // The root item configurator is handed to the base item and is not released here.
            return new PttTimelineMediaSource(rootTranscoder, rootTranscoder.GetRootItemConfigurator(), masterVideoJob);
        }


        private PttTimelineMediaSource(NMTTranscoderLib.INMTranscoder transcoder, NMTTranscoderLib.INMTranscoderItemConfigurator config, MediaContentJobVM masterVideoJob) :
            base(config, null, null, "Root")
        {
            this.Transcoder = transcoder;

            // Worked out once for the whole tree and passed down, so every item at every depth
            // gets the same metadata decision.
            bool bAIUsed = PttTranscodingBase.IsAIUpscalingApplied(masterVideoJob);

            // Create children recursively
            this.AddChildren(this, config, masterVideoJob, bAIUsed);

            this.Encoder = masterVideoJob.Encoder.Default;
            // The cast yields null when the default encoder is not a PttEncoder.
            this.SetEncoderProfile(this.Encoder as PttEncoder);
        }

        /// <summary>
        /// Add an top item's children with underlying transcoder items up to top-most depth.
        /// </summary>
        /// <param name="item">Parent media set item</param>
        /// <param name="configurator">Parent transcoder item configurator</param>
        /// <param name="masterVideoJob">ViewModels.MediaContentPageVM</param>
        private void AddChildren(PttTimelineItem item, NMTTranscoderLib.INMTranscoderItemConfigurator configurator, MediaContentJobVM masterVideoJob, bool bAIUsed)
        {
            // A null parent stops recursion at this level.
            if (item == null)
            {
                return;
            }
            // Never reassigned, so every child gets a null previous file item.
            PttFileItem previousFileItem = null;
            int childrenCount = configurator.GetChildItemCount();
            for (var c = 0; c < childrenCount; c++)
            {
                var childId = configurator.GetChildItemId(c);
                var childConfigurator = configurator.GetChildItemConfigurator(childId);
                // Child names restart at Item0 under each parent, so names repeat across levels.
                var childItem = new PttTimelineItem(childConfigurator, item, previousFileItem, $"Item{c}");
                // <<<< [PR#13190]: XMP information embedding support
                if (bAIUsed)
                {
                    // Falls back to the executing assembly when there is no entry assembly, for
                    // example when hosted by another process.
                    var recodeVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? Assembly.GetExecutingAssembly().GetName().Version;
                    string source = masterVideoJob.Job.MediaSourcePath;
                    childItem.XMP_Source = Path.GetFileNameWithoutExtension(source);
                    childItem.XMP_Description = "Original footage enhanced using Ellemex Recode. AI processing increased spatial resolution, reduced compression artifacts, restored fine details, and improved overall visual quality while preserving the original scene content.";
                    childItem.XMP_Instruction = "AI enhancement only. No objects, people, events, or scene composition were intentionally added, removed, or modified.";
                    // Local time with its offset, as in 2024-05-01T14:03:22+02:00; each child is
                    // stamped at its own creation time.
                    childItem.XMP_DateCreated = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
                    childItem.XMP_CreatorTool = "Ellemex Recode";
                    childItem.XMP_DigitalSourceType = "http://cv.iptc.org/newscodes/digitalsourcetype/algorithmicallyEnhanced";
                    childItem.XMP_AISystemUsed = "Ellemex AI Video Upscaling";
                    // Four-part version string, for example 3.1.205.0.
                    childItem.XMP_AISystemVersionUsed
                                            = $"{recodeVersion.Major}.{recodeVersion.Minor}.{recodeVersion.Build}.{recodeVersion.Revision}";
                }
                // >>>>
                // Continue recursive
                this.AddChildren(
                    childItem,
                    childConfigurator,
                    masterVideoJob,
                    bAIUsed);
            }
        }
    }
}

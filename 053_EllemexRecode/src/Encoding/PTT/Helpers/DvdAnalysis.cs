/*
 * Runs a DVD analysis job on its own transcoder and then stores or passes on the results. The
 * constructor creates the analysis transcoder and points its DVD source configurator at the media
 * source's disc. Run starts the job and polls it every 250 ms until it succeeds, fails or is
 * cancelled. Stop, Pause and Resume act on the same transcoder from other callers, and each checks
 * the current job state first. Save writes this transcoder's options to a per-source file, Load
 * reads that file into the media source's own transcoder options, and ApplyChapters copies chapter
 * lists from the analysis item tree onto the media source's PTT item tree.
 */
namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using NMTTranscoderLib;
    using System.IO;
    using System.Runtime.InteropServices;
    using Ellemex.Recode.Helper;
    using Ellemex.Recode.Helper.JobProcessing;
    using System.Runtime.InteropServices.ComTypes;
    using Ellemex.Recode.Utilities;

    public class DvdAnalysis
    {
        /// <summary>
        /// The media source supplies the disc, the UniqueId used for the data file name, the
        /// transcoder that Load fills, and the PTT configurator tree that ApplyChapters writes to.
        /// </summary>
        private PttDvdMediaSource _mediaSource = null;
        /// <summary>
        /// The analysis transcoder created in the constructor; Run, Stop, Pause, Resume, Save and
        /// ApplyChapters all operate on this one instance.
        /// </summary>
        private INMTranscoder _transcoder = null;

        public DvdAnalysis(PttDvdMediaSource mediaSource)
        {
            _mediaSource = mediaSource;

            // Get transcoder and set dvd input in source configurator
            _transcoder = new NMTranscoderManagerClass().CreateTranscoder("NMT.TranscoderId.DvdAnalysis..{49364807-0457-46DE-93DF-045790C8A070}");
            var configSource = _transcoder.GetTranscoderSource();
            // When the transcoder returns no source configurator, no disc is assigned and the
            // transcoder is left without DVD input.
            if (configSource != null)
            {
                var dvdConfig = configSource.GetSourceConfigurator("NMT.Configurator.Source.VideoDvd..{CF02FBBE-4D0C-49D1-B0F6-63B54D4CA390}") as INMTranscoderConfiguratorSourceVideoDvd;
                dvdConfig.VideoDvd = mediaSource.VideoDvd;
                // Only the transcoder's configuration is needed from here on, so both interface
                // references are released straight after the disc is assigned.
                if (Marshal.IsComObject(dvdConfig)) Marshal.ReleaseComObject(dvdConfig);
                if (Marshal.IsComObject(configSource)) Marshal.ReleaseComObject(configSource);
            }
        }

        public string AnalysisPath
        {
            get
            {
                // Builds one file per media source under the roaming AppData folder; a source
                // whose UniqueId is abc maps to ...\AnalysisData\abc.dat. Save creates the folder
                // if needed, and Load finds nothing if the file was never written.
                return Path.Combine(
                        System.Environment.GetEnvironmentVariable("AppData"),
                        @"Ellemex\Ellemex 2028\Ellemex Recode\",
                        "AnalysisData",
                        $"{this._mediaSource.UniqueId}.dat");
            }
        }

        /// <summary>
        /// Set to true only by Stop when it cancels a running job, and cleared at the start of Run.
        /// Because Run returns false for both error and cancel, this flag is how a caller tells a
        /// user abort apart from a failure.
        /// </summary>
        public bool Aborted { get; private set; }
        public bool IsPaused
        {
            get
            {
                // The transcoder provides progress information of the current job.
                var bIsPaused = false;
                // Each read asks for a fresh progress object and releases it before returning, so
                // no COM reference is held between calls.
                var progress = this._transcoder.GetTranscoderProgress();
                if (progress != null)
                {
                    bIsPaused = progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMJS_PAUSED;
                    if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
                }
                return bIsPaused;
            }
        }

        public bool IsRunning
        {
            get
            {
                // The transcoder provides progress information of the current job.
                var isRunning = false;
                var progress = this._transcoder.GetTranscoderProgress();
                if (progress != null)
                {
                    isRunning = progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMJS_RUNNING;
                    if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
                }
                return isRunning;
            }
        }

        public bool Run(RecodeTask task)
        {
            // Reset here so a Stop from an earlier run does not mark this run as aborted.
            this.Aborted = false;

            bool success = false;
            // Stays -1 when the transcoder has no options object; in that case the finally block
            // also skips unregistering, because it checks the options and not the handle.
            int cbHandle = -1;
            INMTranscoderOptions transcoderOptions = null;
            INMTranscoderProgress transcoderProgress = null;
            try
            {
                transcoderOptions = this._transcoder.GetTranscoderOptions();
                if (transcoderOptions != null)
                {
                    // Links the task to the options' callback registry for the length of the run;
                    // the handle is kept so the finally block can undo the registration on every
                    // exit path.
                    cbHandle = OptionsHelper.RegisterForCallbackRegistry(transcoderOptions, task);
                }
                this._transcoder.StartTranscoder();
                transcoderProgress = this._transcoder.GetTranscoderProgress();

                bool cont = true;
                while (cont)
                {
                    // The loop polls four times a second. A paused job, or any state not listed
                    // below, falls through the switch, so the loop keeps waiting without updating
                    // progress.
                    System.Threading.Thread.Sleep(250);
                    switch (transcoderProgress.GetJobState())
                    {
                        case NMT_PROGRESS_JOBSTATE.NMJS_RUNNING:
                            // Progress is copied to the task only while the job runs; it is not
                            // updated on the last poll that reports success.
                            task.TaskProgress = transcoderProgress.GetProgress();
                            break;
                        case NMT_PROGRESS_JOBSTATE.NMJS_SUCCESS:
                            success = true;
                            cont = false;
                            break;
                        case NMT_PROGRESS_JOBSTATE.NMJS_ERROR:
                        // Error and cancel both end the loop with success still false; Aborted is
                        // what tells them apart.
                        case NMT_PROGRESS_JOBSTATE.NMJS_CANCEL:
                            cont = false;
                            break;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (transcoderOptions != null)
                {
                    OptionsHelper.UnregisterFromCallbackRegistry(transcoderOptions, cbHandle);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(transcoderOptions)) System.Runtime.InteropServices.Marshal.ReleaseComObject(transcoderOptions);
                }
                if (transcoderProgress != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(transcoderProgress)) System.Runtime.InteropServices.Marshal.ReleaseComObject(transcoderProgress);
                }
            }
            return success;
        }
        public void Stop()
        {
            var progress = this._transcoder.GetTranscoderProgress();
            if (progress != null)
            {
                // Only a running job is cancelled. Calling Stop on a paused or finished job does
                // nothing and leaves Aborted unchanged.
                if (progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMJS_RUNNING)
                {
                    this._transcoder.CancelTranscoder();
                    this.Aborted = true;
                }
                if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
            }
        }

        public void Pause()
        {
            var progress = this._transcoder.GetTranscoderProgress();
            if (progress != null)
            {
                // Pausing is only requested from the running state, and Resume below only from the
                // paused state, so repeated calls do nothing.
                if (progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMJS_RUNNING)
                {
                    this._transcoder.PauseTranscoder();
                }
                if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
            }
        }

        public void Resume()
        {
            var progress = this._transcoder.GetTranscoderProgress();
            if (progress != null)
            {
                if (progress.GetJobState() == NMT_PROGRESS_JOBSTATE.NMJS_PAUSED)
                {
                    this._transcoder.ResumeTranscoder();
                }
                if (Marshal.IsComObject(progress)) Marshal.ReleaseComObject(progress);
            }
        }

        /// <summary>
        /// Load analysis data from file
        /// </summary>
        /// <returns>true if successfully loaded, false otherwise</returns>
        public bool Load()
        {
            bool bSuccess = false;
            // Unlike Save, this reads into the media source's transcoder and not the analysis
            // transcoder, so loaded data goes straight to the job's source.
            var transcoderOptions = this._mediaSource.Transcoder.GetTranscoderOptions();
            if (transcoderOptions != null)
            {
                var serializationOption = transcoderOptions.GetOption("NMT.Option.Serialization..{689DEBDB-2DDF-45E3-85B6-E3197C122BD7}") as INMTranscoderOptionSerialization;
                if (serializationOption != null)
                {
                    IStream stream = null;
                    // STGM_READ
                    NativeMethods.SHCreateStreamOnFile(this.AnalysisPath, 0u, ref stream);
                    // When the file cannot be opened the stream stays null and Load returns false
                    // without touching the options.
                    if (stream != null)
                    {
                        try
                        {
                            serializationOption.Deserialize(stream, NMT_SerializationType.NMST_Document);
                            // Set only when Deserialize returns normally; if it throws, the
                            // finally block releases the stream and the exception reaches the
                            // caller.
                            bSuccess = true;
                        }
                        finally
                        {
                            if (Marshal.IsComObject(stream)) Marshal.ReleaseComObject(stream);
                        }
                    }
                    if (Marshal.IsComObject(serializationOption)) Marshal.ReleaseComObject(serializationOption);
                }
                if (Marshal.IsComObject(transcoderOptions)) Marshal.ReleaseComObject(transcoderOptions);
            }

            return bSuccess;
        }
        /// <summary>
        /// Save analysis data to file
        /// </summary>
        /// <returns>true if successfully saved, false otherwise</returns>
        public bool Save()
        {
            bool bSuccess = false;
            var transcoderOptions = this._transcoder.GetTranscoderOptions();
            if (transcoderOptions != null)
            {
                var serializationOption = transcoderOptions.GetOption("NMT.Option.Serialization..{689DEBDB-2DDF-45E3-85B6-E3197C122BD7}") as INMTranscoderOptionSerialization;
                if (serializationOption != null)
                {
                    // Make sure that directory exist
                    Directory.CreateDirectory(Path.GetDirectoryName(this.AnalysisPath));
                    // The same AnalysisPath is used here and in Load, so a file saved for a source
                    // is found again under its UniqueId.
                    IStream stream = null;
                    // STGM_CREATE | STGM_WRITE
                    NativeMethods.SHCreateStreamOnFile(this.AnalysisPath, 4097u, ref stream);
                    if (stream != null)
                    {
                        try
                        {
                            serializationOption.Serialize(stream, NMT_SerializationType.NMST_Document);
                            // As in Load, a throwing Serialize leaves bSuccess false and the
                            // exception goes to the caller once the stream is released.
                            bSuccess = true;
                        }
                        finally
                        {
                            if (Marshal.IsComObject(stream)) Marshal.ReleaseComObject(stream);
                        }
                    }
                    if (Marshal.IsComObject(serializationOption)) Marshal.ReleaseComObject(serializationOption);
                }
                if (Marshal.IsComObject(transcoderOptions)) Marshal.ReleaseComObject(transcoderOptions);
            }

            return bSuccess;
        }

        public void ApplyChapters(PttDvdMediaSource mediaSource)
        {
            if (this._transcoder != null)
            {
                // The analysis transcoder's root item tree is the source, and the media source's
                // PTT configurator is the target; both trees are walked in step.
                var configuratorSource = this._transcoder.GetRootItemConfigurator();
                if (configuratorSource != null)
                {
                    this.ApplyChaptersInternal(configuratorSource, mediaSource.PttConfigurator);
                    if (Marshal.IsComObject(configuratorSource)) Marshal.ReleaseComObject(configuratorSource);
                }
            }
        }

        private void ApplyChaptersInternal(INMTranscoderItemConfigurator sourceConfigurator, INMTranscoderItemConfigurator targetConfigurator)
        {
            // Children are paired by index, so the two trees must have the same shape. If the
            // counts differ at any level, nothing is copied at that level or below it.
            if (sourceConfigurator.GetChildItemCount() == targetConfigurator.GetChildItemCount())
            {
                for (var c = 0; c < sourceConfigurator.GetChildItemCount(); c++)
                {
                    string sourceId = sourceConfigurator.GetChildItemId(c);
                    string targetId = targetConfigurator.GetChildItemId(c);
                    var source = sourceConfigurator.GetChildItemConfigurator(sourceId);
                    var target = targetConfigurator.GetChildItemConfigurator(targetId);
                    if (source != null && target != null)
                    {
                        try
                        {
                            var chaptersSource = OptionsHelper.GetSafeOption<INMTranscoderOptionChapters>(source.GetItemOptions(), "NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}");
                            var chaptersTarget = OptionsHelper.GetSafeOption<INMTranscoderOptionChapters>(target.GetItemOptions(), "NMT.Option.Chapters..{C6394028-4D19-4B1B-9CBA-46DFA0923CEE}");
                            if (chaptersSource != null && chaptersTarget != null)
                            {
                                // SetChapters removes every target chapter before adding, so the
                                // target ends up with exactly the source's list; an empty source
                                // list clears the target.
                                ChaptersHelper.SetChapters(chaptersTarget, ChaptersHelper.GetChapters(chaptersSource));
                                if (Marshal.IsComObject(chaptersSource)) Marshal.ReleaseComObject(chaptersSource);
                                if (Marshal.IsComObject(chaptersTarget)) Marshal.ReleaseComObject(chaptersTarget);
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // The recursion sits outside the try, so a failed chapter copy at one
                        // level still lets deeper levels be processed.
                        this.ApplyChaptersInternal(source, target);
                        if (Marshal.IsComObject(source)) Marshal.ReleaseComObject(source);
                        if (Marshal.IsComObject(target)) Marshal.ReleaseComObject(target);
                    }
                }
            }
        }
    }
}

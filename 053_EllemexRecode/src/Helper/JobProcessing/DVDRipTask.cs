/*
 * Rips DVD titles through an out-of-process transcoder, building on the PttTranscodingBase flow.
 * StartTranscoding creates the DVD media source if none exists and records the host process that
 * its creation started; Dispose releases the source and ends that process. Output file names are
 * then assigned to the enabled titles and, when splitting by chapter, to their chapters. Each
 * title's subtitle output mode is set to embedded or VobSub export from the saved per-stream
 * choice and the target container's capabilities. After the rip, the .sub and .idx files next to
 * the produced videos are reported as extra output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Resources;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper.JobProcessing
{
    internal class DVDRipTask : PttTranscodingBase
    {
        /// <summary>
        /// Modes passed to SetSubtitleOutputMode and compared with the modes saved on subtitle
        /// streams or job media-source items.
        /// </summary>
        private const int SubtitleOutputModeInternal = 0;
        private const int SubtitleOutputModeExportVobSub = 1;


        #region Properties

        /// <summary>
        /// Created in StartTranscoding when null, and disposed with the task.
        /// </summary>
        public PttDvdMediaSource TranscodeMediaSource { get; private set; }
        /// <summary>
        /// Process ID of the host process started while creating TranscodeMediaSource, or 0 when
        /// none was identified or it has already been ended.
        /// </summary>
        public int NewCreateNMDllHostId { get; private set; }
        private bool _isDisposed;

        #endregion

        #region Constructors

        public DVDRipTask(double progressRange, MediaContentJobVM jobViewModel)
         : base(progressRange, jobViewModel)
        {
            // Provides information that we want to run with out-of-process transcoding
            _oop = true;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Runs once; later calls return immediately. The base class is disposed first, then the
        /// media source, and the host process is killed only when managed resources are released.
        /// </summary>
        protected override void Dispose(bool releaseManagedResources)
        {
            if (_isDisposed)
                return;

            base.Dispose(releaseManagedResources);

            if (releaseManagedResources && TranscodeMediaSource != null)
            {
                TranscodeMediaSource.Dispose();
                TranscodeMediaSource = null;

                // The process is killed only if StartTranscoding identified it, so an ID of 0
                // leaves running processes untouched.
                if (NewCreateNMDllHostId != 0)
                {
                    ProcessExtensions.KillNMDllHostById(NewCreateNMDllHostId);
                    NewCreateNMDllHostId = 0;
                }
            }

            _isDisposed = true;
        }

        #endregion

        #region Start transcoding

        protected override void StartTranscoding()
        {
            TaskState = TaskState.Running;

            // No PttDvdMediaSource specified => create it by ourselv
            if (TranscodeMediaSource == null)
            {
                //Get the His nmdllhost process Id list before creating the new nmdllhost process
                NewCreateNMDllHostId = 0;
                // The existing host process IDs are captured before the source is created, so
                // NewCreateNMDllHost can pick out the process that creation added. If creation
                // throws, the ID stays 0.
                IList<int> nmDllHostIds = ProcessExtensions.CurrentNMDllhost();
                TranscodeMediaSource = PttDvdMediaSourceFactory.CreateFromJob(_jobViewModel);
                NewCreateNMDllHostId = ProcessExtensions.NewCreateNMDllHost(nmDllHostIds);
            }

            // Re-use the base StartTranscoding() method. It calls GetItemsForTranscoding(), PrepareItemsForTranscoding()
            base.StartTranscoding();
        }

        protected override IEnumerable<IPttConfigurableItem> GetItemsForTranscoding(out INMTranscoderItemConfigurator pttRootConfigurator)
        {
            // try to reuse TranscodeMediaSource that we created in the StartTranscoding() method
            // otherwise look if the job has a MediaSource of type PttDvdMediaSource (in case re-starting a job)
            // other wise we are not able to continue with the transcoding process because we do not have the connections to NMT
            var dvdMediaSource = TranscodeMediaSource ?? _jobViewModel.MediaSource as PttDvdMediaSource;
            // The media source comes from TranscodeMediaSource, or else from the job's media
            // source if that is a PttDvdMediaSource. The base class receives the transcoder and
            // root configurator through _transcoder and the out parameter.
            _transcoder = dvdMediaSource.Transcoder;
            pttRootConfigurator = dvdMediaSource.PttConfigurator;
            // Only enabled titles are returned, and the filter is evaluated lazily when the caller
            // enumerates.
            return dvdMediaSource.MediaTitles().Where(a => a.Enabled);
        }

        protected override void PrepareItemsForTranscoding(IEnumerable<IPttConfigurableItem> items, string path)
        {
            // Materialized once, so the title count and the loop below see the same items.
            var itemsArray = items.ToArray();
            var hasMoreThanOneFiles = itemsArray.Length > 1;

            var directoryPath = Path.GetDirectoryName(path);
            // The folder is created and set as the transcoder target only when a transcoder exists
            // and the path has a non-blank directory part.
            if (_transcoder != null && !String.IsNullOrWhiteSpace(directoryPath))
            {
                //DVD Ripping to a none exist directory will failed,
                //so some codes was added here to enure the directory was created before transcode files.
                Directory.CreateDirectory(directoryPath);

                TranscodeHelper.SetTargetFolder(_transcoder, directoryPath);
            }

            var fileIndex = 1;
            foreach (var transcodingItem in itemsArray)
            {
                var filePath = path;
                // With several titles, each gets a numbered name: "C:\\out\\movie.mp4" becomes
                // "C:\\out\\movie_1.mp4", then "movie_2.mp4". A single title keeps the path
                // unchanged.
                if (hasMoreThanOneFiles)
                {
                    filePath = DefaultPaths.AddTrailingSlash(Path.GetDirectoryName(path))
                                + Path.GetFileNameWithoutExtension(path) + "_" + fileIndex + Path.GetExtension(path);
                    fileIndex++;
                }

                // When splitting by chapter, the chapter files are recorded as produced files
                // instead of the title file.
                bool isSpliteByChapter = OptionsHelper.GetSpliteByChapter(transcodingItem.PttConfigurator.GetItemOptions());

                //  Compute new file path. We are checking the file system to avoid name clashes
                var dest = string.Empty;
                // The title's options are configured only when a unique path is found. That path
                // becomes the output name and, without chapter splitting, is added to _addedFiles.
                if (DefaultPaths.GetUniqueFilePath(filePath, out dest))
                {
                    if (!isSpliteByChapter)
                    {
                        _addedFiles.Add(dest);
                    }

                    //AssignOutputFileName
                    var option = transcodingItem.PttConfigurator.GetItemOptions();
                    if (option != null)
                    {
                        OptionsHelper.SetOutputFileName(option, dest);

                        ApplyTitleContainerSubtitleOutputMode(transcodingItem as IStreamContainer, option);
                        ApplyExternalSubtitleExportConfiguration(transcodingItem);

                        // Releases the COM options object right after use, so its reference count
                        // does not wait for garbage collection.
                        if (Marshal.IsComObject(option)) Marshal.ReleaseComObject(option);
                    }
                }

                // Chapter names are derived from the same base file path. Only children whose
                // metadata type is Chapter are considered.
                int chapterCount = transcodingItem.PttConfigurator.GetChildItemCount();
                var chapterIndex = 0;
                for (var i = 0; i < chapterCount; i++)
                {
                    var chapterItemId = transcodingItem.PttConfigurator.GetChildItemId(i);
                    var childConfigurator = transcodingItem.PttConfigurator.GetChildItemConfigurator(chapterItemId);

                    if (childConfigurator.GetMetaInfoStringValue("DvdItem.MetaData.Type") == "DvdItem.MetaData.Type.Chapter")
                    {
                        var chapterOptions = childConfigurator.GetItemOptions();
                        if (chapterOptions != null)
                        {
                            // The previous chapter number plus one is passed in, and the number
                            // actually used is returned in chapterIndex. Chapter numbers therefore
                            // keep rising when some names are taken. The output name is set on the
                            // chapter only when splitting by chapter.
                            if (DefaultPaths.GetUniqueFilePathForChapter(filePath, out dest, out chapterIndex, chapterIndex + 1))
                            {
                                if (isSpliteByChapter)
                                {
                                    _addedFiles.Add(dest);
                                    OptionsHelper.SetOutputFileName(chapterOptions, dest, false);
                                }
                            }

                            if (Marshal.IsComObject(chapterOptions)) Marshal.ReleaseComObject(chapterOptions);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the title-level subtitle mode. VobSub export wins if the container supports
        /// external export and any enabled, mode-capable stream is saved as export. Otherwise
        /// embedded output is chosen when the container supports it and some enabled stream either
        /// lacks mode support or is saved as internal. In every other case, nothing is set.
        /// </summary>
        private void ApplyTitleContainerSubtitleOutputMode(IStreamContainer streamContainer, INMTranscoderOptions titleOptions)
        {
            if (streamContainer == null || titleOptions == null)
                return;
            // Titles whose options lack the subtitle option are left unchanged.
            if (!titleOptions.IsOptionSupported("NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}"))
                return;

            // VobSub export needs both the container capability and at least one enabled subtitle stream
            // explicitly mapped to external export in the job metadata.
            if (IsExternalSubtitleExportSupportedByContainer()
                && streamContainer.SubtitleStreams.Any(subtitle => subtitle != null
                                                                && subtitle.Enabled
                                                                && subtitle.IsSubtitleOutputModeSupported
                                                                && GetSavedSubtitleOutputMode(subtitle) == SubtitleOutputModeExportVobSub))
            {
                titleOptions.SetSubtitleOutputMode(SubtitleOutputModeExportVobSub);
                return;
            }

            // Video containers that support internal subtitle features should keep subtitles embedded.
            if (!IsEmbeddedSubtitleExportSupportedByContainer())
                return;

            if (streamContainer.SubtitleStreams.Any(subtitle => subtitle != null
                                                      && subtitle.Enabled
                                                      && (!subtitle.IsSubtitleOutputModeSupported
                                                          || GetSavedSubtitleOutputMode(subtitle) == SubtitleOutputModeInternal)))
            {
                titleOptions.SetSubtitleOutputMode(SubtitleOutputModeInternal);
            }
        }

        /// <summary>
        /// Builds one selection per subtitle stream, in container order and including null entries.
        /// Each selection is applied to the stream's own configurator when the stream is an
        /// IPttConfigurableItem, then mirrored onto the chapter-level subtitle children by
        /// position.
        /// </summary>
        private void ApplyExternalSubtitleExportConfiguration(IPttConfigurableItem item)
        {
            if (!(item is IStreamContainer streamContainer))
                return;

            var containerSupportsExternal = IsExternalSubtitleExportSupportedByContainer();
            // ExternalRequested is true only for an enabled, mode-capable stream saved as export,
            // and only when the container supports external export at all.
            var subtitleSelections = streamContainer.SubtitleStreams
                .Select(subtitle => new SubtitleExportSelection
                {
                    Subtitle = subtitle,
                    ExternalRequested = containerSupportsExternal
                                        && subtitle != null
                                        && subtitle.Enabled
                                        && subtitle.IsSubtitleOutputModeSupported
                                        && GetSavedSubtitleOutputMode(subtitle) == SubtitleOutputModeExportVobSub
                })
                .ToArray();

            foreach (var selection in subtitleSelections)
            {
                var subtitleConfigurableItem = selection.Subtitle as IPttConfigurableItem;
                ApplySubtitleStreamOutput(subtitleConfigurableItem?.PttConfigurator, selection.Subtitle, selection.ExternalRequested);
            }

            // The array is passed along so chapters can match their subtitle children to the same
            // selections by index.
            SyncChapterSubtitleOutputMode(item.PttConfigurator, subtitleSelections);
        }

        /// <summary>
        /// Within each chapter, the n-th child of type StreamSubtitle gets the n-th selection. For
        /// example, with children [audio, subtitle, subtitle] and selections [A external, B not],
        /// the first subtitle is set to export and the second to internal. Extra subtitle children
        /// get no stream and no export.
        /// </summary>
        private void SyncChapterSubtitleOutputMode(INMTranscoderItemConfigurator titleConfigurator, SubtitleExportSelection[] selections)
        {
            if (titleConfigurator == null || selections == null || selections.Length == 0)
                return;

            var chapterCount = titleConfigurator.GetChildItemCount();
            for (var chapterIndex = 0; chapterIndex < chapterCount; chapterIndex++)
            {
                var chapterItemId = titleConfigurator.GetChildItemId(chapterIndex);
                var chapterConfigurator = titleConfigurator.GetChildItemConfigurator(chapterItemId);
                // The finally block also runs for the continue on non-chapter children, so every
                // chapter configurator is released.
                try
                {
                    if (chapterConfigurator.GetMetaInfoStringValue("DvdItem.MetaData.Type") != "DvdItem.MetaData.Type.Chapter")
                        continue;

                    var candidateSubtitleIndex = -1;
                    var subtitleCount = chapterConfigurator.GetChildItemCount();
                    for (var childIndex = 0; childIndex < subtitleCount; childIndex++)
                    {
                        var childItemId = chapterConfigurator.GetChildItemId(childIndex);
                        var childConfigurator = chapterConfigurator.GetChildItemConfigurator(childItemId);

                        try
                        {
                            if (childConfigurator.GetMetaInfoStringValue("DvdItem.MetaData.Type") != "DvdItem.MetaData.Type.StreamSubtitle")
                                continue;

                            candidateSubtitleIndex++;

                            var shouldEnableExternalOutput = candidateSubtitleIndex >= 0
                                                             && candidateSubtitleIndex < selections.Length
                                                             && selections[candidateSubtitleIndex].ExternalRequested;
                            // Past the end of the selections, the subtitle is null.
                            // ApplySubtitleStreamOutput then sets the internal mode without
                            // enabling the item.
                            var subtitleSelection = candidateSubtitleIndex < selections.Length
                                ? selections[candidateSubtitleIndex].Subtitle
                                : null;

                            ApplySubtitleStreamOutput(childConfigurator, subtitleSelection, shouldEnableExternalOutput);
                        }
                        finally
                        {
                            if (Marshal.IsComObject(childConfigurator)) Marshal.ReleaseComObject(childConfigurator);
                        }
                    }
                }
                finally
                {
                    if (Marshal.IsComObject(chapterConfigurator)) Marshal.ReleaseComObject(chapterConfigurator);
                }
            }
        }

        private sealed class SubtitleExportSelection
        {
            public ISubtitleStream Subtitle { get; set; }

            public bool ExternalRequested { get; set; }
        }

        /// <summary>
        /// Configures one subtitle item's options. Nothing is set when internal output is wanted
        /// but the container cannot embed, or when the subtitle option is unsupported. An enabled
        /// stream requested for export is also marked as used, and the subtitle option is always
        /// enabled before the mode is written.
        /// </summary>
        private void ApplySubtitleStreamOutput(INMTranscoderItemConfigurator subtitleConfigurator, ISubtitleStream subtitle, bool externalRequested)
        {
            if (subtitleConfigurator == null)
                return;

            var subtitleOptions = subtitleConfigurator.GetItemOptions();
            if (subtitleOptions == null)
                return;

            try
            {
                // The options object is released in the finally block even on these early returns.
                if (!externalRequested && !IsEmbeddedSubtitleExportSupportedByContainer())
                    return;
                if (!subtitleOptions.IsOptionSupported("NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}"))
                    return;

                var outputMode = externalRequested
                    ? SubtitleOutputModeExportVobSub
                    : SubtitleOutputModeInternal;

                // External exports come from actually converted embedded subtitle streams.
                // When the user enables one, transcode that subtitle stream together with the video.
                if (externalRequested
                    && subtitle != null
                    && subtitle.Enabled)
                {
                    OptionsHelper.SetUseItem(subtitleOptions, true);
                }

                // the subtitle option must be enabled, otherwise the auto-enabled independent external subtitle export will fail
                // because it can not get the internal subtitle rip settings
                EnsureSubtitleOptionEnabled(subtitleOptions);

                subtitleOptions.SetSubtitleOutputMode(outputMode);
            }
            finally
            {
                if (Marshal.IsComObject(subtitleOptions)) Marshal.ReleaseComObject(subtitleOptions);
            }
        }

        /// <summary>
        /// Does nothing when the option is missing or does not implement
        /// INMTranscoderOptionSubtitle.
        /// </summary>
        private static void EnsureSubtitleOptionEnabled(INMTranscoderOptions options)
        {
            var subtitleOption = options.GetOption("NMT.Option.Subtitle..{3569A0D1-4C97-4077-82A0-1C1CD35208F1}") as INMTranscoderOptionSubtitle;

            if (subtitleOption == null)
                return;

            try
            {
                subtitleOption.Enabled = true;
            }
            finally
            {
                if (Marshal.IsComObject(subtitleOption)) Marshal.ReleaseComObject(subtitleOption);
            }
        }

        /// <summary>
        /// A matching job media-source item, looked up by the stream's UniqueId, takes priority
        /// over the stream's own value. A null stream counts as internal.
        /// </summary>
        private int GetSavedSubtitleOutputMode(ISubtitleStream subtitle)
        {
            if (subtitle == null)
                return SubtitleOutputModeInternal;

            if (_jobViewModel != null && _jobViewModel.Job != null)
            {
                var mediaSourceItem = _jobViewModel.Job.GetJobMediaSourceItem(subtitle.UniqueId);
                if (mediaSourceItem != null)
                    return mediaSourceItem.SubtitleOutputMode;
            }

            return subtitle.SubtitleOutputMode;
        }

        protected override IEnumerable<string> GetAdditionalProducedFiles()
        {
            return GetExternalSubtitleFiles();
        }

        #endregion

        /// <summary>
        /// Returns an empty list unless at least one enabled title has a subtitle stream selected
        /// for export. Otherwise it gathers subtitle files from the folders of all recorded output
        /// files.
        /// </summary>
        private IEnumerable<string> GetExternalSubtitleFiles()
        {
            var resultFiles = new List<string>();
            var hasExternalSubtitles = GetExternalSubtitleStreams().Any();
            if (!hasExternalSubtitles)
                return resultFiles;

            // Distinct is applied to file paths, compared case-insensitively. Several videos in
            // one folder still scan that folder once per file, and the final Distinct removes the
            // repeated results.
            var outputFolders = _addedFiles
                .Distinct(StringComparer.InvariantCultureIgnoreCase);

            foreach (var outputFolder in outputFolders)
            {
                resultFiles.AddRange(GetExternalSubtitleArtifactsInFolder(outputFolder));
            }

            return resultFiles.Distinct(StringComparer.InvariantCultureIgnoreCase);
        }

        private IEnumerable<ISubtitleStream> GetExternalSubtitleStreams()
        {
            var mediaSource = TranscodeMediaSource ?? _jobViewModel.MediaSource as PttDvdMediaSource;
            if (mediaSource == null)
                return Enumerable.Empty<ISubtitleStream>();

            return mediaSource.MediaTitles()
                .Where(title => title.Enabled)
                .OfType<IStreamContainer>()
                .SelectMany(title => title.SubtitleStreams)
                .Where(subtitle => subtitle != null
                                   && subtitle.Enabled
                                   && subtitle.IsSubtitleOutputModeSupported
                                   && GetSavedSubtitleOutputMode(subtitle) == SubtitleOutputModeExportVobSub);
        }

        /// <summary>
        /// Returns every .sub or .idx file directly in the video's folder, matched
        /// case-insensitively and sorted by path. A blank or missing folder yields nothing.
        /// </summary>
        private static IEnumerable<string> GetExternalSubtitleArtifactsInFolder(string videoFilePath)
        {
            var directory = Path.GetDirectoryName(videoFilePath);
            if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
                return Enumerable.Empty<string>();

            return Directory.EnumerateFiles(directory, "*.*", SearchOption.TopDirectoryOnly)
                .Where(path => path.EndsWith(".sub", StringComparison.OrdinalIgnoreCase)
                               || path.EndsWith(".idx", StringComparison.OrdinalIgnoreCase))
                .OrderBy(path => path, StringComparer.InvariantCultureIgnoreCase);
        }

        private bool IsEmbeddedSubtitleExportSupportedByContainer()
        {
            return DeviceHelper.SupportsMkvOrMp4SubtitleFeatures(GetOutputContainerFormat());
        }

        private bool IsExternalSubtitleExportSupportedByContainer()
        {
            return DeviceHelper.SupportsExternalSubtitleExport(GetOutputContainerFormat());
        }

        /// <summary>
        /// Falls back to Undefined when the view model, its encoder or the container ID is null.
        /// The capability checks above receive that value.
        /// </summary>
        private ContainerFormats GetOutputContainerFormat()
        {
            return _jobViewModel?.Encoder?.ContainerID ?? ContainerFormats.Undefined;
        }
    }
}

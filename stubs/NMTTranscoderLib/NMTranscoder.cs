// Stand-in for the NMT transcoder COM library: a transcoder. Each used item with a source file (or
// a DVD title's files, read one after the other) and an output name is written to its output: an
// item with an output profile, a range, a crop or subtitle files is encoded by the ffmpeg program (through
// FFMpegCore) into the file and format its output name gives, and progress is the share of the
// item's length that ffmpeg reports done; any other item is copied, and progress is the share of
// its bytes copied. Where ffmpeg is absent or fails, the run fails (NMT_ERROR_BUILD_ENCODER_GRAPH).
// A timeline transcoder's root, with an output name, writes its used files one after another into
// that output (ffmpeg's concat filter), each with its range and crop. An encoded file writes the
// streams of it that it uses. An item's embedded subtitle files become subtitle streams of its
// output where its container takes them (text subtitles: Matroska, MP4, QuickTime, WebM), its forced
// ones are burned into the picture (ffmpeg's subtitles filter); each subtitle is taken for the range
// of its file that the picture is taken from. A timeline item (which the editing
// engine's renderer composes) fails the run the same way before anything is written. Cancel ends
// the job as aborted, its output closed; a missing source or an unwritable output fails it.
// Subscribers get the named events "started" and "completed" of each run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FFMpegCore;

namespace NMTTranscoderLib
{
    internal class NMTranscoder : INMTranscoder, INMTranscoderOptionTargetFolder, INMTranscoderConfiguratorTimeline
    {
        internal const string StartedEvent = "NMT.Event.Started..{B1EDB45A-2F80-4e2b-8365-3EBA98873A85}";
        internal const string CompletedEvent = "NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}";
        internal const string TimelineTranscoder = "NMT.TranscoderId.Timeline..{1DEEF8A5-F0C0-4179-ADD4-11DAD26F5E87}";

        private readonly List<KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>> _subscribers =
            new List<KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>>();
        private readonly NMTranscoderItem _root;
        private readonly NMTranscoderProgress _progress = new NMTranscoderProgress();
        private readonly ManualResetEvent _running = new ManualResetEvent(true);
        private volatile bool _cancelled;
        private volatile bool _encoding;
        private volatile Action _cancelEncode;
        private Thread _worker;

        public NMTranscoder(string transcoderId)
        {
            TranscoderId = transcoderId;
            _root = new NMTranscoderItem("root", null) { IsSequence = transcoderId == TimelineTranscoder };
        }

        public string TranscoderId { get; private set; }

        public string TargetFolder { get; private set; }

        public void SetTargetFolder(string folder)
        {
            TargetFolder = folder;
        }

        internal NMTranscoderItem Root
        {
            get { return _root; }
        }

        public INMTranscoderItemConfigurator GetRootItemConfigurator()
        {
            return _root;
        }

        public INMTranscoderItemConfigurator GetTranscoderSource()
        {
            return _root;
        }

        public INMTranscoderOptions GetTranscoderOptions()
        {
            return _root;
        }

        public INMTranscoderProgress GetTranscoderProgress()
        {
            return _progress;
        }

        public void StartTranscoder()
        {
            var jobs = Flatten(_root).Where(i => i.IsUsed && (i.SourcePath != null || i.IsTimeline || i.IsSequence) && i.OutputFileName != null).ToList();
            _progress.Reset(jobs.Count);
            _cancelled = false;
            _worker = new Thread(() =>
            {
                Run(jobs);
                Raise(CompletedEvent);
            }) { IsBackground = true };
            Raise(StartedEvent);
            _worker.Start();
        }

        public bool IsRotationEnabled { get; private set; }

        public void PutEnableRotation(bool enable)
        {
            IsRotationEnabled = enable;
        }

        /// <summary>
        /// The timeline becomes a new item, written to one output file.
        /// </summary>
        public void AddTimeline(object timeline)
        {
            if (!(timeline is NEE.NeTimelineClass))
            {
                throw new ArgumentException("not a timeline", "timeline");
            }

            _root.Children.Add(new NMTranscoderItem("Timeline" + _root.Children.Count, null) { IsTimeline = true });
        }

        public NMCoFoundationLib.INMCFEventSubscription SubscribeForEvents(NMCoFoundationLib.INMCFEventQueue queue, NMCoFoundationLib.INMCFEventContext context)
        {
            if (queue == null)
            {
                throw new ArgumentNullException("queue");
            }

            var subscriber = new KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>(queue, context);
            lock (_subscribers)
            {
                _subscribers.Add(subscriber);
            }

            return new Subscription(() =>
            {
                lock (_subscribers)
                {
                    _subscribers.Remove(subscriber);
                }
            });
        }

        private void Raise(string eventName)
        {
            List<KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>> subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToList();
            }

            foreach (var subscriber in subscribers)
            {
                var namedEvent = new NMCoFoundationLib.NMCFGenericEventClass();
                namedEvent.SetEventName(eventName);
                namedEvent.SetContext(subscriber.Value);
                subscriber.Key.PushEvent(namedEvent);
            }
        }

        private sealed class Subscription : NMCoFoundationLib.INMCFEventSubscription
        {
            private Action unsubscribe;

            public Subscription(Action unsubscribe)
            {
                this.unsubscribe = unsubscribe;
            }

            public void Unsubscribe()
            {
                var action = Interlocked.Exchange(ref unsubscribe, null);
                if (action != null)
                {
                    action();
                }
            }
        }

        public void CancelTranscoder()
        {
            _cancelled = true;
            _running.Set();
            var cancelEncode = _cancelEncode;
            if (cancelEncode != null)
            {
                cancelEncode();
            }
        }

        public void PauseTranscoder()
        {
            if (CanPauseTranscoder())
            {
                _running.Reset();
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_PAUSED;
            }
        }

        public void ResumeTranscoder()
        {
            if (_progress.State == NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_PAUSED)
            {
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
                _running.Set();
            }
        }

        /// <summary>
        /// A copy can pause; an encode by ffmpeg can't.
        /// </summary>
        public bool CanPauseTranscoder()
        {
            return _progress.State == NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING && !_encoding;
        }

        private static IEnumerable<NMTranscoderItem> Flatten(NMTranscoderItem item)
        {
            yield return item;
            foreach (var child in item.Children)
            {
                foreach (var descendant in Flatten(child))
                {
                    yield return descendant;
                }
            }
        }

        private void Run(IList<NMTranscoderItem> jobs)
        {
            try
            {
                if (jobs.Any(job => Flatten(job).Any(item => item.IsTimeline)))
                {
                    Fail(NMT_ErrorCode.NMT_ERROR_BUILD_ENCODER_GRAPH);
                    return;
                }
                var buffer = new byte[1 << 16];
                for (int i = 0; i < jobs.Count; i++)
                {
                    var child = _progress.Children[i];
                    child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
                    string target = TargetFolder == null ? jobs[i].OutputFileName : Path.Combine(TargetFolder, jobs[i].OutputFileName);
                    if (Flatten(jobs[i]).Any(item => item.ChangesOutput))
                    {
                        if (!Encode(jobs[i], target, child))
                        {
                            return;
                        }
                        continue;
                    }
                    long total = jobs[i].SourceFiles.Sum(f => new FileInfo(f).Length), done = 0;
                    using (var output = File.Create(target))
                    {
                        foreach (var file in jobs[i].SourceFiles)
                        {
                            using (var input = File.OpenRead(file))
                            {
                                int read;
                                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    _running.WaitOne();
                                    if (_cancelled)
                                    {
                                        // Closed before the run ends, so that its caller may remove it.
                                        output.Dispose();
                                        child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                                        _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                                        return;
                                    }
                                    output.Write(buffer, 0, read);
                                    done += read;
                                    Report(child, (double)done / total);
                                }
                            }
                        }
                    }
                    Report(child, 1);
                    child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED;
                }
                _progress.Progress = 1;
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED;
            }
            catch (Exception ex)
            {
                Fail(ex is FileNotFoundException || ex is DirectoryNotFoundException
                    ? NMT_ErrorCode.NMT_ERROR_NOT_VALID_SOURCE
                    : NMT_ErrorCode.NMT_ERROR_NOT_VALID_TARGET);
            }
        }

        /// <summary>
        /// The run fails with the code, which its items' progress reports too (the caller reads an item's).
        /// </summary>
        private void Fail(NMT_ErrorCode code)
        {
            foreach (var child in _progress.Children)
            {
                child.ErrorCode = code;
            }
            _progress.ErrorCode = code;
            _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED;
        }

        /// <summary>
        /// An item's progress; the run's is the mean of its items'.
        /// </summary>
        private void Report(NMTranscoderProgress child, double progress)
        {
            child.Progress = progress;
            _progress.Progress = _progress.Children.Average(c => c.Progress);
        }

        /// <summary>
        /// Encodes the item's source (its files joined by ffmpeg's concat protocol where there are
        /// several; a sequence's used files one after another) by ffmpeg into target: the range
        /// (see Range), the crop (pixels off each edge), the profile's size, bit rates and codecs
        /// where they are set (an audio profile writes no video), a file's streams that it uses (see
        /// Maps) and the subtitles (see Cut). False when the run ended here, failed or aborted.
        /// </summary>
        private bool Encode(NMTranscoderItem item, string target, NMTranscoderProgress child)
        {
            var parts = item.IsSequence ? item.Children.Where(c => c.IsUsed && c.SourcePath != null).ToList() : new List<NMTranscoderItem> { item };
            foreach (var file in parts.SelectMany(p => p.SourceFiles).Where(f => !File.Exists(f)))
            {
                throw new FileNotFoundException("No source", file);
            }
            int top, left, bottom, right;
            item.GetCropRect(out top, out left, out bottom, out right);
            bool failed = false;
            FFMpegResult result = null;
            var cuts = new List<string>();
            _encoding = true;
            try
            {
                var sources = parts.Select(p => FFProbe.Analyse(p.SourcePath)).ToList();
                var starts = new TimeSpan[parts.Count];
                var lengths = new TimeSpan[parts.Count];
                for (int i = 0; i < parts.Count; i++)
                {
                    lengths[i] = Range(parts[i], sources[i], out starts[i]);
                }
                var source = sources[0];
                var start = starts[0];
                var length = lengths.Aggregate(TimeSpan.Zero, (sum, part) => sum + part);
                bool audioProfile = item.Profile != null && IsAudioProfile(item.Profile);
                // The output's subtitle streams: the file's own that the item uses, then its embedded subtitle files.
                var subtitles = new List<OutputSubtitle>();
                var maps = item.IsSequence ? "" : Maps(item, source, target, !audioProfile, start, lengths[0], subtitles, cuts);
                string codec;
                SubtitleCodecs.TryGetValue(Path.GetExtension(target), out codec);
                subtitles.AddRange(Embedded(item, target).Select(s => Cut(item, s, starts, lengths, codec, cuts)));
                var burn = item.Subtitles.Where(s => s.Forced).Select(s => Burn(Cut(item, s, starts, lengths, null, cuts))).ToList();
                Action cancel;
                var processor = item.IsSequence ? Join(item, parts, sources, starts, lengths, subtitles, burn, target).CancellableThrough(out cancel)
                    : WithSubtitleInputs(item.SourceFiles.Count == 1
                        ? FFMpegArguments.FromFileInput(item.SourcePath, true, input => input.WithStartTime(start))
                        : FFMpegArguments.FromConcatProtocolInput(item.SourceFiles, input => input.WithStartTime(start)), subtitles)
                    .OutputToFile(target, true, output =>
                    {
                        if (item.RangeEnd > 0)
                        {
                            output.WithDuration(length);
                        }
                        var video = source.PrimaryVideoStream;
                        int width = 0, height = 0;
                        if (item.Profile != null)
                        {
                            ApplyProfile(item.Profile, output, out width, out height);
                        }
                        var filters = new List<string>();
                        if (video != null && (top | left | bottom | right) != 0)
                        {
                            filters.Add(Crop(video, top, left, bottom, right));
                        }
                        if (width > 0 && height > 0)
                        {
                            filters.Add(Invariant("scale={0}:{1}", width, height));
                        }
                        if (video != null && !audioProfile)
                        {
                            filters.AddRange(burn);
                        }
                        if (filters.Count > 0)
                        {
                            output.WithCustomArgument("-vf \"" + string.Join(",", filters) + "\"");
                        }
                        MapSubtitles(output, subtitles, 1, maps);
                    })
                    .CancellableThrough(out cancel);
                // A source of unknown length reports no share done until its end.
                if (lengths.All(part => part > TimeSpan.Zero))
                {
                    processor.NotifyOnPercentageProgress(percent => Report(child, Math.Min(percent / 100, 1)), length);
                }
                _cancelEncode = cancel;
                if (!_cancelled)
                {
                    result = processor.ProcessSynchronously(false);
                }
            }
            catch (Exception)
            {
                // ffmpeg or ffprobe is absent, can't read the source or a subtitle, or the range is empty.
                failed = true;
            }
            finally
            {
                _cancelEncode = null;
                _encoding = false;
                foreach (var cut in cuts.Where(File.Exists))
                {
                    File.Delete(cut);
                }
            }
            if (_cancelled)
            {
                child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                return false;
            }
            if (failed || !result.Success)
            {
                child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED;
                Fail(NMT_ErrorCode.NMT_ERROR_BUILD_ENCODER_GRAPH);
                return false;
            }
            Report(child, 1);
            child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED;
            return true;
        }

        /// <summary>
        /// The part of the item's source that is written: from its start, for the returned length
        /// (to its end, an end of 0 or below being the source's end). An empty range fails; a
        /// source of unknown length (ffprobe gives none) that is not cut at its end has none.
        /// </summary>
        private static TimeSpan Range(NMTranscoderItem item, IMediaAnalysis source, out TimeSpan start)
        {
            var last = item.SourceFiles.Count == 1 ? source : FFProbe.Analyse(item.SourceFiles.Last());
            start = TimeSpan.FromTicks(item.RangeStart);
            var full = DvdSource.Length(source, last);
            var length = (item.RangeEnd <= 0 ? full : TimeSpan.FromTicks(item.RangeEnd)) - start;
            if (length <= TimeSpan.Zero && (item.RangeEnd > 0 || full > TimeSpan.Zero))
            {
                throw new ArgumentOutOfRangeException("item", "The range is empty.");
            }
            return length;
        }

        /// <summary>
        /// The sequence's parts written one after another into target by ffmpeg's concat filter, each
        /// its range of its file: video where every part has some and the profile is no audio
        /// profile, each part cropped, then scaled to the profile's size (else the first part's) at
        /// the first part's frame rate, the burn filters drawn on it; audio where every part has some;
        /// the subtitle streams.
        /// </summary>
        private static FFMpegArgumentProcessor Join(NMTranscoderItem sequence, IList<NMTranscoderItem> parts, IList<IMediaAnalysis> sources, IList<TimeSpan> starts, IList<TimeSpan> lengths, IList<OutputSubtitle> subtitles, IList<string> burn, string target)
        {
            var profile = sequence.Profile;
            FFMpegArguments arguments = null;
            for (int i = 0; i < parts.Count; i++)
            {
                TimeSpan start = starts[i], length = lengths[i];
                bool cut = parts[i].RangeEnd > 0;
                Action<FFMpegInputOptions> input = options =>
                {
                    options.WithStartTime(start);
                    if (cut)
                    {
                        options.WithDuration(length);
                    }
                };
                arguments = arguments == null ? FFMpegArguments.FromFileInput(parts[i].SourcePath, true, input) : arguments.AddFileInput(parts[i].SourcePath, true, input);
            }
            return WithSubtitleInputs(arguments, subtitles).OutputToFile(target, true, output =>
            {
                int width = 0, height = 0;
                if (profile != null)
                {
                    ApplyProfile(profile, output, out width, out height);
                }
                bool video = sources.All(s => s.PrimaryVideoStream != null) && (profile == null || !IsAudioProfile(profile));
                bool audio = sources.All(s => s.PrimaryAudioStream != null);
                if (!video && !audio)
                {
                    throw new ArgumentException("The parts have no stream in common.", "parts");
                }
                if (video && (width <= 0 || height <= 0))
                {
                    width = (int)sources[0].PrimaryVideoStream.Width;
                    height = (int)sources[0].PrimaryVideoStream.Height;
                }
                // One frame rate (the first part's) for all, which every encoder takes.
                double rate = video ? sources[0].PrimaryVideoStream.AverageFrameRate : 0;
                var filter = new System.Text.StringBuilder();
                var streams = new System.Text.StringBuilder();
                for (int i = 0; i < parts.Count; i++)
                {
                    if (video)
                    {
                        int top, left, bottom, right;
                        parts[i].GetCropRect(out top, out left, out bottom, out right);
                        string crop = (top | left | bottom | right) != 0 ? Crop(sources[i].PrimaryVideoStream, top, left, bottom, right) + "," : "";
                        filter.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "[{0}:v:0]{4}scale={1}:{2},setsar=1,fps={3}[v{0}];", i, width, height, rate, crop);
                        streams.AppendFormat("[v{0}]", i);
                    }
                    if (audio)
                    {
                        streams.AppendFormat("[{0}:a:0]", i);
                    }
                }
                filter.AppendFormat("{0}concat=n={1}:v={2}:a={3}{4}{5}", streams, parts.Count, video ? 1 : 0, audio ? 1 : 0, video ? (burn.Count > 0 ? "[joined]" : "[v]") : "", audio ? "[a]" : "");
                if (video && burn.Count > 0)
                {
                    filter.Append(";[joined]" + string.Join(",", burn) + "[v]");
                }
                output.WithCustomArgument("-filter_complex \"" + filter + "\"" + (video ? " -map \"[v]\"" : "") + (audio ? " -map \"[a]\"" : ""));
                MapSubtitles(output, subtitles, parts.Count, "");
            });
        }

        private static string Invariant(string format, params object[] args)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// ffmpeg's crop filter for the pixels cut off each edge of the video.
        /// </summary>
        private static string Crop(VideoStream video, int top, int left, int bottom, int right)
        {
            return Invariant("crop={0}:{1}:{2}:{3}", video.Width - left - right, video.Height - top - bottom, left, top);
        }

        /// <summary>
        /// The containers (by the output name's extension) that take text subtitle streams, with the
        /// codec they take them in.
        /// </summary>
        private static readonly Dictionary<string, string> SubtitleCodecs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".mkv", "ass" }, { ".mp4", "mov_text" }, { ".m4v", "mov_text" }, { ".mov", "mov_text" }, { ".webm", "webvtt" }
        };

        /// <summary>
        /// Subtitle codecs of pictures, not text, which no output takes here.
        /// </summary>
        private static readonly HashSet<string> PictureSubtitleCodecs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "dvd_subtitle", "dvb_subtitle", "hdmv_pgs_subtitle", "xsub"
        };

        /// <summary>
        /// A subtitle stream of the output: a subtitle cut to the range that the output takes of its
        /// part (see CutSubtitle), the place in the output where that range starts, its codec in the
        /// output and its language tag.
        /// </summary>
        private sealed class OutputSubtitle
        {
            public string File;
            public TimeSpan Place;
            public string Codec;
            public string Tag;
        }

        /// <summary>
        /// The maps of the output's streams from the item's file, in the file's order: the streams it
        /// uses (video where the output has video, audio, and text subtitles where the target's
        /// container takes them, each cut to the item's range and added to subtitles in the container's
        /// subtitle codec); its first video and audio stream where it lists none by the file's index (a
        /// DVD title's streams).
        /// </summary>
        private static string Maps(NMTranscoderItem item, IMediaAnalysis source, string target, bool video, TimeSpan start, TimeSpan length, IList<OutputSubtitle> subtitles, IList<string> cuts)
        {
            var streams = item.Children.Where(s => s.StreamIndex >= 0).ToList();
            if (streams.Count == 0)
            {
                return "-map 0:v:0? -map 0:a:0?";
            }
            var maps = new System.Text.StringBuilder();
            foreach (var stream in streams.Where(s => s.IsUsed))
            {
                var type = (string)stream.MetaInformation[NMTranscoderItem.ItemTypeKey];
                if ((type == "VIDEO" && video) || type == "AUDIO")
                {
                    maps.AppendFormat(" -map 0:{0}", stream.StreamIndex);
                    continue;
                }
                var probed = source.SubtitleStreams.FirstOrDefault(s => s.Index == stream.StreamIndex);
                string codec;
                if (probed != null && !PictureSubtitleCodecs.Contains(probed.CodecName ?? "") && SubtitleCodecs.TryGetValue(Path.GetExtension(target), out codec))
                {
                    subtitles.Add(new OutputSubtitle { File = CutSubtitle(item.SourcePath, stream.StreamIndex.ToString(), 1, TimeSpan.Zero, start, length, cuts), Codec = codec, Tag = probed.Language });
                }
            }
            return maps.ToString().Trim();
        }

        /// <summary>
        /// The item's embedded subtitle files in their stream order; none where the target's container
        /// takes no subtitle stream.
        /// </summary>
        private static IList<NMTranscoderItem.Subtitle> Embedded(NMTranscoderItem item, string target)
        {
            return SubtitleCodecs.ContainsKey(Path.GetExtension(target))
                ? item.Subtitles.Where(s => !s.Forced).OrderBy(s => s.Index).ToList()
                : new List<NMTranscoderItem.Subtitle>();
        }

        /// <summary>
        /// A subtitle file of the item, taken as the picture of its part is: its times converted from
        /// its frame rate to the other and moved by its delay, then cut to the range that the output
        /// takes of the part, and placed where that range starts in the output. A file's subtitle is
        /// its own, placed from its start; a sequence's is that of the part whose place in the output
        /// is nearest its start, and it follows that part's place.
        /// </summary>
        private static OutputSubtitle Cut(NMTranscoderItem item, NMTranscoderItem.Subtitle subtitle, IList<TimeSpan> starts, IList<TimeSpan> lengths, string codec, IList<string> cuts)
        {
            var places = new TimeSpan[lengths.Count];
            for (int i = 1; i < places.Length; i++)
            {
                places[i] = places[i - 1] + lengths[i - 1];
            }
            var begin = TimeSpan.FromTicks(subtitle.Begin);
            int part = Enumerable.Range(0, places.Length).OrderBy(i => (places[i] - begin).Duration()).First();
            var scale = subtitle.FromFramerate > 0 && subtitle.ToFramerate > 0 ? subtitle.FromFramerate / subtitle.ToFramerate : 1;
            return new OutputSubtitle
            {
                File = CutSubtitle(subtitle.Path, "s:0", scale, TimeSpan.FromMilliseconds(subtitle.Delay), starts[part], lengths[part], cuts),
                Place = item.IsSequence ? places[part] : begin,
                Codec = codec,
                Tag = subtitle.Tag
            };
        }

        /// <summary>
        /// The subtitle stream of path that ffmpeg's map names, written by ffmpeg into a temporary ASS
        /// file (added to cuts, which the run deletes); then each cue's start and end are scaled and
        /// moved by delay (ffmpeg's -itsscale would move a cue's start but not its end), cut to the
        /// range from start for length (to its end where length is 0) and moved back by start, a cue
        /// outside it dropped (ffmpeg's -ss and -t would drop a cue that starts before the range and
        /// keep a cue's end past it).
        /// </summary>
        private static string CutSubtitle(string path, string stream, double scale, TimeSpan delay, TimeSpan start, TimeSpan length, IList<string> cuts)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ass");
            cuts.Add(file);
            FFMpegArguments.FromFileInput(path)
                .OutputToFile(file, true, output => output.WithCustomArgument(Invariant("-map 0:{0} -c:s ass", stream)))
                .ProcessSynchronously();
            var end = length > TimeSpan.Zero ? start + length : TimeSpan.MaxValue;
            var lines = new List<string>();
            foreach (var line in File.ReadAllLines(file))
            {
                // Dialogue: Layer,Start,End,Style,...; ffmpeg writes a time as h:mm:ss.cc.
                var fields = line.Split(new[] { ',' }, 4);
                if (!line.StartsWith("Dialogue:", StringComparison.Ordinal))
                {
                    lines.Add(line);
                    continue;
                }
                var times = fields.Skip(1).Take(2).Select(t => t.Split(':', '.').Select(int.Parse).ToArray()).Select(t => TimeSpan.FromTicks((long)(new TimeSpan(0, t[0], t[1], t[2], t[3] * 10).Ticks * scale)) + delay).ToArray();
                var from = (times[0] < start ? start : times[0]) - start;
                var to = (times[1] > end ? end : times[1]) - start;
                if (to > from)
                {
                    lines.Add(Invariant("{0},{1}:{2:mm\\:ss\\.ff},{3}:{4:mm\\:ss\\.ff},{5}", fields[0], (int)from.TotalHours, from, (int)to.TotalHours, to, fields[3]));
                }
            }
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary>
        /// Each output subtitle as an input after the sources, placed in the output.
        /// </summary>
        private static FFMpegArguments WithSubtitleInputs(FFMpegArguments arguments, IEnumerable<OutputSubtitle> subtitles)
        {
            foreach (var subtitle in subtitles)
            {
                var place = subtitle.Place;
                arguments = arguments.AddFileInput(subtitle.File, true, input => input.WithCustomArgument(Invariant("-itsoffset {0}", place.TotalSeconds)));
            }
            return arguments;
        }

        /// <summary>
        /// The output's streams (the given maps) and its subtitle streams (inputs from firstInput on),
        /// each in its codec and tagged with its language.
        /// </summary>
        private static void MapSubtitles(FFMpegOutputOptions output, IList<OutputSubtitle> subtitles, int firstInput, string maps)
        {
            var arguments = new System.Text.StringBuilder(maps);
            for (int i = 0; i < subtitles.Count; i++)
            {
                arguments.AppendFormat(" -map {0}:s:0 -c:s:{1} {2}", firstInput + i, i, subtitles[i].Codec);
                if (!string.IsNullOrEmpty(subtitles[i].Tag))
                {
                    arguments.AppendFormat(" -metadata:s:s:{0} language={1}", i, subtitles[i].Tag.ToLowerInvariant());
                }
            }
            if (arguments.Length > 0)
            {
                output.WithCustomArgument(arguments.ToString().Trim());
            }
        }

        /// <summary>
        /// ffmpeg's subtitles filter for a forced subtitle: the picture's times are moved back by its
        /// place in the output while it is drawn.
        /// </summary>
        private static string Burn(OutputSubtitle subtitle)
        {
            var place = subtitle.Place.TotalSeconds;
            var file = subtitle.File.Replace('\\', '/').Replace(":", "\\:");
            return Invariant("setpts=PTS-{0}/TB,subtitles='{1}',setpts=PTS+{0}/TB", place, file);
        }

        private static bool IsAudioProfile(INMTranscoderProfileGeneric profile)
        {
            return profile.ProfileType.StartsWith("NMT.ProfileType.Audio.", StringComparison.Ordinal);
        }

        private static readonly Dictionary<string, string> VideoCodecs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "H_264", "libx264" }, { "H264", "libx264" }, { "AVC", "libx264" }, { "MPEG4_AVC", "libx264" },
            { "H_265", "libx265" }, { "H265", "libx265" }, { "HEVC", "libx265" }, { "EncodingHEVC", "libx265" },
            { "Mpeg1", "mpeg1video" }, { "Mpeg2", "mpeg2video" }, { "Mpeg2DVD", "mpeg2video" }, { "Mpeg2OnDvd", "mpeg2video" },
            { "VobDVD", "mpeg2video" }, { "EncodingDVDStandard", "mpeg2video" }, { "DVD", "mpeg2video" },
            { "Mpeg4", "mpeg4" }, { "VP9", "libvpx-vp9" }
        };

        /// <summary>
        /// The video encodings the transcoder encodes, under each of their names.
        /// </summary>
        internal static IEnumerable<string> VideoEncodings
        {
            get { return VideoCodecs.Keys; }
        }

        /// <summary>
        /// The audio encodings the transcoder encodes, under each of their names (a name not here
        /// leaves the codec to the container).
        /// </summary>
        private static readonly Dictionary<string, string> AudioCodecs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AAC", "aac" }, { "MPEG4", "aac" }, { "MP3", "libmp3lame" }, { "AUDIOENC_MP3", "libmp3lame" },
            { "AC3", "ac3" }, { "DolbyDigitalAc3Dual", "ac3" }, { "ATSC", "ac3" }, { "FLAC", "flac" },
            { "MP2", "mp2" }, { "MPEG", "mp2" }, { "Mpeg2", "mp2" }
        };

        /// <summary>
        /// The profile's settings that are set: video bit rate and codec (no video for an audio
        /// profile), audio bit rate, sampling rate and codec; the video size for the caller to scale
        /// to (0 where unset). The output name's extension gives the container.
        /// </summary>
        private static void ApplyProfile(INMTranscoderProfileGeneric profile, FFMpegOutputOptions output, out int width, out int height)
        {
            string codec;
            width = height = 0;
            if (IsAudioProfile(profile))
            {
                output.DisableVideo();
            }
            else
            {
                var video = profile.get_VideoPropertyContainer(0);
                width = Number(video, "NMT.VideoProperty.Width");
                height = Number(video, "NMT.VideoProperty.Height");
                if (Number(video, "NMT.VideoProperty.Bitrate") > 0)
                {
                    output.WithVideoBitrate(Number(video, "NMT.VideoProperty.Bitrate") / 1000);
                }
                if (VideoCodecs.TryGetValue(Convert.ToString(video.get_PropertyValue("NMT.VideoProperty.Encoding")), out codec))
                {
                    output.WithCustomArgument("-c:v " + codec);
                }
            }
            var audio = profile.get_AudioPropertyContainer(0);
            if (Number(audio, "NMT.AudioProperty.Bitrate") > 0)
            {
                output.WithAudioBitrate(Number(audio, "NMT.AudioProperty.Bitrate") / 1000);
            }
            if (Number(audio, "NMT.AudioProperty.SampleRate") > 0)
            {
                output.WithAudioSamplingRate(Number(audio, "NMT.AudioProperty.SampleRate"));
            }
            if (AudioCodecs.TryGetValue(Convert.ToString(audio.get_PropertyValue("NMT.AudioProperty.Encoding")), out codec))
            {
                output.WithCustomArgument("-c:a " + codec);
            }
        }

        private static int Number(INMProfilePropertyContainer container, string name)
        {
            var value = container.get_PropertyValue(name);
            return value == null ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

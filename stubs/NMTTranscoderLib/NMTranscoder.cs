// Stand-in for the NMT transcoder COM library: a transcoder. It has no encoder: each used item with a
// source file and an output name is copied to its output (a timeline item: its media files one after
// the other), and progress is the share of the bytes copied. An item written with an output profile, a
// range or a crop (which would change the output) fails the run (NMT_ERROR_BUILD_ENCODER_GRAPH) before
// anything is written. Cancel ends the job as aborted; a missing source or an unwritable output fails
// it. Subscribers get the named events "started" and "completed" of each run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace NMTTranscoderLib
{
    internal class NMTranscoder : INMTranscoder, INMTranscoderOptionTargetFolder, INMTranscoderConfiguratorTimeline
    {
        internal const string StartedEvent = "NMT.Event.Started..{B1EDB45A-2F80-4e2b-8365-3EBA98873A85}";
        internal const string CompletedEvent = "NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}";

        private readonly List<KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>> _subscribers =
            new List<KeyValuePair<NMCoFoundationLib.INMCFEventQueue, NMCoFoundationLib.INMCFEventContext>>();
        private readonly NMTranscoderItem _root;
        private readonly NMTranscoderProgress _progress = new NMTranscoderProgress();
        private readonly ManualResetEvent _running = new ManualResetEvent(true);
        private volatile bool _cancelled;
        private Thread _worker;

        public NMTranscoder(string transcoderId)
        {
            TranscoderId = transcoderId;
            _root = new NMTranscoderItem("root", null);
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
            var jobs = Flatten(_root).Where(i => i.IsUsed && i.Inputs != null && i.OutputFileName != null).ToList();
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
        /// The timeline's media files (the sources of its video tracks, in their order) become one item.
        /// </summary>
        public void AddTimeline(object timeline)
        {
            var neTimeline = timeline as NEE.NeTimelineClass;
            if (neTimeline == null)
            {
                throw new ArgumentException("not a timeline", "timeline");
            }

            var sources = new List<string>();
            for (int g = 0; g < neTimeline.GroupsCount; g++)
            {
                var group = neTimeline.GetGroup(g) as NEE.NeTimelineGroupClass;
                for (int t = 0; group != null && t < group.VTracksCount; t++)
                {
                    var track = group.GetVTrack(t) as NEE.NeTimelineTrackClass;
                    for (int i = 0; track != null && i < track.SourcesCount; i++)
                    {
                        var name = track.GetSource(i).MediaName;
                        if (!string.IsNullOrEmpty(name))
                        {
                            sources.Add(name);
                        }
                    }
                }
            }

            _root.Children.Add(new NMTranscoderItem("Timeline" + _root.Children.Count, null) { TimelineSources = sources });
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

        public bool CanPauseTranscoder()
        {
            return _progress.State == NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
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
                if (jobs.Any(job => Flatten(job).Any(item => item.ChangesOutput)))
                {
                    _progress.ErrorCode = NMT_ErrorCode.NMT_ERROR_BUILD_ENCODER_GRAPH;
                    _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED;
                    return;
                }
                long total = jobs.Sum(j => j.Inputs.Sum(path => new FileInfo(path).Length));
                long done = 0;
                var buffer = new byte[1 << 16];
                for (int i = 0; i < jobs.Count; i++)
                {
                    var child = _progress.Children[i];
                    child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
                    long jobTotal = jobs[i].Inputs.Sum(path => new FileInfo(path).Length);
                    long jobDone = 0;
                    using (var output = File.Create(TargetFolder == null ? jobs[i].OutputFileName : Path.Combine(TargetFolder, jobs[i].OutputFileName)))
                    {
                        foreach (var path in jobs[i].Inputs)
                        {
                            using (var input = File.OpenRead(path))
                            {
                                int read;
                                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    _running.WaitOne();
                                    if (_cancelled)
                                    {
                                        child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                                        _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_ABORTED;
                                        return;
                                    }
                                    output.Write(buffer, 0, read);
                                    done += read;
                                    jobDone += read;
                                    child.Progress = jobTotal == 0 ? 1 : (double)jobDone / jobTotal;
                                    _progress.Progress = total == 0 ? 1 : (double)done / total;
                                }
                            }
                        }
                    }
                    child.Progress = 1;
                    child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED;
                }
                _progress.Progress = 1;
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FINISHED;
            }
            catch (Exception ex)
            {
                _progress.ErrorCode = ex is FileNotFoundException || ex is DirectoryNotFoundException
                    ? NMT_ErrorCode.NMT_ERROR_NOT_VALID_SOURCE
                    : NMT_ErrorCode.NMT_ERROR_NOT_VALID_TARGET;
                _progress.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_FAILED;
            }
        }
    }
}

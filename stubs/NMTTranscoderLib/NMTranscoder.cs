// Stand-in for the NMT transcoder COM library: a transcoder. It has no encoder: each used item with a
// source file and an output name is copied to its output, and progress is the share of the bytes
// copied. A timeline item (which a renderer composes) or an item written with an output profile, a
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
            var jobs = Flatten(_root).Where(i => i.IsUsed && (i.SourcePath != null || i.IsTimeline) && i.OutputFileName != null).ToList();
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
                long total = jobs.Sum(j => new FileInfo(j.SourcePath).Length);
                long done = 0;
                var buffer = new byte[1 << 16];
                for (int i = 0; i < jobs.Count; i++)
                {
                    var child = _progress.Children[i];
                    child.State = NMT_PROGRESS_JOBSTATE.NMT_PROGRESS_JOBSTATE_RUNNING;
                    using (var input = File.OpenRead(jobs[i].SourcePath))
                    using (var output = File.Create(TargetFolder == null ? jobs[i].OutputFileName : Path.Combine(TargetFolder, jobs[i].OutputFileName)))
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
                            child.Progress = input.Length == 0 ? 1 : (double)input.Position / input.Length;
                            _progress.Progress = total == 0 ? 1 : (double)done / total;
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

// Stand-in for the NMT transcoder COM library: a transcoder. It does not re-encode: each used item
// with a source file and an output name is copied to its output, and progress is the share of the
// bytes copied. Cancel ends the job as aborted; a missing source or an unwritable output fails it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace NMTTranscoderLib
{
    internal class NMTranscoder : INMTranscoder, INMTranscoderOptionTargetFolder
    {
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
            var jobs = Flatten(_root).Where(i => i.IsUsed && i.SourcePath != null && i.OutputFileName != null).ToList();
            _progress.Reset(jobs.Count);
            _cancelled = false;
            _worker = new Thread(() => Run(jobs)) { IsBackground = true };
            _worker.Start();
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

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// Imports the media file of a job: reads the file's streams into the job's media source.
    /// The task ends Done, DoneWithUnsupportAudioFormat when an audio stream of the file can't be
    /// converted, AbortedWithUnkwownAudioFormat when the user gave up the file for it, or Aborted
    /// when it is stopped, the file can't be read or the job's encoder can't be made for it (the
    /// file list takes an aborted import as a failed one).
    /// </summary>
    public class FileImportTask : RecodeTask
    {
        private static readonly HashSet<string> _blockedLimitations = new HashSet<string>();
        private volatile bool _aborted;

        public FileImportTask(double progressRange, TranscodeFileJobVM jobViewModel)
            : base(progressRange)
        {
            JobViewModel = jobViewModel;
            TaskID = Guid.NewGuid().ToString();
        }

        public TranscodeFileJobVM JobViewModel { get; private set; }

        public string TaskID { get; private set; }

        /// <summary>
        /// Forgets the limitations the user was told of during the last import, so the next
        /// import tells again.
        /// </summary>
        public static void ClearBlockedLimitations()
        {
            lock (_blockedLimitations)
            {
                _blockedLimitations.Clear();
            }
        }

        public override void Start()
        {
            new Thread(StartBlocking) { IsBackground = true }.Start();
        }

        public override void Stop()
        {
            Abort();
        }

        public void Abort()
        {
            _aborted = true;
        }

        /// <summary>
        /// Imports on the calling thread.
        /// </summary>
        public void StartBlocking()
        {
            TaskState = TaskState.Running;
            TaskProgress = 0;
            PttFileMediaSource source = null;
            try
            {
                if (!_aborted && JobViewModel != null)
                {
                    var manager = new NMTranscoderManagerOutProcClass();
                    INMTranscoder transcoder = ((INMTranscoderManager)manager).CreateTranscoder("NMT.TranscoderId.File..{3E857FFE-9C32-4BC5-A1A7-016B2C4926EB}");
                    TranscodeHelper.AddSourceFile(transcoder, JobViewModel.Job.MediaSourcePath);
                    PttFileMediaSource.AbortForUnknownAudio = false;
                    source = PttFileMediaSource.Create(transcoder, JobViewModel.Job.MediaSourcePath);
                    if (source != null && !_aborted && !PttFileMediaSource.AbortForUnknownAudio)
                    {
                        JobViewModel.Job.UniqueMediaID = JobViewModel.Job.MediaSourcePath;
                        JobViewModel.MediaSource = source;
                        JobViewModel.MediaInfo = new MediaInfo.MediaInfoFile(source);
                        // The job's encoder is made from its current profile, on the UI thread.
                        JobViewModel.Dispatcher.Invoke(() => JobViewModel.UpdateEncoder(JobViewModel.CurrentBaseProfileInfo));
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                source = null;
            }
            TaskProgress = 1.0;
            if (_aborted || source == null)
            {
                TaskState = TaskState.Aborted;
            }
            else if (PttFileMediaSource.AbortForUnknownAudio)
            {
                TaskState = TaskState.AbortedWithUnkwownAudioFormat;
            }
            else
            {
                // Audio streams of the file that the source left out could not be converted.
                TaskState = CountAudioStreams(source.RetrievedMetaData) > source.Descendants().OfType<IAudioStream>().Count()
                    ? TaskState.DoneWithUnsupportAudioFormat
                    : TaskState.Done;
            }
        }

        private static int CountAudioStreams(IObjectMetadata metaData)
        {
            var key = PropertyKeyFactory.Create(PredefinedPropertyKey.ObjectMetadataStreamType);
            return Enumerable.Range(0, metaData.StreamCount).Count(i => metaData.GetStreamMetadata(i).GetString(key) == "AUDIO");
        }
    }
}

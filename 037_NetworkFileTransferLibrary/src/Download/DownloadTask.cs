/*
 * Downloads one remote file by splitting it into byte ranges, each fetched by its own DownloadData
 * segment, all writing into one pre-sized temporary file that is renamed to the target name at the
 * end. If the size is not yet known, starting first queries it through DownloadContentLength. That
 * handler picks the target and temporary paths and calls StartDownload, which opens the file,
 * splits segments when none exist and starts up to the configured number at once. Segment events
 * arrive in segment_DataReceived, which writes bytes and reports progress, and in
 * segment_DownloadFinished, which retries, starts waiting segments or settles the outcome. The
 * file stream, the segment dictionary, the statistics and IsFinished are shared under SyncObject,
 * while state, sizes and segments are mirrored into a ConfigFile from which the second constructor
 * can rebuild the task.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Helper;
using System.Collections.Generic;
using NetworkFileTransferLibrary.Properties;
using System.Net.NetworkInformation;


namespace NetworkFileTransferLibrary.Download
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Close is more appropriate.")]
    internal sealed class DownloadTask : TransferTask
    {
        /// <summary>
        /// The open temporary file that every segment writes into. Pause, Stop, DeleteTempFiles,
        /// CreateLocalFileStream and the end of a download swap it to null with
        /// Interlocked.Exchange and dispose it, and readers copy it into a local before using it.
        /// </summary>
        private FileStream localFileStream;
        /// <summary>
        /// Queries the remote size; its ContentLengthChanged event drives
        /// contentLength_ContentLengthChanged.
        /// </summary>
        private DownloadContentLength contentLength = new DownloadContentLength();
        /// <summary>
        /// Maps each segment to its state. The enumeration order of the keys is also the index each
        /// segment is stored under in the config file, both in SaveSegments and in UpdateSegment.
        /// </summary>
        private Dictionary<DownloadData, TaskState> downloadDataSegments = new Dictionary<DownloadData, TaskState>();
        /// <summary>
        /// True while a size query is pending, so DoStart does not start a second one; cleared by
        /// the handler, Stop and Terminate.
        /// </summary>
        private bool isGettingContentSize;

        //Statistic
        private long lastDownloadSize;
        /// <summary>
        /// DateTime.MinValue until the first chunk after StartDownload arrives; speed and elapsed
        /// time are measured from this point.
        /// </summary>
        private DateTime startTime;
        private DateTime lastStatisticTime;
        /// <summary>
        /// Average bytes per second since startTime, computed in segment_DataReceived; progress is
        /// reported only once this is above zero.
        /// </summary>
        private int downloadSpeed;

        /// <summary>
        /// Backing field for SyncObject, created on first access.
        /// </summary>
        private object syncObject;

        /// <summary>
        /// Name and folder of the final file, chosen in contentLength_ContentLengthChanged or
        /// restored from the config file.
        /// </summary>
        private string targetFileName;
        private string targetFileDirectory;

        /// <summary>
        /// Path of the pre-sized file the segments fill; it is moved to the target path once every
        /// segment is Finished.
        /// </summary>
        private string tempFilePath;
        /// <summary>
        /// Persisted description of the task. It is null after DeleteTempFiles, which makes
        /// UpdateElementValue, SaveSegments and UpdateSegment skip writing.
        /// </summary>
        private ConfigFile configFile;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DownloadTask(TaskParameter parameter)
            : base(parameter)
        {
            // The default name only seeds the config file path. It is the LocalPath file name if
            // that path has an extension, otherwise Title with characters invalid in file names
            // removed, otherwise empty. For example, on Windows a Title of "a:b?" becomes "ab".
            string defaultFileName;

            if (Path.HasExtension(this.Parameter.LocalPath))
            {
                defaultFileName = Path.GetFileName(this.Parameter.LocalPath);
            }
            else if (!string.IsNullOrEmpty(this.Parameter.Title))
            {
                defaultFileName = this.Parameter.Title;
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    defaultFileName = defaultFileName.Replace(invalidChar.ToString(CultureInfo.InvariantCulture), "");
                }
            }
            else
            {
                defaultFileName = string.Empty;
            }

            // The config file goes in the settings' LocalDirectory with ConfigFileAppendix added,
            // and gets a numbered name if that path already exists.
            string configFileTempPath = GetNoDuplicatedFilePath(Settings.Default.LocalDirectory, defaultFileName, Settings.Default.ConfigFileAppendix);
            try
            {
                this.configFile = new ConfigFile(configFileTempPath)
                {
                    Tag = this.Parameter.Tag,
                    LocalPath = this.Parameter.LocalPath,
                    ServerPath = this.Parameter.ServerPath,
                    Cookie = this.Parameter.Cookies,
                    UserName = this.Parameter.UserName,
                    Password = this.Parameter.Password,
                    Description = this.Parameter.Description,
                    Title = this.Parameter.Title,
                    Id = this.TaskId
                };

                // Seeds the file with the current state and known size, zero downloaded bytes,
                // zero elapsed time and zero segments.
                this.configFile.GetState(this.State);
                this.configFile.SetContentSize(this.ContentSize);
                this.configFile.SetDownloadedSize(0);
                this.configFile.SetConsumedTime(new TimeSpan(0));
                this.configFile.SetProtocol(this.Protocol);
                this.configFile.SetSegments(0);
            }
            catch (Exception ex)
            {
                // Any failure while building the config file leaves the task Failed. If the
                // constructor itself threw, configFile stays null and later persistence is
                // skipped.
                MHStackTrace.Instance.Trace(ex);
                this.State = TaskState.Failed;
            }
        }

        public DownloadTask(ConfigFile config)
            : base(config)
        {
            // Rebuilds a task from a saved config file, restoring its paths and, when a size was
            // saved, its segments.
            this.configFile = config;

            try
            {
                this.targetFileName = config.TargetFileName;
                this.targetFileDirectory = config.TargetFileDirectory;
                this.tempFilePath = config.TempFilePath;

                // Segments are restored only when a size was saved. With a zero size, DoStart
                // queries the size again and segments are split anew.
                if (this.ContentSize > 0)
                {
                    //Restore divided segments
                    for (int i = 0; i < config.GetSegments(); i++)
                    {
                        // A segment whose current position has passed its end position was fully
                        // written, so it is marked Finished. Every other segment resumes as
                        // NotStarted, and null results from the factory are skipped.
                        DownloadData downloadData = TaskFactory.CreateDownloadData(config.GetSegment(i));

                        if (downloadData != null)
                        {
                            if (downloadData.CurrentPosition > downloadData.EndPosition)
                            {
                                this.downloadDataSegments.Add(downloadData, TaskState.Finished);
                            }
                            else
                            {
                                this.downloadDataSegments.Add(downloadData, TaskState.NotStarted);
                            }
                        }
                    }
                }
            }
            catch (NetworkFileTransferFormatException)
            {
                // An unreadable segment entry discards all saved progress, so the task starts
                // again from a fresh size query.
                this.ContentSize = 0;
                this.DownloadedSize = 0;
                this.State = TaskState.NotStarted;
                this.downloadDataSegments.Clear();
            }
        }

        /// <summary>
        /// Set once the task has an outcome. segment_DownloadFinished ignores further events while
        /// it is true, and StartDownload clears it.
        /// </summary>
        private bool IsFinished { get; set; }

        private object SyncObject
        {
            get
            {
                if (this.syncObject == null)
                {
                    this.syncObject = new object();
                }

                return syncObject;
            }
        }

        private ConfigFile ConfigFile
        {
            get
            {
                return this.configFile;
            }
        }

        public override bool Pause()
        {
            // Only an InProgress or NotStarted task becomes Paused and has its running segments
            // stopped. The file is closed in every case, and the method returns true.
            if (this.State == TaskState.InProgress || this.State == TaskState.NotStarted)
            {
                this.State = TaskState.Paused;
                this.StopAllInProessSegments();
            }

            lock (this.SyncObject)
            {
                // Disposing the exchanged value closes the stream. A using block over null does
                // nothing, so repeated calls are harmless.
                using (Interlocked.Exchange(ref this.localFileStream, null))
                {
                }
            }

            return true;
        }

        public override void Stop()
        {
            // Cancels any pending size query first. An active or paused task then has Stopped
            // persisted before State changes, and reports a Stopped completion; tasks in any other
            // state only have their file closed.
            this.contentLength.Stop();
            this.isGettingContentSize = false;
            if (this.State == TaskState.InProgress || this.State == TaskState.NotStarted || this.State == TaskState.Paused)
            {
                this.UpdateElementValue("State", TaskState.Stopped);
                this.State = TaskState.Stopped;
                this.StopAllInProessSegments();
                this.ReportCompleted(TaskCompletedCode.Stopped);
            }

            lock (this.SyncObject)
            {
                using (Interlocked.Exchange(ref this.localFileStream, null))
                {
                }
            }
        }

        public override void Terminate()
        {
            // Stops everything without reporting a completion, then deletes both the temporary
            // file and the config file.
            this.contentLength.Stop();
            this.isGettingContentSize = false;
            this.StopAllInProessSegments();
            this.DeleteTempFiles();
        }

        private void segment_DataReceived(object sender, DataReceivedEventArgs e)
        {
            lock (this.SyncObject)
            {
                // The stream is read once into a local. Pause, Stop, Terminate and the end of a
                // segment set the field to null under this same lock, so a null stream here means
                // the task was paused, stopped or ended, and the data is dropped.
                var fileStream = this.localFileStream;
                if (fileStream != null)
                {
                    // Each chunk is written at its own absolute offset, so segments can deliver
                    // chunks in any order.
                    this.DownloadedSize += e.UsageLength;

                    long downloadedSize = 0;
                    DateTime now = DateTime.Now;

                    fileStream.Seek(e.ChangedPosition, SeekOrigin.Begin);
                    fileStream.Write(e.Data, 0, e.UsageLength);
                    fileStream.Flush();

                    // Saves the sender's segment after every chunk so the config file tracks what
                    // has been written.
                    this.UpdateSegment(sender as DownloadData);
                    this.UpdateElementValue("DownloadedSize", this.DownloadedSize);

                    //Statistic
                    if (this.startTime > DateTime.MinValue)
                    {
                        //calculate downloadSpeed
                        downloadedSize = this.DownloadedSize;

                        // Speed is recomputed at most once per DataStatisticInterval. The
                        // exceptions are when the last statistic time equals the start time, or
                        // when the downloaded size has reached ContentSize.
                        if ((now - this.lastStatisticTime >= Settings.Default.DataStatisticInterval)
                            || this.lastStatisticTime == this.startTime
                            || downloadedSize >= this.ContentSize)
                        {
                            // Bytes gained since StartDownload divided by seconds since the first
                            // chunk. For example, with lastDownloadSize 1,000, DownloadedSize
                            // 501,000 and 2,000 ms elapsed, the speed is 500,000 × 1000 / 2000 =
                            // 250,000 bytes per second.
                            this.downloadSpeed = (int)((downloadedSize - this.lastDownloadSize) * 1000 / (now - this.startTime).TotalMilliseconds);
                            this.lastStatisticTime = now;
                        }
                    }
                    else
                    {
                        // The first chunk only sets the start time, so no speed, and therefore no
                        // progress, is reported for it.
                        this.startTime = now;
                    }

                    if (this.downloadSpeed > 0)
                    {
                        // DownloadingPosition and DownloadingLength describe this chunk, so
                        // listeners can tell which part of the file changed.
                        this.ReportProgressChanged(new ProgressInfo()
                        {
                            TotalSize = this.ContentSize,
                            DownloadedSize = this.DownloadedSize,
                            Speed = this.downloadSpeed,
                            ErasedTime = now - this.startTime,
                            DownloadingPosition = e.ChangedPosition,
                            DownloadingLength = e.UsageLength
                        });
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void segment_DownloadFinished(object sender, DownloadFinishedEventArgs e)
        {
            DownloadData segment = (DownloadData)sender;
            if (segment == null)
            {
                throw new ArgumentException("Not a SegmentDownload item", "sender");
            }

            if (Parameter != null && Parameter.Title != null)
            {
                Trace.TraceInformation(string.Format(CultureInfo.CurrentCulture, "Event: DownloadData.DownloadFinished, Task Name:{0}, Result:{1}, FailedConnectionTimes:{2}", Parameter.Title, e.Result, segment.FailedConnectionTimes));
            }

            // Check current network status
            bool currentNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            // Network availability is read once, before the lock. The same reading decides retries
            // here and the final state below.
            lock (this.SyncObject)
            {
                // Once an outcome is set, events from the remaining segments are ignored by this
                // method.
                if (this.IsFinished)
                {
                    return;
                }

                // After a failed connection with the network up, the same segment retries until
                // its FailedConnectionTimes reaches MaxTryConnectCount, and then the task ends.
                // Without a network the task ends at once.
                if (e.Result == DownloadResult.FailedToConnect)
                {
                    if (currentNetworkAvailable)
                    {
                        if(segment.FailedConnectionTimes < Settings.Default.MaxTryConnectCount)
                        {
                            segment.Retry();
                            return;
                        }

                        IsFinished = true;
                    }
                    else
                    {
                        IsFinished = true;
                    }
                }
                else if (e.Result == DownloadResult.Canceled)
                {
                    // A canceled segment ends the task; the switch below maps Canceled to Failed
                    // through its default case.
                    IsFinished = true;
                }
                else if (e.Result == DownloadResult.Successful && this.TryRemoveFromInProgress(segment))
                {
                    // A successful segment is counted only if it was still InProgress;
                    // TryRemoveFromInProgress also unsubscribes its handlers. The file is then
                    // flushed and the segment saved.
                    var fileStream = this.localFileStream;
                    if (fileStream != null)
                    {
                        fileStream.Flush();
                        this.UpdateSegment(segment);
                        this.UpdateElementValue("DownloadedSize", this.DownloadedSize);
                    }

                    // Marking the segment Finished frees a slot, so ActiviateNotStartedSegments
                    // can start the next waiting segment.
                    this.downloadDataSegments[segment] = TaskState.Finished;

                    this.ActiviateNotStartedSegments();

                    // The task completes only when every segment is Finished. Otherwise the method
                    // returns and waits for the next event.
                    if (this.downloadDataSegments.All(item => item.Value == TaskState.Finished))
                    {
                        this.IsFinished = true;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            Trace.TraceInformation("DownloadTask finish");
            // From here on the lock is no longer held; the outcome is derived from the event
            // result and the earlier network reading.
            TaskState previousState = this.State;
            TaskState state = previousState;
            TaskCompletedCode? completedCode = null;
            // Successful gives Finished. FailedToConnect gives Failed when the network is up, or
            // NoNetConnectionAvailable when it is not. Every other result gives Failed.
            switch (e.Result)
            {
                case DownloadResult.Successful:
                    completedCode = TaskCompletedCode.Successful;
                    state = TaskState.Finished;
                    break;
                case DownloadResult.FailedToConnect:
                    if (currentNetworkAvailable)
                    {
                        // failed to connect the source
                        completedCode = TaskCompletedCode.Failed;
                        state = TaskState.Failed;
                    }
                    else
                    {
                        // network is inavailable
                        completedCode = TaskCompletedCode.FailedToConnect;
                        state = TaskState.NoNetConnectionAvailable;
                    }
                    break;
                default:
                    completedCode = TaskCompletedCode.Failed;
                    state = TaskState.Failed;
                    break;
            }

            // Files are touched only when the state actually changes.
            if (state != previousState)
            {
                lock (this.SyncObject)
                {
                    // The stream is closed before the temporary file is moved.
                    using (Interlocked.Exchange(ref this.localFileStream, null))
                    {
                    }
                }

                this.TargetFilePath = Path.Combine(this.targetFileDirectory, this.targetFileName);

                if (state == TaskState.Finished)
                {
                    try
                    {
                        // An existing file at the target path is replaced. If it cannot be
                        // deleted, a numbered name is used instead, for example "a(1).zip" in
                        // place of "a.zip".
                        if (File.Exists(this.TargetFilePath))
                        {
                            File.Delete(this.TargetFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        this.TargetFilePath = GetNoDuplicatedFilePath(this.targetFileDirectory, this.targetFileName, string.Empty);
                    }

                    try
                    {
                        // A failed move turns the result into Failed with the FailToRename code.
                        // The resulting state is written to the config file in both cases.
                        File.Move(this.tempFilePath, this.TargetFilePath);
                        this.UpdateElementValue("State", state);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        state = TaskState.Failed;
                        completedCode = TaskCompletedCode.FailToRename;
                        this.UpdateElementValue("State", state);
                    }
                }

                // State changes only after the move has been tried, so Finished is set only when
                // the move succeeded.
                this.State = state;
            }

            if (completedCode != null)
            {
                // Stops any segments still running, such as the others after one has failed.
                this.StopAllInProessSegments();
                DateTime now = DateTime.Now;

                // A final progress report with zero position and length carries the totals. It is
                // sent only if a chunk has set startTime and some time has passed.
                if (this.startTime > DateTime.MinValue)
                {
                    TimeSpan erasedTime = now - this.startTime;
                    if (erasedTime.TotalMilliseconds > 0)
                    {
                        this.ReportProgressChanged(new ProgressInfo()
                        {
                            TotalSize = this.ContentSize,
                            DownloadedSize = this.DownloadedSize,
                            Speed = this.downloadSpeed,
                            DownloadingPosition = 0,
                            DownloadingLength = 0,
                            ErasedTime = erasedTime
                        });
                    }
                }

                this.ReportCompleted(completedCode.Value);
            }
        }

        private void contentLength_ContentLengthChanged(object sender, EventArgs e)
        {
            this.isGettingContentSize = false;
            // The handler unsubscribes itself, so a later subscription in DoStart or DoRestart
            // does not deliver the event twice.
            this.contentLength.ContentLengthChanged -= this.contentLength_ContentLengthChanged;

            // A size of zero or less counts as a failed query. The outcome then depends on whether
            // any network is available.
            if (this.contentLength.ContentLength <= 0)
            {
                this.UpdateElementValue("State", TaskState.Stopped);
                this.StopAllInProessSegments();
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    this.State = TaskState.Failed;
                    this.ReportCompleted(TaskCompletedCode.Failed);
                }
                else
                {
                    this.State = TaskState.NoNetConnectionAvailable;
                    this.ReportCompleted(TaskCompletedCode.FailedToConnect);
                }
            }
            else
            {
                // If LocalPath has a file extension, that path is the target. Otherwise LocalPath
                // is the folder, and the name comes from the resolved server path.
                if (Path.HasExtension(this.Parameter.LocalPath))
                {
                    this.targetFileDirectory = Path.GetDirectoryName(this.Parameter.LocalPath);
                    this.targetFileName = Path.GetFileName(this.Parameter.LocalPath);
                }
                else
                {
                    this.targetFileDirectory = this.Parameter.LocalPath;

                    // The query string is cut at the last '?', backslashes become '/', and the
                    // text after the last '/' is the name; for example, "/files/a.zip?v=2" gives
                    // "a.zip". A path ending in '/' falls back to the cleaned Title, or to an
                    // empty name.
                    string returnFileName = this.contentLength.RealServerPath.OriginalString;
                    int indexOfQuery = returnFileName.LastIndexOf('?');
                    if (indexOfQuery >= 0)
                    {
                        returnFileName = returnFileName.Substring(0, indexOfQuery);
                    }

                    returnFileName = returnFileName.Replace('\\', '/');
                    indexOfQuery = returnFileName.LastIndexOf('/');
                    if (indexOfQuery >= 0 && indexOfQuery < returnFileName.Length - 1)
                    {
                        this.targetFileName = returnFileName.Substring(indexOfQuery + 1);
                    }
                    else if (!string.IsNullOrEmpty(this.Parameter.Title))
                    {
                        this.targetFileName = this.Parameter.Title;
                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                        {
                            this.targetFileName = this.targetFileName.Replace(invalidChar.ToString(CultureInfo.InvariantCulture), "");
                        }
                    }
                    else
                    {
                        this.targetFileName = string.Empty;
                    }
                }

                // The temporary file sits beside the target with TempFileAppendix added, and is
                // numbered if that name is taken.
                this.tempFilePath = GetNoDuplicatedFilePath(this.targetFileDirectory, this.targetFileName, Settings.Default.TempFileAppendix);

                // Saving the paths lets the second constructor resume into the same temporary
                // file.
                this.ConfigFile.TargetFileName = this.targetFileName;
                this.ConfigFile.TargetFileDirectory = this.targetFileDirectory;
                this.ConfigFile.TempFilePath = this.tempFilePath;
                
                this.ContentSize = this.contentLength.ContentLength;
                this.Protocol = this.contentLength.Protocol;
                // A single call writes both ContentSize and Protocol, the second passed as an
                // extra key/value pair.
                this.UpdateElementValue("ContentSize", this.ContentSize, "Protocol", this.Protocol);

                // If the task was paused or stopped while the size was being fetched, the download
                // is not started.
                if (this.State == TaskState.NotStarted || this.State == TaskState.InProgress)
                {
                    this.StartDownload();
                }
            }
        }

        private void StopAllInProessSegments()
        {
            List<DownloadData> downloadDataSegmentsInProgress = new List<DownloadData>();

            lock (this.SyncObject)
            {
                // Under the lock, the running segments are captured and set back to NotStarted, so
                // a later ActiviateNotStartedSegments starts them again.
                downloadDataSegmentsInProgress = this.downloadDataSegments
                    .Where(item => item.Value == TaskState.InProgress)
                    .Select(item => item.Key)
                    .ToList();

                foreach (var item in downloadDataSegmentsInProgress)
                {
                    this.downloadDataSegments[item] = TaskState.NotStarted;
                }
            }

            var fileStream = this.localFileStream;
            if (fileStream != null)
            {
                fileStream.Flush();
            }

            // After the lock is released, each captured segment is stopped, unsubscribed and
            // saved.
            foreach (var item in downloadDataSegmentsInProgress)
            {
                item.Stop();
                item.DataReceived -= this.segment_DataReceived;
                item.DownloadFinished -= this.segment_DownloadFinished;
                this.UpdateSegment(item);
            }

            this.UpdateElementValue("DownloadedSize", this.DownloadedSize);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DeleteTempFiles()
        {
            lock (this.SyncObject)
            {
                using (Interlocked.Exchange(ref this.localFileStream, null))
                {
                }
            }

            try
            {
                // Exchanging the path and config to null makes a repeated call do nothing and
                // stops later persistence. Delete failures are only traced.
                var temporaryFile = Interlocked.Exchange(ref this.tempFilePath, null);
                if (temporaryFile != null && File.Exists(temporaryFile))
                {
                    File.Delete(temporaryFile);
                }

                var config = Interlocked.Exchange(ref this.configFile, null);
                if (config != null && File.Exists(config.FilePath))
                {
                    File.Delete(config.FilePath);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        private void StartDownload()
        {
            TaskState? taskState = null;
            TaskCompletedCode? completedCode = null;

            lock (this.SyncObject)
            {
                // Initialize Statistic
                this.startTime = DateTime.MinValue;
                this.lastStatisticTime = DateTime.Now;
                this.downloadSpeed = 0;
                // lastDownloadSize holds the bytes present before this start, so the speed counts
                // only bytes written in this session.
                this.lastDownloadSize = this.DownloadedSize;
                this.IsFinished = false;

                // The stream must exist before any segment is activated, because chunks are
                // written into it.
                if (this.CreateLocalFileStream())
                {
                    this.ActiviateNotStartedSegments();

                    // A resumed task whose segments are all Finished already completes here
                    // without any transfer.
                    if (this.downloadDataSegments.All(item => item.Value == TaskState.Finished))
                    {
                        taskState = TaskState.Finished;
                        completedCode = TaskCompletedCode.Successful;
                    }
                    else if (this.downloadDataSegments.All(item => item.Value == TaskState.Finished || item.Value == TaskState.Failed))
                    {
                        // If every segment is either Finished or Failed, none can be started, so
                        // the task fails.
                        taskState = TaskState.Failed;
                        completedCode = TaskCompletedCode.Failed;
                    }
                }
                else
                {
                    // When the file cannot be created, the first drive whose Name occurs in the
                    // target directory (compared case-insensitively) is checked. Less free space
                    // than ContentSize gives NotEnoughSpace; anything else gives Failed.
                    DriveInfo drive = DriveInfo.GetDrives()
                        .Where(driveTemp => this.targetFileDirectory.IndexOf(driveTemp.Name, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        .FirstOrDefault();

                    if (drive != null && drive.AvailableFreeSpace < this.ContentSize)
                    {
                        taskState = TaskState.NotEnoughSpace;
                        completedCode = TaskCompletedCode.NotEnoughSpace;
                    }
                    else
                    {
                        taskState = TaskState.Failed;
                        completedCode = TaskCompletedCode.Failed;
                    }
                }
            }

            // State and completion are reported after the lock has been released.
            if (taskState != null)
            {
                this.UpdateElementValue("State", taskState.Value);
                this.State = taskState.Value;
            }

            if (completedCode != null)
            {
                this.ReportCompleted(completedCode.Value);
            }
        }

        private void ActiviateNotStartedSegments()
        {
            // Starts waiting segments in dictionary order while fewer than
            // MaxThreadCountForEachTask are running. For example, with a limit of 4 and 10
            // waiting, 4 start, and each one that finishes lets the next start. The callers hold
            // SyncObject.
            while (this.downloadDataSegments.Where(item => item.Value == TaskState.NotStarted).Count() > 0
                && this.downloadDataSegments.Where(item => item.Value == TaskState.InProgress).Count() < Settings.Default.MaxThreadCountForEachTask)
            {
                DownloadData downloadData = this.downloadDataSegments.Where(item => item.Value == TaskState.NotStarted).FirstOrDefault().Key;

                // AddToInProgress must run before the state becomes InProgress, because it
                // subscribes only to segments that are not yet InProgress.
                this.AddToInProgress(downloadData);
                this.downloadDataSegments[downloadData] = TaskState.InProgress;

                downloadData.Start(this.Parameter.ServerPath, this.Parameter.Cookies, this.Parameter.UserName, this.Parameter.Password);
            }
        }

        private void AddToInProgress(DownloadData segment)
        {
            // Subscribing only for segments not yet InProgress keeps handlers from being attached
            // twice.
            if (this.downloadDataSegments[segment] != TaskState.InProgress)
            {
                segment.DataReceived += this.segment_DataReceived;
                segment.DownloadFinished += this.segment_DownloadFinished;
            }
        }

        private bool TryRemoveFromInProgress(DownloadData segment)
        {
            // Returns false for a segment that is no longer InProgress, such as one reset by
            // StopAllInProessSegments, so its late finish is not counted.
            if (this.downloadDataSegments[segment] == TaskState.InProgress)
            {
                segment.DataReceived -= this.segment_DataReceived;
                segment.DownloadFinished -= this.segment_DownloadFinished;
                return true;
            }
            else
            {
                return false;
            }
        }

        private void SplitFileSegment()
        {
            // For example, ContentSize 2,500 with MaxDownloadSegmentLength 1,000 gives
            // Ceiling(2.5) = 3 segments.
            int numOfLocalFiles = (int)Math.Ceiling((this.ContentSize * 1.0) / Settings.Default.MaxDownloadSegmentLength);

            for (int i = 0; i < numOfLocalFiles; i++)
            {
                // Multiplying as long keeps offsets past the int range from overflowing.
                long segmentStart = (long)Settings.Default.MaxDownloadSegmentLength * i;
                // The end is inclusive and capped at ContentSize - 1, so the example's ranges are
                // 0–999, 1000–1999 and 2000–2499. The third argument equals the start.
                DownloadData segment = TaskFactory.Create(
                    segmentStart, 
                    Math.Min(segmentStart + Settings.Default.MaxDownloadSegmentLength - 1, this.ContentSize - 1), 
                    segmentStart);
                if (segment == null)
                {
                    throw new NetworkFileTransferException("fail to create a download segment!!!!");
                }

                this.downloadDataSegments[segment] = TaskState.NotStarted;
            }

            // Writes every new segment and the segment count to the config file.
            this.SaveSegments();
        }

        private static string GetNoDuplicatedFilePath(string directory, string name, string suffix)
        {
            // Returns directory/name+suffix, or, if that exists, inserts a counter before the
            // extension. For "a.zip" with ".tmp", the candidates are "a.zip.tmp", then
            // "a(1).zip.tmp", then "a(2).zip.tmp", and so on.
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(name);
            string ext = Path.GetExtension(name);

            string nameWithSuffixPath = Path.Combine(directory, name + suffix);
            int i = 1;
            while (File.Exists(nameWithSuffixPath))
            {
                string tempFileName = fileNameWithoutExt + "(" + i.ToString(CultureInfo.InvariantCulture) + ")" + ext + suffix;
                nameWithSuffixPath = Path.Combine(directory, tempFileName);

                ++i;
            }

            return nameWithSuffixPath;
        }

        private void UpdateElementValue(string tag, object newValue, params object[] more)
        {
            // Writes tag=value and any extra pairs into the config file as strings. The extras
            // alternate key and value and are skipped entirely if their count is odd; nothing is
            // written once the config file is gone.
            var config = this.ConfigFile;
            if (config != null)
            {
                Action<string, object> safeAdd = delegate(string t, object v)
                {
                    config[t] = v.ToString();
                };

                safeAdd.Invoke(tag, newValue);
                if (more.Length % 2 == 0)
                {
                    for (int i = 0; i < more.Length; i += 2)
                    {
                        safeAdd.Invoke(more[i].ToString(), more[i + 1]);
                    }
                }
            }
        }

        private void SaveSegments()
        {
            var config = this.ConfigFile;
            if (config != null)
            {
                // Each segment is stored under its position in key order, and the count is written
                // last.
                List<DownloadData> segments = this.downloadDataSegments.Keys.ToList();
                for (int i = 0; i < segments.Count; i++)
                {
                    config.SetSegment(i, segments[i].ToString());
                }

                config.SetSegments(segments.Count);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void UpdateSegment(DownloadData segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }

            var config = this.ConfigFile;
            if (config != null)
            {
                try
                {
                    // The index is the segment's position in key order, the same one SaveSegments
                    // used. An unknown segment is ignored, and write failures are only traced.
                    List<DownloadData> segments = this.downloadDataSegments.Keys.ToList();
                    int segmentIndex = segments.IndexOf(segment);

                    if (segmentIndex >= 0)
                    {
                        config.SetSegment(segmentIndex, segment.ToString());
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool CreateLocalFileStream()
        {
            FileStream tempStream = null;
            try
            {
                using (Interlocked.Exchange(ref this.localFileStream, null))
                {
                }

                // An existing temporary file is reopened with its content kept, so resumed
                // segments continue in it. It is sized to ContentSize only if it is empty.
                string path = this.tempFilePath;
                if (File.Exists(path))
                {
                    tempStream = File.OpenWrite(path);
                    if (tempStream.Length == 0)
                    {
                        tempStream.SetLength(this.ContentSize);
                    }
                }
                else
                {
                    // Without a temporary file, saved segment progress has no data behind it. All
                    // segments are disposed and discarded, and a fresh file is sized to
                    // ContentSize.
                    foreach (var item in this.downloadDataSegments)
                    {
                        item.Key.Dispose();
                    }

                    this.downloadDataSegments.Clear();
                    tempStream = new FileStream(path, FileMode.Create);
                    tempStream.SetLength(this.ContentSize);
                }

                this.localFileStream = tempStream;

                // New segments are split only when none remain, which includes the case where they
                // were discarded just above.
                if (this.downloadDataSegments.Count == 0)
                {
                    this.SplitFileSegment();
                }
            }
            catch (Exception ex)
            {
                // On any failure the stream is closed and false is returned, which StartDownload
                // turns into NotEnoughSpace or Failed.
                MHStackTrace.Instance.Trace(ex);
                using (Interlocked.Exchange(ref this.localFileStream, null))
                {
                }

                if (tempStream != null)
                {
                    tempStream.Close();
                }

                return false;
            }

            return true;
        }

        private void ClearAllSegements()
        {
            // Disposes and forgets every segment; DoRestart calls this while holding SyncObject.
            foreach (var item in this.downloadDataSegments)
            {
                item.Key.Dispose();
            }

            this.downloadDataSegments.Clear();
        }

        protected override void DoStart()
        {
            // A pending size query makes repeated starts do nothing.
            if (this.isGettingContentSize)
            {
                return;
            }

            // A zero size means none has been fetched, so the size query runs first and its
            // handler calls StartDownload. A known size starts the download at once.
            if (this.ContentSize == 0)
            {
                this.isGettingContentSize = true;
                this.contentLength.ContentLengthChanged += this.contentLength_ContentLengthChanged;
                this.contentLength.Start(this.Parameter.ServerPath, this.Parameter.Cookies, this.Parameter.UserName, this.Parameter.Password);
            }
            else
            {
                this.StartDownload();
            }
        }
        protected override void DoRestart()
        {
            // Discards all segments and progress and persists a zero downloaded size. The size is
            // then queried again, so the handler picks the paths and starts over.
            this.contentLength.Stop();
            this.StopAllInProessSegments();
            lock (this.SyncObject)
            {
                this.ClearAllSegements();
            }

            this.UpdateElementValue("State", this.State);
            this.UpdateElementValue("DownloadedSize", 0);

            this.ContentSize = 0;
            this.DownloadedSize = 0;

            this.isGettingContentSize = true;
            this.contentLength.ContentLengthChanged += this.contentLength_ContentLengthChanged;
            this.contentLength.Start(this.Parameter.ServerPath, this.Parameter.Cookies, this.Parameter.UserName, this.Parameter.Password);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop runs first, so an active task reports Stopped and closes its file before
                // its segments and size query are disposed.
                this.Stop();

                foreach (var item in this.downloadDataSegments)
                {
                    item.Key.Dispose();
                }

                this.downloadDataSegments.Clear();
                this.contentLength.Dispose();
                this.contentLength = null;
            }

            base.Dispose(disposing);
        }
    }
}

/*
 * Hold one poll of a remote task: the status, progress, pending count, the call's error, the
 * engine's error response and the output URLs. Constructors that take a status string parse it
 * case-insensitively into Status and fall back to Failed. The subtitle variant adds a list of
 * subtitle entries.
 */
using CymeLix.NET.NativeLayer;
using System;
using System.Collections.Generic;

namespace CymeLix.NET.AI.Task.TaskStatus
{
    public class DefaultTaskStatusResult : ITaskStatusResult
    {
        public int PendingCount { get; set; }
        public int Progress { get; set; }
        public Status Status { get; set; }
        public AINativeWrapper.ERRORRESPONSERESULT EngineError { get; set; }
        /// <summary>
        /// Filled by BaseTask.QueryTaskStatus; SubtitleTask's polling leaves it empty.
        /// </summary>
        public IList<string> OutputUrlList { get; set; } = new List<string>();
        /// <summary>
        /// Every constructor overwrites this default Unknown error.
        /// </summary>
        public AINativeWrapper.Error Error { get; set; } = new AINativeWrapper.Error() { Type = AINativeWrapper.ErrorType.Unknown };

        public DefaultTaskStatusResult(AINativeWrapper.Error error, Status status, int progress, int pendingCount)
        {
            Error = error;
            Status = status;
            Progress = progress;
            PendingCount = pendingCount;
        }

        public DefaultTaskStatusResult(AINativeWrapper.Error error, string strStatus, int progress, int pendingCount)
        {
            Error = error;
            // The parse is case-insensitive, so "done" and "DONE" both give Status.Done, and a
            // name that matches no member gives Failed; Enum.TryParse also accepts numeric
            // strings.
            if (Enum.TryParse(strStatus, true, out Status status))
            {
                Status = status;
            }
            else
            {
                Status = Status.Failed;
            }

            Progress = progress;
            PendingCount = pendingCount;
        }

        public DefaultTaskStatusResult(AINativeWrapper.Error error, AINativeWrapper.ERRORRESPONSERESULT engineError, string strStatus, int progress, int pendingCount)
        {
            Error = error;
            if (Enum.TryParse(strStatus, true, out Status status))
            {
                Status = status;
            }
            else
            {
                Status = Status.Failed;
            }

            Progress = progress;
            PendingCount = pendingCount;
            // Only this constructor sets EngineError; the others leave its default.
            EngineError = engineError;
        }
    }

    public class SubtitleTaskStatusResult : DefaultTaskStatusResult
    {
        /// <summary>
        /// Filled by SubtitleTask.QueryTaskStatus.
        /// </summary>
        public IList<AINativeWrapper.SUBTITLEINFO> SubtitleInfoList { get; set; } = new List<AINativeWrapper.SUBTITLEINFO>();
        
        public SubtitleTaskStatusResult(AINativeWrapper.Error error, Status status, int progress, int pendingCount) : 
            base(error, status, progress, pendingCount) { }

        public SubtitleTaskStatusResult(AINativeWrapper.Error error, AINativeWrapper.ERRORRESPONSERESULT engineError, string strStatus, int progress, int pendingCount) :
            base(error, engineError, strStatus, progress, pendingCount) { }
    }
}

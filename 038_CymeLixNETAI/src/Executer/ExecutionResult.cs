/*
 * Outcome types that the executors return. ExecutionResult holds the result type, the step
 * reached, an optional task error, the engine error and the names of any deprecated APIs met.
 * ImageExecutionResult adds downloaded paths and failed URLs, and SubtitleExecutionResult adds
 * subtitle info. Handlers store these in the context's Result, and the executors rewrap them with
 * the copy constructors.
 */
namespace CymeLix.NET.AI.Executer
{
    using System.Collections.Generic;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public enum ExecutionResultType
    {
        /// <summary>
        /// This is the state of a fresh or reset result produced by Default, not a final outcome.
        /// </summary>
        Running,
        Completed,
        Failed,
        Canceled,
        // Some of a task's outputs were downloaded and some failed; this library's download step
        // reports such a run as Failed.
        PartSuccess,
        /// <summary>
        /// These aliases share values with Completed and Canceled, so comparing against either name
        /// matches the same results.
        /// </summary>
        Success = Completed,
        Cancel = Canceled,
    }

    public class ExecutionResult
    {
        #region Properties
        public ExecutionResultType ResultType { get; private set; }
        /// <summary>
        /// This is true only for Completed (Success); Running, Failed, Canceled and PartSuccess all
        /// give false.
        /// </summary>
        public bool IsSuccessful => ResultType == ExecutionResultType.Completed;
        public Error? InnerAITaskError { get; protected set; }
        public ExecutionStep Step { get; protected set; }
        /// <summary>
        /// This keeps the default struct value unless the four-argument constructor or the copy
        /// constructor sets it.
        /// </summary>
        public ERRORRESPONSERESULT EngineError { get; protected set; } = default(ERRORRESPONSERESULT);
        public bool HasDeprecatedApi => DeprecatedApiList.Count > 0;
        public IList<string> DeprecatedApiList { get; set; } = new List<string>();
        #endregion

        #region Constructors
        public ExecutionResult(ExecutionResultType resultType, ExecutionStep step)
        {
            this.ResultType = resultType;
            this.Step = step;
        }

        public ExecutionResult(ExecutionResultType resultType, ExecutionStep step, Error? innerError) : this(resultType, step)
        {
            this.InnerAITaskError = innerError;
        }

        public ExecutionResult(ExecutionResultType resultType, ExecutionStep step, Error? innerError, ERRORRESPONSERESULT engineError) : this(resultType, step)
        {
            this.InnerAITaskError = innerError;
            this.EngineError = engineError;
        }

        /// <summary>
        /// This copies the type, the step and both errors but not DeprecatedApiList, so a wrapper
        /// starts with an empty list; both executors assign the list in an initializer afterwards.
        /// </summary>
        public ExecutionResult(ExecutionResult result)
        {
            this.ResultType = result.ResultType;
            this.Step = result.Step;
            this.InnerAITaskError = result.InnerAITaskError;
            this.EngineError = result.EngineError;
        }

        /// <summary>
        /// This gives Running with the Pending step by default; TaskContext uses it as its starting
        /// Result and again after PrepareForRetry.
        /// </summary>
        public static ExecutionResult Default(ExecutionStep step = ExecutionStep.Pending)
        {
            return new ExecutionResult(ExecutionResultType.Running,  step);
        }
        #endregion
    }

    public class ImageExecutionResult : ExecutionResult
    {
        public IList<string> DownloadedImagePathList { get; protected set; } = new List<string>();
        public IList<string> FailedImageUrlList { get; protected set; } = new List<string>();

        /// <summary>
        /// A list is stored by reference unless IsNull reports it null, in which case the empty
        /// default list stays. The image executor passes the context's own download lists, so a
        /// later PrepareForRetry, which clears them, empties this result's lists as well.
        /// </summary>
        public ImageExecutionResult(ExecutionResultType resultType, ExecutionStep step, Error? innerError, IList<string> downloadedImagePathList = null, IList<string> failedImageUrlList = null) : base(resultType, step,  innerError)
        {
            if (!downloadedImagePathList.IsNull())
            {
                this.DownloadedImagePathList = downloadedImagePathList;
            }

            if (!failedImageUrlList.IsNull())
            {
                this.FailedImageUrlList = failedImageUrlList;
            }
        }

        public ImageExecutionResult(ExecutionResult result, IList<string> downloadedImagePathList = null, IList<string> failedImageUrlList = null) : base(result)
        {
            if (!downloadedImagePathList.IsNull())
            {
                this.DownloadedImagePathList = downloadedImagePathList;
            }

            if (!failedImageUrlList.IsNull())
            {
                this.FailedImageUrlList = failedImageUrlList;
            }
        }
    }
    public class SubtitleExecutionResult : ExecutionResult
    {
        public IList<SUBTITLEINFO> SubtitleInfoList { set; get; } = new List<SUBTITLEINFO>();

        public SubtitleExecutionResult(ExecutionResultType resultType, ExecutionStep step, IList<SUBTITLEINFO> subtitleInfoList = null) : base(resultType, step)
        {
            if (!subtitleInfoList.IsNull())
            {
                this.SubtitleInfoList = subtitleInfoList;
            }
        }

        public SubtitleExecutionResult(ExecutionResultType resultType, ExecutionStep step, Error? innerError, IList<SUBTITLEINFO> subtitleInfoList = null) : base(resultType, step, innerError)
        {
            if (!subtitleInfoList.IsNull())
            {
                this.SubtitleInfoList = subtitleInfoList;
            }
        }

        public SubtitleExecutionResult(ExecutionResultType resultType, ExecutionStep step, Error? innerError, ERRORRESPONSERESULT engineError, IList<SUBTITLEINFO> subtitleInfoList = null) : base(resultType, step, innerError, engineError)
        {
            if (!subtitleInfoList.IsNull())
            {
                this.SubtitleInfoList = subtitleInfoList;
            }
        }

        /// <summary>
        /// The empty default list is kept when no subtitle list is given, which is how a
        /// non-subtitle result gets wrapped.
        /// </summary>
        public SubtitleExecutionResult(ExecutionResult result, IList<SUBTITLEINFO> subtitleInfoList = null) : base(result)
        {
            if (!subtitleInfoList.IsNull())
            {
                this.SubtitleInfoList = subtitleInfoList;
            }
        }
    }
}

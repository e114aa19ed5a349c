/*
 * State that every handler shares through one context object: the callbacks to the executor, the
 * HTTP proxy, the cancellation source, the current step and the result so far.
 */
namespace CymeLix.NET.AI.Handler.Context
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using CymeLix.NET.AI.Executer;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public interface IHandlerContext
    {
        public EventHandler<ExecuterEventArgs> StepChangedCallback { get; set; }
        public EventHandler<TaskStatusEventArgs> TaskStatusChangedCallback { get; set; }

        public EllemexAPI_HttpProgressCallback ProgressCallback { get; set; }
        /// <summary>
        /// The polling loops read this limit; TaskContext fixes it at 3.
        /// </summary>
        public int HttpRequestRetryCount { get; }
        public ExecutionStep Step { get; set; }
        public HttpClientProxy HttpClientProxy { get;}
        public CancellationTokenSource CancellationTokenSource { get;}
        public ExecutionResult Result { get; set; }

        public IList<string> DeprecatedApiList { get; set; }
    }
}

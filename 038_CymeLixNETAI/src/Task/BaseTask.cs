/*
 * Wraps a native task handle. Subclass constructors create the handle from the client id and token
 * headers, Execute starts the task and records its TaskId, QueryTaskStatus polls it, and Dispose
 * destroys it. Execute, Cancel and QueryTaskStatus all act on _taskHandle, so they need a subclass
 * to have set it.
 */
using CymeLix.NET.AI.Task.TaskStatus;
using CymeLix.NET.NativeLayer;
using CymeLix.NET.Utils;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using TaskStatus = CymeLix.NET.AI.Task.TaskStatus.Status;

namespace CymeLix.NET.AI.Task
{
    public class BaseTask : IDisposable
    {
        public enum TaskGroup
        {
            General,
            RemoveBackground,
            Restoration,
            Subtitle
        }

        public string TaskId { get; protected set; } = string.Empty;

        protected string _clientId;
        protected string _token;
        protected DEFAULTREQUESTHEADERS _headers;

        protected TaskGroup _taskGroup;
        protected bool _alreadyDisposed = false;
        /// <summary>
        /// Stays zero in BaseTask itself; each subclass constructor assigns it from a native create
        /// call.
        /// </summary>
        protected IntPtr _taskHandle = IntPtr.Zero;

        public BaseTask(string clientId, string token)
        {
            _clientId = clientId;
            _token = token;
            _headers.ClientId = _clientId;
            _headers.Token = _token;
        }

        public virtual Error Execute()
        {
            Utility.CheckIfPtrInvalid(_taskHandle, "BaseTask Handler");

            Error error = new Error();
            IntPtr taskId = EllemexAI_ExecuteTask(_taskHandle, ref error);

            // The native call returns the id as a UTF-16 string pointer.
            TaskId = Marshal.PtrToStringUni(taskId);

            return error;
        }

        public async System.Threading.Tasks.Task<Error> ExecuteAsync()
        {
            // Runs the blocking native Execute on the thread pool.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return Execute();
            });
        }

        public virtual bool Cancel()
        {
            return EllemexAI_CancelTask(_taskHandle);
        }

        public virtual ITaskStatusResult QueryTaskStatus()
        {
            QUERYTASKSTATUSRESPONSE queryResult = new QUERYTASKSTATUSRESPONSE();

            Error error = new Error();
            EllemexAI_QueryTaskStatus(_taskHandle, ref error, ref queryResult);

            DefaultTaskStatusResult taskStatus = new DefaultTaskStatusResult(
                    error,
                    queryResult.EngineError,
                    queryResult.Status,
                    queryResult.Progress,
                    queryResult.PendingCount);

            for (int i = 0; i < queryResult.OutputUrlArraySize; i++)
            {
                // Entry i is a string pointer at byte offset i * IntPtr.Size, e.g. offset 16 for
                // the third URL in a 64-bit process.
                string outputUrl = Marshal.PtrToStringUni(Marshal.ReadIntPtr(queryResult.OutputUrlArray, (i * IntPtr.Size)));
                taskStatus.OutputUrlList.Add(outputUrl);
            }

            // Freed only after every string has been copied into managed memory.
            CommonNativeWrapper.EllemexAPI_Helper_FreeStringArray(
                queryResult.OutputUrlArray,
                queryResult.OutputUrlArraySize);

            return taskStatus;
        }

        protected void DestroyTaskHandle()
        {
            EllemexAI_DestroyTask(_taskHandle);
            _taskHandle = IntPtr.Zero;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Guards against destroying the handle twice on repeated Dispose calls.
            if (_alreadyDisposed)
            {
                return;
            }

            // Also runs from the finalizer, because the native handle is unmanaged whether or not
            // isDisposing is true.
            DestroyTaskHandle();

            _alreadyDisposed = true;
        }

        ~BaseTask()
        {
            Dispose(false);
        }
    }
}

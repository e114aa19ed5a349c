/*
 * Runs frame-retrieval work on one background worker thread behind a lazily created singleton.
 * Callers queue RetrievingTasks through RetrieveFrame, or grabber releases through
 * ReleaseGrabberOnWorker, while holding _taskLock, and then signal _manualResetEvent. The worker
 * waits on that event and on the player-closing event, then takes queued tasks before any release
 * requests. For each task it initializes the grabber and assigns every AssetFrame a FrameSource,
 * which fires that frame's events on the worker thread. When both queues are empty, the worker
 * marks all work finished and closes the gate again.
 */
using System;
using System.Security.Permissions;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading.Tasks;
using DorleRex.ViewModels;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    public sealed class FrameManager : IDisposable
    {
        #region fields

        /// <summary>
        /// A single static lock guards both queues and every change to the pending and finished
        /// flags, on both the caller threads and the worker thread.
        /// </summary>
        private static readonly object _taskLock = new object();
        List<RetrievingTask> _taskQueue = new List<RetrievingTask>();
        Queue<ReleaseRequest> _releaseQueue = new Queue<ReleaseRequest>();

        /// <summary>
        /// Work gate. It starts unsignaled, so the worker blocks until the first request; it is set
        /// when work is queued and reset by the worker once both queues are empty.
        /// </summary>
        ManualResetEvent _manualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Holds the id of a task the worker has already taken. GetFrameThumbnail compares it
        /// before each frame and stops that task's loop on a match.
        /// </summary>
        private volatile int _cancelledTask = 0;

        private volatile bool _running = true;
        private volatile bool _allTaskFinished = true;
        /// <summary>
        /// While this is true, RetrieveFrame refuses new tasks. That lets the task queue drain so a
        /// queued release can run.
        /// </summary>
        private volatile bool _isReleasePending = false;
        /// <summary>
        /// Starts signaled, so the worker runs unless PauseWorkThreadForClosingPlayer has reset it.
        /// </summary>
        private ManualResetEvent _playerClosingResetEvent = new ManualResetEvent(true);

        Dispatcher _uiDispatcher = Dispatcher.CurrentDispatcher;
        CacheStorage _cacheStorage = new CacheStorage();

        private static FrameManager _frameManager = null;
        #endregion

        #region public properties

        /// <summary>
        /// 
        /// </summary>
        public static FrameManager Instance
        {
            get
            {
                // The first access creates the manager and starts its worker thread through
                // Initialize.
                if (_frameManager == null)
                {
                    _frameManager = new FrameManager();
                    _frameManager.Initialize();
                }
                return _frameManager;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="frameGrabber"></param>
        /// <param name="frame"></param>
        /// <returns></returns>
        public int RetrieveFrame(
            FrameGrabber frameGrabber,
            AssetFrame frame
            )
        {
            if (frameGrabber == null)
            {
                throw new ArgumentNullException("frameGrabber");
            }

            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            // Wraps the single frame in a list so it takes the same validation path and becomes a
            // one-frame task.
            List<AssetFrame> frames = new List<AssetFrame>();
            frames.Add(frame);

            return RetrieveFrame(frameGrabber, frames);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="frameGrabber"></param>
        /// <param name="frames"></param>
        /// <returns></returns>
        public int RetrieveFrame(
            FrameGrabber frameGrabber,
            List<AssetFrame> frames
            )
        {
            if (frameGrabber == null)
            {
                throw new ArgumentNullException("frameGrabber");
            }

            if (frames == null)
            {
                throw new ArgumentNullException("frames");
            }

            if (frames.Count == 0)
            {
                throw new ArgumentException("No frame to retrieve.",
                    "frames");
            }

            RetrievingTask task =
                new RetrievingTask(frameGrabber, frames);

            // The worker resets the gate while holding this same lock, after it finds both queues
            // empty. Adding and signaling inside the lock therefore means a newly queued task
            // cannot be missed.
            lock (_taskLock)
            {
                // While a release is pending, the task is disposed unrun and -1 is returned, so
                // callers must treat -1 as rejected.
                if (_isReleasePending)
                {
                    task.Dispose();
                    return -1;
                }

                _taskQueue.Add(task);
                _allTaskFinished = false;
                StartWorkThread();
            }

            // The returned id is the value CancelTask expects.
            return task.Id;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="taskId"></param>
        public void CancelTask(int taskId)
        {
            // A task still in the queue is simply removed and never runs. If no queued task
            // matches, the id is recorded so the worker stops that task before its next frame.
            lock (_taskLock)
            {
                for (int index = 0; index < _taskQueue.Count; index++)
                {
                    if (_taskQueue[index].Id == taskId)
                    {
                        _taskQueue.RemoveAt(index);
                        return;
                    }
                }
            }

            _cancelledTask = taskId;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsAllTaskFinished()
        {
            // Read without the lock; the field is volatile, and it is true only when both the task
            // queue and the release queue were empty at the worker's last check.
            return _allTaskFinished;
        }

        /// <summary>
        /// Blocks the caller until the worker has released the grabber or the timeout passes. The
        /// worker prefers tasks, so the release runs only after the task queue is empty. Returns
        /// false on a timeout or when the release threw. On a timeout the request stays queued and
        /// will still run later.
        /// </summary>
        public bool ReleaseGrabberOnWorker(FrameGrabber frameGrabber, int timeoutMilliseconds = 10000)
        {
            if (frameGrabber == null)
            {
                throw new ArgumentNullException("frameGrabber");
            }

            // The worker completes this in ProcessReleaseRequest's finally block; its result is
            // true only if the release did not throw.
            var completionSource = new TaskCompletionSource<bool>();
            ReleaseRequest request = null;

            lock (_taskLock)
            {
                request = new ReleaseRequest(frameGrabber, completionSource);
                _releaseQueue.Enqueue(request);
                _isReleasePending = true;
                _allTaskFinished = false;
                StartWorkThread();
            }

            if (completionSource.Task.Wait(timeoutMilliseconds))
            {
                return completionSource.Task.Result;
            }

            MHStackTrace.Instance.TraceMessage("FrameManager.ReleaseGrabberOnWorker timed out after {0}ms.", timeoutMilliseconds);
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        public void CancelAllTask()
        {
            // Only tasks still waiting are dropped. A task the worker is already processing keeps
            // running, and _cancelledTask is left as it is.
            lock (_taskLock)
            {
                _taskQueue.Clear();
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// 
        /// </summary>
        private void Initialize()
        {
            _allTaskFinished = true;
            // The worker is a background thread, so it does not keep the process alive, and it
            // runs in the MTA at the lowest priority.
            Thread thread = new Thread(this.ThreadProc);
            thread.SetApartmentState(ApartmentState.MTA);
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.Lowest;
            thread.Start();
        }

        /// <summary>
        /// 
        /// </summary>
        private void ThreadProc()
        {
            while (_running)
            {
                // Two gates in order: first wait for queued work, then wait until player closing
                // is not holding the worker.
                _manualResetEvent.WaitOne();

                _playerClosingResetEvent.WaitOne();

                RetrievingTask task = null;
                ReleaseRequest releaseRequest = null;
                lock (_taskLock)
                {
                    // Tasks always win over release requests. A release is taken only in an
                    // iteration where the task queue is empty.
                    if (_taskQueue.Count > 0)
                    {
                        _allTaskFinished = false;
                        task = _taskQueue[0];
                        _taskQueue.RemoveAt(0);
                    }
                    else if (_releaseQueue.Count > 0)
                    {
                        _allTaskFinished = false;
                        releaseRequest = _releaseQueue.Dequeue();
                    }
                    else
                    {
                        // Both queues are empty, so pending and finished are settled and the gate
                        // is reset under the lock. The next iteration then blocks at the first
                        // WaitOne.
                        _allTaskFinished = true;
                        _isReleasePending = false;

                        PauseWorkThread();
                        continue;
                    }
                }

                if (task != null)
                {
                    GetFrameThumbnail(task);
                    // The task is disposed after processing whether it finished, was cancelled or
                    // failed.
                    task.Dispose();
                }
                else if (releaseRequest != null)
                {
                    ProcessReleaseRequest(releaseRequest);
                }

                lock (_taskLock)
                {
                    // After each unit of work, both flags are recomputed from the queues, so a
                    // release added meanwhile keeps new tasks blocked.
                    _isReleasePending = _releaseQueue.Count > 0;
                    if (_taskQueue.Count == 0 && _releaseQueue.Count == 0)
                    {
                        _allTaskFinished = true;
                    }
                }
            }
        }

        private void ProcessReleaseRequest(ReleaseRequest releaseRequest)
        {
            bool result = false;
            try
            {
                // A MediaFileGrabber gets ReleaseGrabber and is not disposed here; any other
                // grabber is disposed.
                if (releaseRequest.FrameGrabber is MediaFileGrabber mediaGrabber)
                {
                    mediaGrabber.ReleaseGrabber();
                }
                else
                {
                    releaseRequest.FrameGrabber.Dispose();
                }
                result = true;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.TraceMessage("FrameManager.ProcessReleaseRequest failed.");
                MHStackTrace.Instance.TraceMessage(exception.Message);
            }
            finally
            {
                // Completing in finally means a waiting caller always receives a result, false if
                // the release threw.
                releaseRequest.CompletionSource.TrySetResult(result);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void GetFrameThumbnail(RetrievingTask task)
        {
            if (task.FrameCount == 0)
            {
                return;
            }

            try
            {
                FrameGrabber frameGrabber = task.FrameGrabber;
                if (task.FrameCount == 0)
                {
                    return;
                }

                // The first MoveToNextFrame after the reset lands on the first frame, whose target
                // size initializes the grabber once for the whole task. The second reset makes the
                // loop below start again from that first frame.
                task.ResetCurrentIndex();
                task.MoveToNextFrame();

                frameGrabber.Initialize(task.CurrentFrame.TargetSize.Width,
                    task.CurrentFrame.TargetSize.Height,
                    task.FrameGrabber.WithEffects);

                task.ResetCurrentIndex();

                // The loop ends when the frames run out or this task's id equals _cancelledTask.
                // Each assignment fires RetrieveCompleted or RetrieveFailed on this worker thread,
                // so handlers that touch the UI must marshal themselves.
                while (task.MoveToNextFrame() && _cancelledTask != task.Id)
                {
                    task.CurrentFrame.FrameSource = frameGrabber.GrabToCache(task.CurrentFrame.Position);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and ends the task early; frames after the failing one
                // are left without a FrameSource.
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceId"></param>
        /// <param name="frame"></param>
        private void AddToCacheStorage(string sourceId, AssetFrame frame)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        private void StartWorkThread()
        {
            _manualResetEvent.Set();
        }


        /// <summary>
        /// 
        /// </summary>
        private void PauseWorkThread()
        {
            _manualResetEvent.Reset();
        }

        /// <summary>
        /// 
        /// </summary>
        public void PauseWorkThreadForClosingPlayer()
        {
            // The worker blocks at its second WaitOne before its next unit of work; a unit already
            // running is not interrupted.
            _playerClosingResetEvent.Reset();
        }

        /// <summary>
        /// 
        /// </summary>
        public void StartWorkThreadForClosingPlayer()
        {
            _playerClosingResetEvent.Set();
        }
        #endregion

        #region IDisposable Members

        bool disposed;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing. Only an explicit Dispose closes
            // the work-gate event; the finalizer path closes nothing.
            if (!this.disposed)
            {
                this.disposed = true;

                if (disposing)
                {
                    _manualResetEvent.Close();
                }
            }
        }

        #endregion

        #region destructors

        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            // Runs even on repeated calls, and the worker loop exits the next time it checks
            // _running.
            _running = false;
        }

        ~FrameManager()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Carries one grabber to release on the worker, together with the completion source the
        /// waiting caller blocks on.
        /// </summary>
        private sealed class ReleaseRequest
        {
            public ReleaseRequest(FrameGrabber frameGrabber, TaskCompletionSource<bool> completionSource)
            {
                FrameGrabber = frameGrabber;
                CompletionSource = completionSource;
            }

            public FrameGrabber FrameGrabber { get; private set; }

            public TaskCompletionSource<bool> CompletionSource { get; private set; }
        }
    }
}

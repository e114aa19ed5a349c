using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Face detection coordinator.
    /// </summary>
    internal sealed class FaceDetector
    {
        #region Fields(6)

        private TaskDispatcher dispatcher;
        private object calcSync = new object();
        /// <summary>
        /// -1 means no detection run is being counted. Any value of 0 or more means counting has
        /// started.
        /// </summary>
        private long undetectedFileNumber = -1;
        private long detectedFileNumber;
        private DateTime startTime;

        #endregion Fields

        #region Constructors(1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FaceDetector"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        internal FaceDetector(TaskDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.dispatcher = dispatcher;
            dispatcher.TaskStateChanged += Dispatcher_TaskStateChanged;
            dispatcher.Finished += Dispatcher_Finished;
        }

        /// <summary>
        /// Only detect and force-detect tasks are relayed, and both are cast to DetectTaskBase.
        /// </summary>
        private void Dispatcher_TaskStateChanged(object sender, TaskStateChangedEventArgs e)
        {
            if (e.Task == null || (e.Task.Type != TaskType.DetectFace && e.Task.Type != TaskType.ForceDetectFace))
            {
                return;
            }
            
            var syncTask = e.Task as DetectTaskBase;
            if (e.IsStarted)
            {
                syncTask.FaceDetected += Task_FaceDetected;
                syncTask.FaceDetecting += Task_FaceDetecting;
                syncTask.DetectProcessing += Task_DetectProcessing;
            }
            else
            {
                syncTask.FaceDetected -= Task_FaceDetected;
                syncTask.FaceDetecting -= Task_FaceDetecting;
                syncTask.DetectProcessing -= Task_DetectProcessing;
                // A stopped task is also detached from DetectCanceled.
                syncTask.ClearEvent(this);
            }            
        }

        #endregion Constructors

        #region Methods(8)

        // Public Methods (2) 

        #region Methods

        /// <summary>
        /// Occurs when [face detected].
        /// </summary>
        public event EventHandler<FaceDetectedEventArgs> FaceDetected;
        #endregion Methods

        #region Methods

        /// <summary>
        /// Occurs when [detect canceled].
        /// </summary>
        internal event EventHandler<DetectCanceledEventArgs> DetectCanceled;

        /// <summary>
        /// Occurs when [detect progress changed].
        /// </summary>
        internal event EventHandler<FaceDetectProgressChangedEventArgs> DetectProgressChanged;

        /// <summary>
        /// Upgrades the faces.
        /// </summary>
        /// <returns>The upgrade task.</returns>
        internal UpgradeFaceFIRTask UpgradeFaces()
        {
            var upgradeFIRTask = new UpgradeFaceFIRTask(this);
            if (dispatcher != null)
            {
                dispatcher.AddTask(upgradeFIRTask);
            }

            return upgradeFIRTask;
        }

        /// <summary>
        /// Detects the faces.
        /// </summary>
        internal void DetectFaces()
        {
            var task = new DetectFaceTask(this);
            // A task the dispatcher refuses is disposed here.
            if (dispatcher != null && !dispatcher.TryAddTaskWithCheck(task))
            {
                task.Dispose();
            }
        }

        /// <summary>
        /// Forces the detect face.
        /// </summary>
        /// <param name="photoKey">The photoKey.</param>
        /// <returns></returns>
        internal void ForceDetectFace(long photoKey, bool shouldRestartDetecting)
        {
            var task = new ForceDetectFaceTask(this, photoKey, shouldRestartDetecting);
            if (dispatcher != null)
            {
                dispatcher.AddTask(task);
            }
        }

        /// <summary>
        /// Cancels the detect.
        /// </summary>
        /// <param name="photoKeys">The photoKeys.</param>
        internal void CancelDetect(IEnumerable<long> photoKeys)
        {
            if (photoKeys == null)
            {
                return;
            }
            // Keys are copied into a new list, so later changes to the caller's sequence do not
            // reach handlers. The sender is null.
            DetectCanceled?.Invoke(null, new DetectCanceledEventArgs { CanceledPhotoKeys = new List<long>(photoKeys) });
        }        

        /// <summary>
        /// Task_s the detect in process.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DetectInProgressEventArgs"/> instance containing the event data.</param>
        private void Task_DetectProcessing(object sender, DetectInProgressEventArgs e)
        {
            // Zero counts are ignored, so an empty query never starts a run.
            if (e != null && e.UndetectedFileCount > 0)
            {
                lock (calcSync)
                {
                    // -1 means not started yet
                    if (undetectedFileNumber == -1)
                    {
                        // start
                        undetectedFileNumber = 0;
                        // The start time is taken only on the first report of a run.
                        startTime = DateTime.Now;
                        var handler = DetectProgressChanged;
                        if (handler != null)
                        {
                            handler(null, new FaceDetectProgressChangedEventArgs { RemainingTime = TimeSpan.Zero, DetectedFileNumber = detectedFileNumber, UndetectedFileNumber = undetectedFileNumber });
                        }
                    }

                    // Every later query overwrites the remaining count with its fresh backlog
                    // total.
                    undetectedFileNumber = e.UndetectedFileCount;
                }
            }
        }

        /// <summary>
        /// Dispatcher_s the finished.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Dispatcher_Finished(object sender, EventArgs e)
        {
            lock (calcSync)
            {
                // The dispatcher finishing returns to the not-started state. startTime is set
                // again on the next start.
                undetectedFileNumber = -1;
                detectedFileNumber = 0;
            }
        }

        /// <summary>
        /// Task_s the face detecting.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FaceDetectedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Task_FaceDetecting(object sender, FaceDetectedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            lock (calcSync)
            {
                // Nothing is counted before the first progress report of a run.
                if (undetectedFileNumber >= 0)
                {
                    undetectedFileNumber--;
                    detectedFileNumber++;
                    // Falls back to one second if the estimate cannot be computed.
                    var remainingTime = TimeSpan.FromSeconds(1);
                    try
                    {
                        if (detectedFileNumber > 0)
                        {
                            // The estimate is elapsed time scaled by remaining over done, plus 5
                            // s. For example, 60 s elapsed with 30 done and 90 left gives 60 * 3 +
                            // 5 = 185 s.
                            remainingTime = TimeSpan.FromSeconds(((DateTime.Now - startTime).TotalSeconds) * ((double)undetectedFileNumber / detectedFileNumber) + 5);
                        }
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.Trace(exception);
                        remainingTime = TimeSpan.FromSeconds(1);
				    }

                    var handler = DetectProgressChanged;
                    if (handler != null)
                    {
                        // The handler runs while calcSync is held.
                        handler(null, new FaceDetectProgressChangedEventArgs {RemainingTime = remainingTime, DetectedFileNumber = detectedFileNumber, UndetectedFileNumber = undetectedFileNumber });
                    }
                }
            }
        }

        /// <summary>
        /// Task_s the face detected.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FaceDetectedEventArgs"/> instance containing the event data.</param>
        private void Task_FaceDetected(object sender, FaceDetectedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            var handler = FaceDetected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Clears the event.
        /// </summary>
        internal void ClearEvent()
        {
            dispatcher.TaskStateChanged -= Dispatcher_TaskStateChanged;
            dispatcher.Finished -= Dispatcher_Finished;
        }

        #endregion Methods
        #endregion Methods
    }
}

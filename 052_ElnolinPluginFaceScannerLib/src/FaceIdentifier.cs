/*
 * Passes the results of face identification tasks on to listeners of FaceIdentified. The
 * constructor watches the dispatcher's TaskStateChanged event. That handler hooks an
 * IdentifyFaceTask when it starts and unhooks it when it stops, and Task_FaceIdentified raises the
 * event again with this object as sender. IdentifyFaces only queues a new task, and ClearEvent
 * detaches from the dispatcher.
 */
using System;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Face identification coordinator.
    /// </summary>
    internal sealed class FaceIdentifier
    {
        #region Fields(6)

        private TaskDispatcher dispatcher;

        #endregion Fields

        #region Constructors(1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FaceIdentifier"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        internal FaceIdentifier(TaskDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.dispatcher = dispatcher;
            dispatcher.TaskStateChanged += Dispatcher_TaskStateChanged;
        }

        private void Dispatcher_TaskStateChanged(object sender, TaskStateChangedEventArgs e)
        {
            // Every dispatcher task raises this event, so tasks of any other type are skipped.
            if (e.Task == null || e.Task.Type != TaskType.IdentifyFace)
            {
                return;
            }
            var identifyFaceTask = e.Task as IdentifyFaceTask;
            if (e.IsStarted)
            {
                // The task is hooked only between start and stop, so a finished task does not hold
                // this object's handler.
                identifyFaceTask.FaceIdentified += Task_FaceIdentified;
            }
            else
            {
                identifyFaceTask.FaceIdentified -= Task_FaceIdentified;
            }
        }

        #endregion Constructors

        #region Methods(4)

        // Public Methods (2) 

        /// <summary>
        /// Occurs when [face identified].
        /// </summary>
        public event EventHandler<FaceIdentifiedEventArgs> FaceIdentified;

        /// <summary>
        /// Identifys the faces.
        /// </summary>
        internal void IdentifyFaces(bool isForce)
        {
            // The task is only queued here; its results arrive later through the handler above.
            var task = new IdentifyFaceTask(isForce);
            if (dispatcher != null)
            {
                dispatcher.AddTask(task);
            }
        }

        /// <summary>
        /// Identifys the faces.
        /// </summary>
        internal void IdentifyFaces()
        {
            // Runs identification without forcing it.
            IdentifyFaces(false);
        }

        private void Task_FaceIdentified(object sender, FaceIdentifiedEventArgs e)
        {
            var handler = FaceIdentified;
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
            // After this call the identifier no longer follows task state changes, so later
            // identify tasks are not hooked.
            dispatcher.TaskStateChanged -= Dispatcher_TaskStateChanged;
        }

        #endregion Methods
    }
}

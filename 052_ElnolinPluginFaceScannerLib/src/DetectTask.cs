using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// event args of detect canceled.
    /// </summary>
    internal class DetectCanceledEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the canceled photo keys.
        /// </summary>
        /// <value>The canceled PhotoKeys.</value>
        public IList<long> CanceledPhotoKeys { get; set; }
    }

    /// <summary>
    /// event args of image detection in process.
    /// </summary>
    internal class DetectInProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the undetected count.
        /// </summary>
        /// <value>The undetected count.</value>
        public long UndetectedFileCount { get; set; }
    }

    /// <summary>
    /// Base for detection tasks. It listens for cancel requests from the detector and raises face
    /// and progress events to it.
    /// </summary>
    internal abstract class DetectTaskBase : BaseTask
    {
        #region Methods(4)

        // Public Methods (1) 

        /// <summary>
        /// Occurs when [face detected].
        /// </summary>
        public event EventHandler<FaceDetectedEventArgs> FaceDetected;

        /// <summary>
        /// Occurs when [detect processing].
        /// </summary>
        public event EventHandler<DetectInProgressEventArgs> DetectProcessing;

        internal DetectTaskBase(FaceDetector detector, TaskPriority priority, TaskType type)
            : base(type, priority)
        {
            // The subscription stays until ClearEvent, which FaceDetector calls when the task
            // stops.
            detector.DetectCanceled += Detector_DetectCanceled;
        }

        #endregion Methods

        #region Methods

        /// <summary>
        /// Called when [face detected].
        /// </summary>
        /// <param name="args">The <see cref="FaceDetectedEventArgs"/> instance containing the event data.</param>
        protected void ReportFaceDetected(FaceDetectedEventArgs args)
        {
            var handler = FaceDetected;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Called when [face detecting].
        /// </summary>
        /// <param name="args">The <see cref="FaceDetectedEventArgs"/> instance containing the event data.</param>
        protected void ReportFaceDetecting(FaceDetectedEventArgs args)
        {
            // FaceDetecting fires per photo as soon as a worker finishes it. FaceDetected fires
            // per batch.
            var handler = FaceDetecting;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Occurs when [face detecting].
        /// </summary>
        public event EventHandler<FaceDetectedEventArgs> FaceDetecting;

        // Protected Methods (2) 

        /// <summary>
        /// Called when [detect in process].
        /// </summary>
        /// <param name="args">The <see cref="DetectInProgressEventArgs"/> instance containing the event data.</param>
        protected void ReportDetectInProgress(DetectInProgressEventArgs args)
        {
            var handler = DetectProcessing;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Called only with a non-empty key list.
        /// </summary>
        protected abstract void OnDetectCanceled(IEnumerable<long> canceledPhotoKeys);

        // Internal Methods (2) 

        /// <summary>
        /// Detector_s the detect canceled.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DetectCanceledEventArgs"/> instance containing the event data.</param>
        private void Detector_DetectCanceled(object sender, DetectCanceledEventArgs e)
        {
            // Null args and empty key lists are ignored.
            if (e == null || e.CanceledPhotoKeys.Count <= 0)
            {
                return;
            }

            OnDetectCanceled(e.CanceledPhotoKeys);
        }

        /// <summary>
        /// Clears the event.
        /// </summary>
        /// <param name="detector">The detector.</param>
        internal void ClearEvent(FaceDetector detector)
        {
            detector.DetectCanceled -= Detector_DetectCanceled;
        }

        #endregion Methods
    }
}

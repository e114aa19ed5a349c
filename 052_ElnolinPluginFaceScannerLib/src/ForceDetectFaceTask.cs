using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Task detecting the faces of one photo at once, at the user's request.
    /// </summary>
    internal sealed class ForceDetectFaceTask : DetectTaskBase
    {
        private readonly FaceDetector detector;
        private readonly long photoKey;
        private readonly bool shouldRestartDetecting;
        private volatile bool isCanceled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ForceDetectFaceTask"/> class.
        /// </summary>
        /// <param name="detector">The detector.</param>
        /// <param name="photoKey">The key of the photo.</param>
        /// <param name="shouldRestartDetecting">Whether the detection of the library goes on afterwards.</param>
        internal ForceDetectFaceTask(FaceDetector detector, long photoKey, bool shouldRestartDetecting)
            : base(detector, TaskPriority.Highest, TaskType.ForceDetectFace)
        {
            this.detector = detector;
            this.photoKey = photoKey;
            this.shouldRestartDetecting = shouldRestartDetecting;
        }

        internal override bool ShouldStartImmediately
        {
            get { return true; }
        }

        /// <summary>
        /// Detects the faces of the photo, post-processes them and reports them as forced.
        /// </summary>
        /// <returns>Always false: the task is done in one chunk.</returns>
        protected override bool ProcessChunk()
        {
            var photo = new Photo { PhotoKey = photoKey };
            TaskDispatcher.LibraryAdapter.Invoke(mediaLibrary =>
            {
                photo.PhotoEntity = mediaLibrary.Entities.File.Where(file => file.PKFile == photoKey).FirstOrDefault();
            });

            FaceDetectedEventArgs result = null;
            var impl = FaceScanner.Instance.Implementor;
            if (impl != null && photo.PhotoEntity != null && !isCanceled && !string.IsNullOrEmpty(photo.PhotoPath) && File.Exists(photo.PhotoPath))
            {
                EventHandler<FaceDetectedEventArgs> handler = (sender, e) =>
                {
                    if (e.BasePhoto == photo)
                    {
                        result = e;
                    }
                };
                impl.FaceDetected += handler;
                try
                {
                    impl.FindFacesFromPhotos(photo, StopCallback);
                }
                finally
                {
                    impl.FaceDetected -= handler;
                }
            }

            if (result == null)
            {
                // The photo could not be detected: it is reported as canceled with no faces.
                photo.IsCanceled = true;
                result = new FaceDetectedEventArgs { BasePhoto = photo };
            }

            result.BasePhoto.IsCanceled = result.BasePhoto.IsCanceled || isCanceled || StopCallback();
            result = new DetectFacePostProcess(result, StopCallback).Result;
            result.IsForce = true;
            ReportFaceDetecting(result);
            ReportFaceDetected(result);
            if (shouldRestartDetecting)
            {
                detector.DetectFaces();
            }

            return false;
        }

        /// <summary>
        /// Cancels the detection when the photo is among the canceled ones.
        /// </summary>
        protected override void OnDetectCanceled(IEnumerable<long> canceledPhotoKeys)
        {
            if (canceledPhotoKeys.Contains(photoKey))
            {
                isCanceled = true;
            }
        }
    }
}

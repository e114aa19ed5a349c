/*
 * Finds library photos whose faces are not yet detected and runs detection on them in batches, one
 * step per ProcessChunk call. The next step is held in activeSubTask. QueryImages reads a batch on
 * the media library's dispatcher, splits HEIC photos from the others, removes streams of deleted
 * faces and starts the worker set. DetectFace then polls until the workers finish, reports the
 * buffered results, and either starts the HEIC batch on one core or goes back to QueryImages. Each
 * worker walks its share of photos and hands every result to DetectFaceWorker_FaceDetected, which
 * post-processes it and buffers it in processedResults under a lock. A deferred flush of
 * FaceThumbnailProvider is held for each batch, and task state changes suspend or resume the
 * workers.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Helper;
using Ellemex.Library.Modularity;
using Ellemex.Library.WebRes;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Task detecting faces in photos of the media library database.
    /// </summary>
    internal sealed class DetectFaceTask : DetectTaskBase
    {
        #region Fields(4)

        private const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 0x00400000;
        /// <summary>
        /// The step ProcessChunk runs next: QueryImages, DetectFace, or null, which ends the task.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Created once and reset for every batch, so its factory builds workers that must be
        /// detached from this task before the next Reset; Dispose sets it to null.
        /// </summary>
        private MulticoreWorkerSet<Photo> multicoreWorkerSet;

        /// <summary>
        /// Written by DetectFaceWorker_FaceDetected and drained by DetectFace, both while holding a
        /// lock on this list.
        /// </summary>
        private List<FaceDetectedEventArgs> processedResults = new List<FaceDetectedEventArgs>();
        /// <summary>
        /// Handle from FaceThumbnailProvider.DeferFlush for the batch now running; disposing it
        /// ends the deferral, and each place that does so also sets it to null.
        /// </summary>
        private IDisposable deferFlushFaceThumbnailProvider;

        private IList<Photo> heicPhotos;
        private IList<Photo> normalPhotos;
        /// <summary>
        /// True while the current worker run is the HEIC batch, so DetectFace does not start that
        /// batch a second time.
        /// </summary>
        private bool processingHeic;

        /// <summary>
        /// Photos with no entity or no extension count as non-HEIC and go into normalPhotos; the
        /// comparison ignores case, so ".HEIC" also matches.
        /// </summary>
        static bool IsHeic(Photo photo)
        {
            if(null == photo || null == photo.PhotoEntity || string.IsNullOrEmpty(photo.PhotoEntity.Extension))
                return false;

            return photo.PhotoEntity.Extension.Equals(".heic", StringComparison.OrdinalIgnoreCase);
        }
        #endregion Fields

        #region Methods(11)

        // Public Methods (2) 

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="DetectFaceTask"/> class.
        /// </summary>
        /// <param name="detector">The detector.</param>
        internal DetectFaceTask(FaceDetector detector)
            : base(detector, TaskPriority.AboveNormal, TaskType.DetectFace)
        {
            activeSubTask = QueryImages;
            StateChanged += self_StateChanged;
            // For each worker the set creates, the factory hooks FaceDetected to this task;
            // QueryImages and Dispose unhook it again.
            multicoreWorkerSet = new MulticoreWorkerSet<Photo>(null, CommonSettings.Instance.IsMulticoreSupport,
                (items) =>
                    {
                        var worker = new DetectFaceWorker(items, StopCallback);
                        worker.FaceDetected += DetectFaceWorker_FaceDetected;
                        return worker;
                    });
        }

        /// <summary>
        /// Process a task each time.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            // An exception is traced and swallowed without changing activeSubTask, so the same
            // step runs again on the next chunk.
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask.Invoke();
                }
            }
            catch(Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }

            // True keeps the task scheduled; it turns false only when a step sets activeSubTask to
            // null.
            return activeSubTask != null;
        }

        #endregion Methods

        #region Methods

        /// <summary>
        /// Queries the images whose faces have not been detected yet.
        /// </summary>
        private void QueryImages()
        {
            // query photoList
            string mediaKindString = MediaKind.Picture.ToString();
            IList<Photo> photoList = new List<Photo>();
            int detectedImageCount = 0;
            List<string> allFaceNames = null;
            // The query runs on the library adapter's dispatcher, and this call blocks until that
            // work finishes or the application starts closing.
            SimpleTaskThreadPool.WaitDispatchOperationOrAppClosing(TaskDispatcher.LibraryAdapter.BeginInvoke(
                new Action<MediaLibrary>(mediaLibrary =>
                    {
                        // Keeps each photo group that has a file entity, has a connected drive,
                        // and whose first row's FaceDetectId is Emtpy or OldVersion.
                        var undetectedImageList = from photoRows in Ellemex.Framework.MediaLibrary.Face.FaceDetectId.Emtpy.PhotoAndFileGUIDPhotoAndDetectFileInfoGUID()
                            let faceDetectId = photoRows.Select(o => o.FaceDetectId).FirstOrDefault()
                            where photoRows.Any(o => o.PhotoEntity != null) && (faceDetectId == Ellemex.Framework.MediaLibrary.Face.FaceDetectId.Emtpy || faceDetectId == Ellemex.Framework.MediaLibrary.Face.FaceDetectId.OldVersion)
                                  && photoRows.Any(o => o.FirstOrDefault().DriveEntity.IsConnected)
                            select photoRows;

                        // This is the total of undetected photos and is reported as progress,
                        // while the batch below is capped by FaceDetectProcessCount; with 1000
                        // undetected photos and a setting of 200, the report says 1000 and 200
                        // photos are processed.
                        detectedImageCount = undetectedImageList.Count();
                        photoList = undetectedImageList.Take(CommonSettings.Instance.FaceDetectProcessCount).Select(photoRows =>
                            {
                                // Every row of the group shares the key, so the first row's entity
                                // and FaceDetectId stand for the photo, and all non-null
                                // DetectFileEntity rows become FaceEntity.
                                var photo = new Photo
                                    {
                                        PhotoKey = photoRows.Key,
                                        PhotoEntity = photoRows.Select(o => o.PhotoEntity).FirstOrDefault(),
                                        FaceDetectId = photoRows.Select(o => o.FaceDetectId).FirstOrDefault(),
                                        FaceEntity = photoRows.Where(o => o.DetectFileEntity != null).Select(o => o.DetectFileEntity).ToList(),
                                    };
                                return photo;
                            }).ToList();
                        heicPhotos = photoList.Where(IsHeic).ToList();
                        normalPhotos = photoList.Where(item => !IsHeic(item)).ToList();
                        var allFaces =
                            mediaLibrary.Entities.Face2.OrderBy(t => t.PKFace);

                        // Guids of every face in the library, used below to find stored face
                        // streams that no face refers to any more.
                        allFaceNames = allFaces.Select(_ => _.Guid).ToList();
                    })));

            // When the application is closing the fields set above may be incomplete, so the task
            // ends without using them.
            if (SimpleTaskThreadPool.IsApplicationClosing)
            {
                activeSubTask = null;
                return;
            }

            ReportDetectInProgress(new DetectInProgressEventArgs { UndetectedFileCount = detectedImageCount });
            // With nothing left the task ends. Photos are picked again on the next pass as long as
            // they still match the query above.
            if (detectedImageCount == 0)
            {
                // There is no image to detect.
                // finish detection
                activeSubTask = null;
                return;
            }

            if (allFaceNames != null)
            {
                // Remove the face streams of deleted faces.
                var extraFaceNames = FaceThumbnailProvider.Instance.GetDeletedFaceNames(allFaceNames).Take(photoList.Count()).ToList();
                // The number of streams deleted per pass is capped at the batch size, so with 200
                // photos at most 200 orphaned streams go now and the rest on later passes.
                if (extraFaceNames.Any())
                {
                    foreach (string faceName in extraFaceNames)
                    {
                        FaceThumbnailProvider.Instance.DeleteFaceStream(faceName);
                    }
                }
            }

            // The previous batch's workers are unhooked before Reset so that none of them can
            // still add results to processedResults.
            var lastWorkers = multicoreWorkerSet.Workers;
            if (lastWorkers != null)
            {
                foreach (var worker in lastWorkers.OfType<DetectFaceWorker>())
                {
                    worker.FaceDetected -= DetectFaceWorker_FaceDetected;
                }
            }            

            processingHeic = false;   // normal process

            // Other photos run first, on several cores if the setting allows, and HEIC photos
            // follow in DetectFace. When the batch holds only HEIC photos, they start here on a
            // single core.
            if (normalPhotos.Any())
            {
                multicoreWorkerSet.IsMulticoreSupport = CommonSettings.Instance.IsMulticoreSupport;
                multicoreWorkerSet.Reset(normalPhotos);                

            } else if (heicPhotos.Any())
            {
                processingHeic = true;  // only heic process
                multicoreWorkerSet.IsMulticoreSupport = false;
                multicoreWorkerSet.Reset(heicPhotos);
            }

            // Any earlier deferral is released first so that only one is held at a time.
            if (deferFlushFaceThumbnailProvider != null)
            {
                deferFlushFaceThumbnailProvider.Dispose();
                deferFlushFaceThumbnailProvider = null;
            }

            deferFlushFaceThumbnailProvider = FaceThumbnailProvider.Instance.DeferFlush();
            activeSubTask = DetectFace;
        }

        /// <summary>
        /// Called for each result a worker forwards. The progress event goes out at once so
        /// FaceDetector can update its counts, but FaceDetected is raised only after the whole run,
        /// from DetectFace.
        /// </summary>
        private void DetectFaceWorker_FaceDetected(object sender, FaceDetectedEventArgs e)
        {
            var newEventArgs = new DetectFacePostProcess(e, StopCallback).Result;
            ReportFaceDetecting(newEventArgs);
            // When the task is being stopped the photo is marked canceled before it is buffered,
            // so later handlers can tell it was cut short.
            if (StopCallback())
            {
                newEventArgs.BasePhoto.IsCanceled = true;
            }

            lock (processedResults)
            {
                processedResults.Add(newEventArgs);
            }
        }

        private void DetectFace()
        {
            // While workers still run, this step only sleeps 1 ms and returns, so ProcessChunk
            // keeps polling.
            if (!multicoreWorkerSet.IsRunning)
            {
                // The deferral ends before the results are reported.
                if (deferFlushFaceThumbnailProvider != null)
                {
                    deferFlushFaceThumbnailProvider.Dispose();
                    deferFlushFaceThumbnailProvider = null;
                }

                List<FaceDetectedEventArgs> processedResults = null;
                // The buffer is copied and cleared under the lock, and the events are raised
                // outside it, so worker callbacks are not held up while listeners run.
                lock (this.processedResults)
                {
                    processedResults = this.processedResults.ToList();
                    this.processedResults.Clear();
                }

                foreach (var args in processedResults)
                {
                    ReportFaceDetected(args);
                }

                // process heic task
                if( !processingHeic && null != heicPhotos && heicPhotos.Count > 0 )
                {
                    processingHeic = true;   // only heic process
                    multicoreWorkerSet.IsMulticoreSupport = false;
                    multicoreWorkerSet.Reset(heicPhotos);
                } else
                {
                    activeSubTask = QueryImages;
                }
            }
            else
            {
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// On Detect Canceled.
        /// </summary>
        /// <param name="canceledPhotoKeys">The canceled PhotoKeys.</param>
        protected override void OnDetectCanceled(IEnumerable<long> canceledPhotoKeys)
        {
            // Any cancellation, whatever its keys, aborts the whole task.
            Abort();
        }

        /// <summary>
        /// Handles the StateChanged event of the self control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs"/> instance containing the event data.</param>
        private void self_StateChanged(object sender, Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs e)
        {
            // Taken into a local because Dispose sets the field to null.
            var set = multicoreWorkerSet;
            if (set != null)
            {
                if (e.TaskState == TaskSate.Enabled)
                {
                    set.Resume();
                }
                else if (e.TaskState == TaskSate.Disabled)
                {
                    set.Suspend();
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (deferFlushFaceThumbnailProvider != null)
                {
                    deferFlushFaceThumbnailProvider.Dispose();
                    deferFlushFaceThumbnailProvider = null;
                }

                // Every hook between the task, its workers and the worker set is removed before
                // the set is disposed, so no late result reaches a disposed task.
                StateChanged -= self_StateChanged;
                var set = multicoreWorkerSet;
                multicoreWorkerSet = null;
                if (set != null)
                {
                    var workers = set.Workers;
                    if (workers != null)
                    {
                        foreach (var worker in workers.OfType<DetectFaceWorker>())
                        {
                            worker.FaceDetected -= DetectFaceWorker_FaceDetected;
                        }
                    }

                    set.Dispose();
                }                
            }
        }

        #endregion Methods
        #endregion Methods

        #region Nested Classes(1)

        /// <summary>
        /// Handles one photo per Process call from its own copy of the photos it was given.
        /// </summary>
        private class DetectFaceWorker : MulticoreWorkerBase
        {
            private List<Photo> photoList;

            private IEnumerator<Photo> enumerator;

            public event EventHandler<FaceDetectedEventArgs> FaceDetected;

            public DetectFaceWorker(IEnumerable<Photo> photos, Func<bool> stopCallback) : base(stopCallback)
            {
                if (photos == null)
                {
                    throw new ArgumentNullException("photos");
                }

                // Copied into a list so that the enumerator and the key lookup in
                // FaceRecognitionImpl_FaceDetected both use the same fixed set of photos.
                photoList = photos.ToList();
                enumerator = photoList.GetEnumerator();
            }

            /// <summary>
            /// Events whose photo key is not in this worker's list are ignored, which drops results
            /// raised for photos that belong to other workers.
            /// </summary>
            private void FaceRecognitionImpl_FaceDetected(object sender, FaceDetectedEventArgs e)
            {
                var photo = photoList.Where(item => item.PhotoKey == e.BasePhoto.PhotoKey).FirstOrDefault();
                if (photo == null)
                {
                    return;
                }

                // The result counts as canceled when the task is stopping or the photo was already
                // canceled.
                e.BasePhoto.IsCanceled = StopCallback() || photo.IsCanceled;
                
                var handler = FaceDetected;
                if (handler != null)
                {
                    handler(this, e);
                }
            }            

            /// <summary>
            /// Returning false ends this worker, either because there is no implementor or because
            /// the list is exhausted; a null entry is skipped with true.
            /// </summary>
            protected override bool Process()
            {
                var impl = FaceScanner.Instance.Implementor;

                if (impl == null)
                {
                    return false;
                }

                if (!enumerator.MoveNext())
                {
                    return false;
                }

                var photo = enumerator.Current;
                if (photo == null)
                {
                    return true;
                }

                if (!photo.IsCanceled)
                {
                    var photoPath = photo.PhotoPath;
                    var modificationTime = photo.ModificationTime;
                    // Detection needs an existing file and a known modification time;
                    // ModificationTime is MinValue when the photo has no entity.
                    if (!string.IsNullOrEmpty(photoPath) && System.IO.File.Exists(photoPath) && modificationTime != DateTime.MinValue)
                    {
                        try
                        {
                            // The handler is attached only for this call and removed in finally,
                            // even when detection throws.
                            impl.FaceDetected += FaceRecognitionImpl_FaceDetected;
                            impl.FindFacesFromPhotos(photo, StopCallback);
                        }
                        finally
                        {
                            impl.FaceDetected -= FaceRecognitionImpl_FaceDetected;
                        }
                    }
                    else
                    {
                        // A photo whose file is missing is marked canceled and still reported with
                        // no faces, so it passes through post-processing like the others.
                        photo.IsCanceled = true;
                        FaceRecognitionImpl_FaceDetected(null, new FaceDetectedEventArgs { DetectedFaces = null, BasePhoto = photo });
                    }
                }

                return true;
            }

            protected override void OnCompleted()
            {
                base.OnCompleted();
                // The enumerator is disposed once when the worker completes, and the field is
                // cleared so this is not repeated.
                if (enumerator != null)
                {
                    enumerator.Dispose();
                    enumerator = null;
                }
            }
        }

        #endregion Nested Classes
    }
}

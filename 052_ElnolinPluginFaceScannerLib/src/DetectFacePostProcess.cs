/*
 * Reconciles newly detected faces of a photo with the faces already stored for it in the media
 * library, and does the work once, on the first read of Result. CheckWithExistFaces loads the
 * photo's pending automatic and manual faces. It then matches the detected faces against the
 * stored automatic ones by face recognition, so a matched stored face takes the detected face's
 * Guid and location instead of a new face being added. Detected faces that overlap a valid manual
 * face are dropped along with their thumbnail streams. The outcome is written back onto the input
 * event arguments as detected, modified and deleted face lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Plugin.FaceScannerLib.FaceEngine;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// After a producing of DetectFaces operation the DetectFacePostProcess class provides applying of post detect operations 
    /// for faces with state <see cref="FaceState.PendingRecognition"/>. DetectFaces operation produce new faces for every resold of same photo processing.
    /// For recognized photos DetectFacePostProcess assigns a recognized person or deletes faces if they are manual with a same location on this photo.
    /// OR  DetectFacePostProcess detects already existing faces in old format.
    /// The main responsibility of DetectFacePostProcess is recognizing faces which was detected after resolution change of same original photo.
    /// </summary>
    internal class DetectFacePostProcess
    {
        /// <summary>
        /// Container for face and location object.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "It is instantiated in linq")]
        private class FaceInfo
        {
            public Face Face { get; set; }

            public string Location { get; set; }

            /// <summary>
            /// Set to true when a stored face takes over the location of a matching detected face.
            /// </summary>
            public bool IsLocationChanged { get; set; }
        }

        /// <summary>
        /// Working state for one run of CheckWithExistFaces: stored faces that survive go into
        /// reservedFaces, and detected faces that matched a stored face go into duplicatedFaces.
        /// </summary>
        private IList<FaceInfo> existFaces;
        private List<FaceInfo> reservedFaces;
        private IList<Face> duplicatedFaces;
        private FaceDetectedEventArgs input;
        private FaceDetectedEventArgs result;
        
        /// <summary>
        /// Initializes a new instance of <see cref="DetectFacePostProcess"/> class with specified <paramref name="e"/>.
        /// </summary>
        /// <param name="e"><see cref="FaceDetectedEventArgs"/> object. If value equals null then the <see cref="ArgumentNullException"/> is thrown. </param>
        public DetectFacePostProcess(FaceDetectedEventArgs e, Func<bool> stopCallback)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (stopCallback == null)
            {
                throw new ArgumentNullException("stopCallback");
            }

            input = e;
            this.StopCallback = stopCallback;
        }

        /// <summary>
        /// Passed to every FaceEngine call so that a long FIR build or identification can stop
        /// early.
        /// </summary>
        private Func<bool> StopCallback { get; set; }

        /// <summary>
        /// Gets the result of post processing.
        /// </summary>
        public FaceDetectedEventArgs Result
        {
            get
            {
                // result is set before processing, so the work runs only once. The returned object
                // is the input itself, updated in place; a canceled photo gets it back unchanged.
                if (result == null)
                {
                    result = input;
                    if (!input.BasePhoto.IsCanceled)
                    {
                        reservedFaces = new List<FaceInfo>();
                        duplicatedFaces = new List<Face>();
                        CheckWithExistFaces(input);
                        // The lists are released once the run is done; they are rebuilt on the
                        // next run, which never happens once result is set.
                        existFaces = null;
                        reservedFaces = null;
                        duplicatedFaces = null;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Assign existing recognized person to detected face, it could be a face detected after resolution change.
        /// </summary>
        /// <param name="e">Detected faces.</param>
        private void CheckWithExistFaces(FaceDetectedEventArgs e)
        {
            int photoWidth = 0, photoHeight = 0;
            List<FaceInfo> oldManualFaces = new List<FaceInfo>();
            // The locals set inside the delegate are read right after this call, so this step
            // expects the delegate to have run by the time Invoke returns.
            TaskDispatcher.LibraryAdapter.Invoke(
                mediaLibrary => 
                {
                    var originalPhoto = e.BasePhoto.PhotoEntity;
                    photoWidth = originalPhoto.Width;
                    photoHeight = originalPhoto.Height;
                    // Automatic faces (IsManual false or null) in any of the four pending states;
                    // only key, Guid and location are copied out.
                    existFaces = mediaLibrary.Entities.Face2
                      .Where(face => face.FKFile == e.BasePhoto.PhotoKey)
                      .Where(face => !(face.IsManual ?? false))
                      .Where(face => (face.StateInternal == (long)FaceState.Pending) || (face.StateInternal == (long)FaceState.PendingRecognition) || (face.StateInternal == (long)FaceState.PendingFaceCreation) || (face.StateInternal == (long)FaceState.PendingUpgradeToFaceCreation))
                      .Select(face => new FaceInfo()
                        {
                            Face = new Face()
                            {
                                FaceKey = face.PKFace,
                                Guid = face.Guid,
                            },
                            Location = face.Location
                        }).ToList();
                    oldManualFaces = mediaLibrary.Entities.Face2
                      .Where(face => face.FKFile == e.BasePhoto.PhotoKey)
                      .Where(face => (face.IsManual ?? false))
                      .Where(face => (face.StateInternal == (long)FaceState.Pending) || (face.StateInternal == (long)FaceState.PendingRecognition) || (face.StateInternal == (long)FaceState.PendingFaceCreation) || (face.StateInternal == (long)FaceState.PendingUpgradeToFaceCreation))
                      .Select(face => new FaceInfo()
                        {
                            Face = new Face()
                            {
                                FaceKey = face.PKFace,
                                Guid = face.Guid,
                            },
                            Location = face.Location
                        }).ToList();
                },
                System.Windows.Threading.DispatcherPriority.Normal);

            // With no stored faces at all, ModifiedFaces and DeletedFaces are left as they were.
            if (existFaces.IsNullOrEmpty() && oldManualFaces.IsNullOrEmpty())
            {
                return;
            }

            if (!e.DetectedFaces.IsNullOrEmpty() && !existFaces.IsNullOrEmpty())
            {
                var faceHandler = FaceScanner.Instance.Implementor;
                if (faceHandler != null)
                {
                    using (var originalFaceFirs = faceHandler.BuildFIR(existFaces.Select(item => item.Face).ToList(), face => { }, this.StopCallback))
                    {
                        if (!originalFaceFirs.IsNullOrEmpty())
                        {
                            // Only detected faces whose Guid is not already held by a stored face
                            // are compared; the no-op delegate ignores per-face progress.
                            using (var scaledFaceFirs = faceHandler.BuildFIR(e.DetectedFaces.Where(face => !existFaces.Any(x => x.Face.Guid == face.Guid)), face => { }, this.StopCallback))
                            {
                                // Each result pairs a detected face (Key) with its best stored
                                // match (Value.Key), or with null when nothing reaches the 0.95
                                // thresholds.
                                var identificationResults = faceHandler.IdentifyFaces(scaledFaceFirs, originalFaceFirs, 0.95, 0.95, this.StopCallback);
                                foreach (var faceIdentification in identificationResults)
                                {
                                    if (faceIdentification.Value.Key != null && existFaces.Any(x => x.Face.FaceKey == faceIdentification.Value.Key.FaceKey))
                                    {
                                        // The stored face is kept and takes over the detected
                                        // face's Guid and location. If two detected faces match
                                        // the same stored face, the later one's values win and the
                                        // face is reserved twice; Distinct removes the repeat
                                        // later.
                                        duplicatedFaces.Add(faceIdentification.Key);
                                        var face = existFaces.First(x => x.Face.FaceKey == faceIdentification.Value.Key.FaceKey);
                                        face.Face.Guid = faceIdentification.Key.Guid;
                                        face.Face.Location = faceIdentification.Key.Location;
                                        face.IsLocationChanged = true;
                                        reservedFaces.Add(face);
                                    }
                                }
                            }
                        }
                    }
                }
                
                if (duplicatedFaces.Any())
                {
                    // Matched detected faces are removed so they are not saved as new faces next
                    // to the stored ones they replaced.
                    e.DetectedFaces = e.DetectedFaces.Where(face => !duplicatedFaces.Contains(face)).ToList();
                }
            }

            // deletes detected faces if they intersects with manual faces
            var manualLocations = new List<FaceLocation>();
            foreach (var face in oldManualFaces)
            {
                FaceLocation faceLocation = FaceLocation.Parse(face.Location);
                // A manual face is kept only if CheckLocationRange accepts it against the photo
                // size; any other manual face ends up in DeletedFaces.
                if (FaceLocation.CheckLocationRange(faceLocation, photoWidth, photoHeight))
                {
                    reservedFaces.Add(face);
                    manualLocations.Add(faceLocation);
                }
            }

            if (manualLocations.Any() && !e.DetectedFaces.IsNullOrEmpty())
            {
                // Faces are removed from a copy, because removing them from the list being looped
                // over would break the loop.
                var assembledList = e.DetectedFaces.ToList();
                bool faceDeleted = false;
                foreach (var face in e.DetectedFaces)
                {
                    foreach (var location in manualLocations)
                    {
                        if (face.Location.IsOverlapWith(location))
                        {
                            faceDeleted = true;
                            FaceThumbnailProvider.Instance.DeleteFaceStream(face.Guid);
                            assembledList.Remove(face);
                            // The face is already removed, so checking further locations would
                            // only delete its stream a second time.
                            break;
                        }
                    }
                }

                if (faceDeleted)
                {
                    e.DetectedFaces = assembledList;
                }
            }
            
            // assembles faces
            e.ModifiedFaces = reservedFaces.Select(item => item.Face).Distinct().ToList();
            
            // Each stored face is deleted unless it was reserved. For example, with automatic keys
            // 1 and 2, manual keys 3 and 4, key 2 matched and key 3 in range, DeletedFaces is 1
            // and 4, and ModifiedFaces holds faces 2 and 3.
            var reservedOldFaces = reservedFaces.Select(item => item.Face.FaceKey).Distinct().ToList();
            e.DeletedFaces = existFaces.Select(item => item.Face.FaceKey).Where(faceKey => !reservedOldFaces.Contains(faceKey)).Concat(oldManualFaces.Select(item => item.Face.FaceKey).Where(faceKey => !reservedOldFaces.Contains(faceKey))).ToList();
        }
    }
}

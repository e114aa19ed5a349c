using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Elnolin.Sdk.Properties;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Task identifying the faces waiting for recognition: each is matched against the faces
    /// that already belong to a person and against the faces identified before it.
    /// </summary>
    internal sealed class IdentifyFaceTask : BaseTask
    {
        private readonly bool isForce;
        private readonly HashSet<long> identifiedFaceKeys = new HashSet<long>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyFaceTask"/> class.
        /// </summary>
        /// <param name="isForce">Whether the results are reported even after the scanner is stopped.</param>
        internal IdentifyFaceTask(bool isForce)
            : base(TaskType.IdentifyFace, TaskPriority.Normal)
        {
            this.isForce = isForce;
        }

        /// <summary>
        /// Occurs when a face has been identified.
        /// </summary>
        public event EventHandler<FaceIdentifiedEventArgs> FaceIdentified;

        /// <summary>
        /// Identifies the next chunk of pending faces.
        /// </summary>
        /// <returns>False when no face is left to identify.</returns>
        protected override bool ProcessChunk()
        {
            var impl = FaceScanner.Instance.Implementor;
            if (impl == null)
            {
                return false;
            }

            List<Face> newFaces = null;
            List<Face> knownFaces = null;
            TaskDispatcher.LibraryAdapter.Invoke(mediaLibrary =>
            {
                var pending = (long)FaceState.PendingRecognition;
                var deleted = (long)FaceState.Deleted;
                newFaces = mediaLibrary.Entities.Face2
                    .Where(face => face.StateInternal == pending)
                    .OrderBy(face => face.PKFace)
                    .Select(face => new { face.PKFace, face.Guid })
                    .ToList()
                    .Where(face => !identifiedFaceKeys.Contains(face.PKFace))
                    .Take(chunkSize)
                    .Select(face => new Face { FaceKey = face.PKFace, Guid = face.Guid })
                    .ToList();
                knownFaces = mediaLibrary.Entities.Face2
                    .Where(face => face.FKPerson > 0 && face.StateInternal != pending && face.StateInternal != deleted)
                    .Select(face => new { face.PKFace, face.Guid })
                    .ToList()
                    .Select(face => new Face { FaceKey = face.PKFace, Guid = face.Guid })
                    .ToList();
            });

            if (newFaces == null || !newFaces.Any())
            {
                return false;
            }

            using (var knownFirs = impl.BuildFIR(knownFaces, face => { }, StopCallback))
            using (var newFirs = impl.BuildFIR(newFaces, face => { }, StopCallback))
            {
                var candidates = knownFirs.ToList();
                foreach (var newFace in newFaces)
                {
                    if (StopCallback())
                    {
                        return false;
                    }

                    identifiedFaceKeys.Add(newFace.FaceKey);
                    Fir fir;
                    var match = new KeyValuePair<Face, double>(null, 0);
                    if (newFirs.TryGetValue(newFace, out fir))
                    {
                        match = impl.IdentifyFace(new KeyValuePair<Face, Fir>(newFace, fir), candidates, CommonSettings.Instance.MinMatchedScore, CommonSettings.Instance.MinConfirmedScore, StopCallback);
                        // The faces identified before this one are matched against by the next ones.
                        candidates.Add(new KeyValuePair<Face, Fir>(newFace, fir));
                    }

                    FaceIdentified?.Invoke(this, new FaceIdentifiedEventArgs { RecognizedFace = newFace, MatchedFace = match.Key, MatchedScore = match.Value, IsForce = isForce });
                }
            }

            return true;
        }
    }
}

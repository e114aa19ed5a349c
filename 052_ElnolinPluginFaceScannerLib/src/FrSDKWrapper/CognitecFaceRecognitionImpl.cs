using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using CognitecConnector;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary.Helper;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Plugin.FaceScannerLib.FrSDKWrapper
{
    /// <summary>
    /// Identify and detect face impl.
    /// </summary>
    /// <seealso cref="Elnolin.Plugin.FaceScannerLib.FrSDKWrapper.FaceRecognitionImpl"/>
    internal sealed class CognitecFaceRecognitionImpl : FaceRecognitionImpl
    {
        /// <summary>
        /// Used as the parameter name in the ArgumentNullException thrown by CFirImpl.
        /// </summary>
        private const string FaceIdentifyExtension = "fir";

        private ICognitecFrSDK sdkProvider;

        /// <summary>
        /// Number of references to "sdkProvider". In the initial state, the value is 0.
        /// By invoking "TryEnterSdkProvider", the value of reference is counted. This object can be returned only when the value of reference is 0 or greater.
        /// If the reference value is counted using "TryEnterSdkProvider", the reference value is reduced by invoking "LeaveSdkProvider".
        /// When the value of reference returns 0 and dispose is invoked, the last remaining "sdkProvider" releases the COM object.
        /// </summary>
        private long refsdkProvider = 0;

        /// <summary>
        /// The get face name callback
        /// </summary>
        private GetFaceNameCallback getFaceNameCallback;

        /// <summary>
        /// In order to safely discard or not use the sdkProvider object, ensure that it is running exclusively.
        /// </summary>
        private object sdkProviderSyncObject = new object();

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns>Indicates whether the initialization succeeded.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal override bool Initialize(FaceScannerSettings settings)
        {
            System.Diagnostics.Trace.TraceInformation(string.Concat("The minEyeDistance is ", settings.MinEyeDistance));
            ICognitecFrSDK cognitecFrSDK = null;
            // Starts false so that the finally block releases the COM object on any exception,
            // including one from base.Initialize.
            bool result = false;

            try
            {
                CognitecSettings settingsData = new CognitecSettingsClass
                {
                    MinEyeDistance = settings.MinEyeDistance,
                    MaxEyeDistance = settings.MaxEyeDistance,
                    FaceMatchScore = settings.FaceMatchScore
                };

                cognitecFrSDK = new CognitecFrSDKClass();

                getFaceNameCallback = new GetFaceNameCallback();

                cognitecFrSDK.Initialize(settingsData);

                result = base.Initialize(settings);
            }
            catch (AccessViolationException)
            {
                result = false;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                result = false;
            }
            finally
            {
                // The provider is published only after full success. The count is set to 1 for the
                // reference this instance holds, which Dispose drops later.
                if (result)
                {
                    lock (sdkProviderSyncObject)
                    {
                        refsdkProvider = 1;
                        sdkProvider = cognitecFrSDK;
                    }
                }
                else
                {
                    // On failure nothing else holds the object, so it is released here.
                    if (cognitecFrSDK != null && Marshal.IsComObject(cognitecFrSDK))
                    {
                        Marshal.ReleaseComObject(cognitecFrSDK);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the faces from photos.
        /// </summary>
        /// <param name="photo">The photo.</param>
        /// <param name="stopCallback">The stop callback.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal override void FindFacesFromPhotos(Photo photo, Func<bool> stopCallback)
        {
            if (!IsInitialized())
            {
                return;
            }

            // Fails once the provider has been released. No detection event is raised in that
            // case.
            if (!TryEnterSdkProvider())
            {
                return;
            }

            List<Face> faceCollection = new List<Face>();
            try
            {
                // When stop is requested, the return skips ReportFaceDetected, but the finally
                // block still drops the reference.
                if (stopCallback())
                {
                    sdkProvider.StopDetectFace();
                    return;
                }

                // The engine calls back into this object during the detect call below, adding each
                // face to faceCollection.
                var feedback = new FaceDetectedFeedback(faceCollection);

                sdkProvider.DetectFaceFromPhotoFileToStream(
                    photo.PhotoPath,
                    getFaceNameCallback,
                    feedback);

                // An empty result is reported as null, the same as an error. Listeners cannot tell
                // "no faces" from a failure.
                if (faceCollection != null && !faceCollection.Any())
                {
                    faceCollection = null;
                }
            }
            catch (AccessViolationException)
            {
                faceCollection = null;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                faceCollection = null;
            }
            finally
            {
                LeaveSdkProvider();
            }

            // This is raised only after the provider reference has been dropped.
            ReportFaceDetected(new FaceDetectedEventArgs() { DetectedFaces = faceCollection, BasePhoto = photo });
        }

        /// <summary>
        /// Recognize the matching face with the specified photo.
        /// </summary>
        /// <param name="newFace">The new face.</param>
        /// <param name="recognizedFaces">List of identified faces.</param>
        /// <param name="min_face_match_score">Minimum face match score</param>
        /// <param name="max_face_match_score">Maximum face match score</param>
        /// <param name="stopCallback">The stop callback.</param>
        /// <exception cref="System.ArgumentNullException">recognizedFaces or  stopCallback is null</exception>
        /// <returns>Identify as matching face information as a KeyValuePair. If not matched, return null for Key value. </returns>
        internal override KeyValuePair<Face, double> IdentifyFace(
            KeyValuePair<Face, Fir> newFace,
            IEnumerable<KeyValuePair<Face, Fir>> recognizedFaces,
            double min_face_match_score,
            double max_face_match_score,
            Func<bool> stopCallback)
        {
            if (recognizedFaces == null)
            {
                throw new ArgumentNullException("recognizedFaces");
            }

            if (stopCallback == null)
            {
                throw new ArgumentNullException("stopCallback");
            }

            // If not initialized, the result is (null, 0), the same as "no match".
            var matchResult = new KeyValuePair<Face, double>(null, 0);
            if (!IsInitialized())
            {
                return matchResult;
            }

            matchResult = MatchFace(newFace, recognizedFaces, min_face_match_score, max_face_match_score, stopCallback);
            stopCallback();

            return matchResult;
        }

        /// <summary>
        /// Recognize the faces.
        /// </summary>
        /// <param name="newFaces">The new faces.</param>
        /// <param name="recognizedFaces">The recognized faces.</param>
        /// <param name="min_face_match_score">Minimum face match score</param>
        /// <param name="max_face_match_score">Maximum face match score</param>
        /// <param name="stopCallback">The stop callback.</param>
        /// <exception cref="System.ArgumentNullException">
        /// newFaces
        /// or
        /// recognizedFaces
        /// or
        /// stopCallback is null</exception>
        /// <returns></returns>
        internal override IEnumerable<KeyValuePair<Face, KeyValuePair<Face, double>>> IdentifyFaces(
            IEnumerable<KeyValuePair<Face, Fir>> newFaces,
            IEnumerable<KeyValuePair<Face, Fir>> recognizedFaces,
            double min_face_match_score,
            double max_face_match_score,
            Func<bool> stopCallback)
        {
            if (newFaces == null)
            {
                throw new ArgumentNullException("newFaces");
            }

            if (recognizedFaces == null)
            {
                throw new ArgumentNullException("recognizedFaces");
            }

            if (stopCallback == null)
            {
                throw new ArgumentNullException("stopCallback");
            }

            List<KeyValuePair<Face, KeyValuePair<Face, double>>> matchResult = new List<KeyValuePair<Face, KeyValuePair<Face, double>>>();
            if (!IsInitialized())
            {
                return matchResult;
            }

            foreach (var newFace in newFaces)
            {
                var result = MatchFace(newFace, recognizedFaces, min_face_match_score, max_face_match_score, stopCallback);
                // The face just matched is dropped when stop is requested. Only results for
                // earlier faces are returned, so the list can be shorter than newFaces.
                if (stopCallback())
                {
                    return matchResult;
                }

                matchResult.Add(new KeyValuePair<Face, KeyValuePair<Face, double>>(newFace.Key, result));
            }

            return matchResult;
        }

        /// <summary>
        /// Matches the face.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recognizedFaces">The recognized faces.</param>
        /// <param name="min_face_match_score">Minimum face match score</param>
        /// <param name="max_face_match_score">Maximum face match score</param>
        /// <param name="stopCallback">The stop callback.</param>
        private static KeyValuePair<Face, double> MatchFace(
            KeyValuePair<Face, Fir> source,
            IEnumerable<KeyValuePair<Face, Fir>> recognizedFaces,
            double min_face_match_score,
            double max_face_match_score,
            Func<bool> stopCallback)
        {
            Face matchFace = null;
            // Starting at 0 means a score of 0 or below never matches, even when
            // min_face_match_score is lower.
            double maxScore = 0;
            long thresholdFaceKey = source.Key.FaceKey;

            foreach (var recognizedFace in recognizedFaces)
            {
                if (stopCallback())
                {
                    break;
                }

                // This is a reference comparison, so a face is never matched against itself.
                if (source.Key == recognizedFace.Key)
                {
                    continue;
                }

                // A source with a positive key is only compared with faces whose key is not
                // greater than its own. For example, key 50 skips key 51. A key of 0 or less is
                // compared with all faces.
                if (thresholdFaceKey > 0 && recognizedFace.Key.FaceKey > thresholdFaceKey)
                {
                    continue;
                }

                double faceScore = recognizedFace.Value.CompreTo(source.Value);

                if (faceScore < min_face_match_score)
                {
                    continue;
                }

                // The comparison is strict, so on a tie the earlier face is kept.
                if (maxScore < faceScore)
                {
                    matchFace = recognizedFace.Key;
                    maxScore = faceScore;
                    // The first score at or above the maximum ends the search, and later faces are
                    // not scored. For example, with min 0.5, max 0.9 and scores 0.6, 0.95, 0.99,
                    // the face scoring 0.95 is returned.
                    if (faceScore >= max_face_match_score)
                    {
                         break;
                    }
                }
            }

            // The result is (null, 0) when no face reached min_face_match_score or when stop was
            // requested before any match.
            return new KeyValuePair<Face, double>(matchFace, maxScore);
        }

        /// <summary>
        /// Builds the fir.
        /// </summary>
        /// <param name="sourceFaces">The source faces.</param>
        /// <param name="failedAction">The failed action callback.</param>
        /// <param name="stopCallback">The stop callback.</param>
        /// <exception cref="ArgumentNullException">sourceFaces</exception>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal override FirDictionary<Face> BuildFIR(IEnumerable<Face> sourceFaces, Action<Face> failedAction, Func<bool> stopCallback)
        {
            if (sourceFaces == null)
            {
                throw new ArgumentNullException("sourceFaces");
            }

            FirDictionary<Face> firs = new FirDictionary<Face>();
            // Once the provider has been released, an empty dictionary is returned and
            // failedAction is not called.
            if (!TryEnterSdkProvider())
            {
                return firs;
            }

            try
            {
                foreach (Face face in sourceFaces)
                {
                    if (stopCallback())
                    {
                        // Returns the templates built so far. The finally block still drops the
                        // reference.
                        return firs;
                    }

                    byte[] faceThumbnail = FaceThumbnailProvider.Instance.GetFir(face.Guid);
                    if (faceThumbnail != null)
                    {
                        // Errors are caught per face, so one bad thumbnail is reported through
                        // failedAction and the loop goes on.
                        try
                        {
                            firs.Add(face, new CFirImpl(sdkProvider.BuildFIR(faceThumbnail)));
                        }
                        catch (AccessViolationException)
                        {
                            failedAction(face);
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                            failedAction(face);
                        }
                    }
                    else
                    {
                        failedAction(face);
                    }
                }
            }
            finally
            {
                LeaveSdkProvider();
            }

            return firs;
        }

        /// <summary>
        /// Try to reference sdkProvider. The number of references is added.
        /// The value of reference is 0 or more, but if it is more than 1, it can only be used as a reference.
        /// </summary>
        private bool TryEnterSdkProvider()
        {
            // This check runs without the lock as a fast path. It is repeated under the lock
            // because another thread may release the provider in between.
            if (sdkProvider == null)
            {
                return false;
            }
            lock (sdkProviderSyncObject)
            {
                if (sdkProvider == null)
                {
                    return false;
                }
                refsdkProvider++;
                return true;
            }
        }

        /// <summary>
        /// Reduce the reference of sdkProvider.
        /// If the number of references to "sdkProvider" is 0 at its own end, it is released.
        /// </summary>
        private void LeaveSdkProvider()
        {
            if (sdkProvider != null)
            {
                ICognitecFrSDK ReleaseObject = null;

                lock (sdkProviderSyncObject)
                {
                    // The count is lowered only while the provider is still set. The thread that
                    // brings it to 0 takes the object and clears the field, so later
                    // TryEnterSdkProvider calls fail.
                    if (sdkProvider != null && --refsdkProvider == 0L)
                    {
                        ReleaseObject = sdkProvider;
                        sdkProvider = null;
                    }
                }

                if (ReleaseObject != null && Marshal.IsComObject(ReleaseObject))
                {
                    // The release happens outside the lock so that the COM call does not hold it.
                    Marshal.ReleaseComObject(ReleaseObject);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Drops the reference taken in Initialize. If a call is still inside the provider,
                // that call releases the object when it leaves.
                LeaveSdkProvider();
            }
        }

        /// <summary>
        /// Face detected feedback class
        /// </summary>
        private class FaceDetectedFeedback : ICognitecFrSDKFaceDetectedToStreamCallback
        {
            /// <summary>
            /// The face collection
            /// </summary>
            ICollection<Face> faceCollection;

            /// <summary>
            /// Initializes a new instance of the <see cref="FaceDetectedFeedback"/> class.
            /// </summary>
            /// <param name="faceCollection">The face collection.</param>
            public FaceDetectedFeedback(ICollection<Face> faceCollection)
            {
                this.faceCollection = faceCollection;
            }

            /// <summary>
            /// Called when [face detected].
            /// </summary>
            /// <param name="faceName">Name of the face.</param>
            /// <param name="faceStream">The face stream.</param>
            /// <param name="pFaceFIR">The p face fir.</param>
            /// <param name="posX">The position x.</param>
            /// <param name="posY">The position y.</param>
            /// <param name="width">The width.</param>
            /// <param name="height">The height.</param>
            public void OnFaceDetected(String faceName, System.Runtime.InteropServices.ComTypes.IStream faceStream, byte[] pFaceFIR, double posX, double posY, int width, int height)
            {
                // A callback without a stream or a template is ignored, and no face is added.
                if (faceCollection != null && faceStream != null && pFaceFIR != null)
                {
                    FaceLocation faceLocation = new FaceLocation();
                    // A width of 0 or less is treated as "no location", and FaceLocation.Empty is
                    // stored.
                    if (width > 0)
                    {
                        faceLocation.X = posX;
                        faceLocation.Y = posY;
                        faceLocation.Width = width;
                        faceLocation.Height = height;
                    }
                    else
                    {
                        faceLocation = FaceLocation.Empty;
                    }

                    Face face = new Face
                    {
                        Guid = faceName,
                        Location = faceLocation
                    };

                    // Both streams are disposed as soon as AddFaceStream returns.
                    using (Ellemex.MediaLibrary.ComStreamAdapter sr = new Ellemex.MediaLibrary.ComStreamAdapter(faceStream))
                    {
                        using (MemoryStream mr = new MemoryStream(pFaceFIR))
                        {
                            FaceThumbnailProvider.Instance.AddFaceStream(faceName, sr, mr);
                        }
                    }

                    // The face is added only after its thumbnail and template are stored, so
                    // BuildFIR can later find them by this Guid.
                    faceCollection.Add(face);
                }
            }
        }

        /// <summary>
        /// Get face name callback class
        /// </summary>
        private class GetFaceNameCallback : ICognitecConnectorGetFaceNameCallback
        {
            /// <summary>
            /// Gets the name of the face.
            /// </summary>
            /// <returns></returns>
            public String GetFaceName()
            {
                // Each detected face gets a freshly generated name. It becomes the face's Guid and
                // its thumbnail key.
                return MediaLibrary.GenerateGuid();
            }
        }

        /// <summary>
        /// FIR Wrapper class
        /// </summary>
        /// <seealso cref="Elnolin.Plugin.FaceScannerLib.Fir" />
        private class CFirImpl : Fir
        {
            private IFIR _fir;

            /// <summary>
            /// CFirImpl constructor.
            /// </summary>
            /// <param name="fir">The fir.</param>
            /// <exception cref="ArgumentNullException">fir</exception>
            public CFirImpl(IFIR fir)
            {
                if (fir == null)
                {
                    throw new ArgumentNullException(FaceIdentifyExtension);
                }

                _fir = fir;
            }

            /// <summary>
            /// Fir comparison
            /// </summary>
            /// <param name="fir">The fir.</param>
            /// <returns></returns>
            /// <exception cref="ArgumentNullException">fir</exception>
            /// <exception cref="ArgumentException">fir is not a CFirImpl object.</exception>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public override double CompreTo(Fir fir)
            {
                if (fir == null)
                {
                    throw new ArgumentNullException(FaceIdentifyExtension);
                }

                CFirImpl otherFir = fir as CFirImpl;

                if (otherFir == null)
                {
                    throw new ArgumentException("fir is not a CFirImpl object.");
                }

                try
                {
                    // A failed comparison scores 0. MatchFace never treats a score of 0 as a
                    // match.
                    return _fir.CompareTo(otherFir._fir);
                }
                catch (AccessViolationException)
                {
                    return 0;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    return 0;
                }
            }

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    // The exchange ensures that only one caller gets the object to release, even
                    // when Dispose runs more than once.
                    IFIR fir = Interlocked.Exchange(ref _fir, null);
                    if (fir != null && Marshal.IsComObject(fir))
                    {
                        Marshal.ReleaseComObject(fir);
                    }
                }
            }
        }
    }
}

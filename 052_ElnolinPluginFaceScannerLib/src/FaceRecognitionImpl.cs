/*
 * Holds the abstract backend for face detection and matching, an abstract face feature record
 * (Fir), and a dictionary that owns such records. Subclasses implement matching and building of
 * records, and may override FindFacesFromPhotos to report results through ReportFaceDetected.
 * Initialize signals a manual-reset event, and IsInitialized waits on that event for up to 20
 * seconds before it reports readiness. Fir and FirDictionary must be disposed explicitly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Properties;

namespace Elnolin.Plugin.FaceScannerLib
{
    internal abstract class FaceRecognitionImpl : IDisposable
    {
        /// <summary>
        /// Time in milliseconds that IsInitialized waits for Initialize, 20 seconds.
        /// </summary>
        const int initializeTimeout = 20000;
        bool isSuccessfullyInitialized;
        /// <summary>
        /// A manual-reset event stays set once signaled, so every later IsInitialized call returns
        /// at once.
        /// </summary>
        ManualResetEvent initializedEvent = new ManualResetEvent(false);

        internal abstract KeyValuePair<Face, double> IdentifyFace(KeyValuePair<Face, Fir> newFace, IEnumerable<KeyValuePair<Face, Fir>> recognizedFaces, double min_face_match_score, double max_face_match_score, Func<bool> stopCallback);
        internal abstract IEnumerable<KeyValuePair<Face, KeyValuePair<Face, double>>> IdentifyFaces(IEnumerable<KeyValuePair<Face, Fir>> newFaces, IEnumerable<KeyValuePair<Face, Fir>> recognizedFaces, double min_face_match_score, double max_face_match_score, Func<bool> stopCallback);
        internal abstract FirDictionary<Face> BuildFIR(IEnumerable<Face> sourceFaces, Action<Face> failedAction, Func<bool> stopCallback);

        /// <summary>
        /// The base version succeeds at once; it both sets the flag and releases any callers
        /// waiting in IsInitialized.
        /// </summary>
        internal virtual bool Initialize(FaceScannerSettings settings)
        {
            isSuccessfullyInitialized = true;
            initializedEvent.Set();
            return true;
        }

        /// <summary>
        /// Occurs when [face detected].
        /// </summary>
        public event EventHandler<FaceDetectedEventArgs> FaceDetected;

        protected void ReportFaceDetected(FaceDetectedEventArgs e)
        {
            var handler = FaceDetected;
            if (handler != null)
            {
                // The sender is null, so handlers must take the photo from the event args rather
                // than from the sender.
                handler(null, e);
            }
        }

        /// <summary>
        /// The base version does nothing and reports no faces.
        /// </summary>
        internal virtual void FindFacesFromPhotos(Photo photo, Func<bool> stopCallback)
        {

        }

        /// <summary>
        /// Blocks for up to 20 seconds; returns false if the wait times out, if the object has been
        /// disposed, or if initialization was not marked successful.
        /// </summary>
        protected bool IsInitialized()
        {
            if (initializedEvent != null && initializedEvent.WaitOne(initializeTimeout) && isSuccessfullyInitialized)
            {
                return true;
            }

            return false;
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // After this, the event is gone and the flag is false, so IsInitialized returns false
            // without waiting.
            if (isDisposing)
            {
                isSuccessfullyInitialized = false;
                initializedEvent.Close();
                initializedEvent = null;
            }
        }
        #endregion
    }

    internal abstract class Fir : IDisposable
    {
        public abstract double CompreTo(Fir fir);

        protected Fir() { }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~Fir()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // Reaching the finalizer means the record was not disposed, and that is reported
                // here.
                this.ObjectNotDisposedError();
            }
        }
    }
    /// <summary>
    /// dictionary to store photo face keys and fir object, release face fir when dispose.
    /// <remarks>Note!!! must release FirDictionary when usage is over. otherwise memory will be leak.</remarks>
    /// </summary>
    internal class FirDictionary<TKey> : Dictionary<TKey, Fir>, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirDictionary{TKey}"/> class.
        /// </summary>
        public FirDictionary()
            : base()
        {
        }

        ~FirDictionary()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the records; the finalizer path does not touch the
        /// values.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var firs in this)
                {
                    firs.Value.Dispose();
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.MediaLibrary.FileSystem;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Elnolin.Plugin.FaceScannerLib.FrSDKWrapper;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Provides events information of face catched.
    /// </summary>
    public class FaceIdentifiedEventArgs : EventArgs
    {
        /// <summary>
        /// Identfied face.
        /// </summary>
        public Face RecognizedFace { get; set; }

        /// <summary>
        /// Matched face.
        /// </summary>
        public Face MatchedFace { get; set; }

        /// <summary>
        /// 内部识别分数，人脸匹配度
        /// </summary>
        public double MatchedScore { get; set; }

        /// <summary>
        /// When true, the scanner forwards this identification even after Stop has been called.
        /// </summary>
        public bool IsForce { get; set; }
    }

    /// <summary>
    /// Provides event information of scanner initialization.
    /// </summary>
    public class InitializeFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        /// <value>The result type.</value>
        public InitializeResultType ResultType { get; set; }

        /// <summary>
        /// Gets or sets the message string which describes the reason of error.
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// Contains settings information of face scanner, such as min eye distance and match score.
    /// </summary>
    public class FaceScannerSettings
    {
        /// <summary>
        /// The folder containing face images.
        /// </summary>
        public string FaceImageFolderPath { get; set; }

        /// <summary>
        /// Created by Initialize together with FaceImageFolderPath if it does not exist yet.
        /// </summary>
        public string FaceIdentifyFolderPath { get; set; }

        /// <summary>
        /// Min eyes distance of faces detected.
        /// </summary>
        public double MinEyeDistance { get; set; }

        /// <summary>
        /// Max eyes distance of faces detected.
        /// </summary>
        public double MaxEyeDistance { get; set; }

        /// <summary>
        /// Min match score of faces identified.
        /// </summary>
        public double FaceMatchScore { get; set; }
    }

    /// <summary>
    /// Contains progress information of face scanner detect.
    /// </summary>
    public class FaceDetectProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Remaining time for detection task.
        /// </summary>
        public TimeSpan RemainingTime { get; set; }

        /// <summary>
        /// Count of files which has been detected.
        /// </summary>
        public long DetectedFileNumber { get; set; }

        /// <summary>
        /// Count of files which has not been detected.
        /// </summary>
        public long UndetectedFileNumber { get; set; }
    }

    /// <summary>
    /// Desktop Face Scanner.
    /// Provides interface for face detection and recognition.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "There is no need to implement IDispose for singleton object")]
    public sealed class FaceScanner
    {
        /// <summary>
        /// Single process-wide instance, so subscribers to its events stay attached until they
        /// unsubscribe themselves.
        /// </summary>
        private static readonly FaceScanner instance = new FaceScanner();

        // only once, no need to dispose manually
        private FaceRecognitionImpl recognitionImplementor;

        private FaceDetector detector;

        private FaceIdentifier identifier;

        private TaskDispatcher dispatcher;

        /// <summary>
        /// Guards isStopped and the detector, identifier and dispatcher fields, which Shutdown sets
        /// to null.
        /// </summary>
        private readonly object startStopSyncObj = new object(); // guarantee Suspend and Resume atom.
        private readonly object powerManagementSync = new object();

        /// <summary>
        /// Volatile so IsStopped can read the flag without taking startStopSyncObj.
        /// </summary>
        private volatile bool isStopped;

        private Ellemex.Library.Helper.PowerManagement powerManagement = null;

        static FaceScanner()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(FaceScanner).FullName + " (.cctor)");
        }

        private FaceScanner()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(GetType().FullName + " (.ctor)");
        }

        /// <summary>
        /// Gets the face scanner.
        /// </summary>
        /// <value>Face scanner instance.</value>
        public static FaceScanner Instance
        {
            get { return instance; }
        }

        internal FaceRecognitionImpl Implementor
        {
            get { return recognitionImplementor; }
        }

        /// <summary>
        /// Occurs when a face has been detected.
        /// </summary>
        public event EventHandler<FaceDetectedEventArgs> FaceDetected;

        /// <summary>
        /// Occurs when face detecting progress has changed.
        /// </summary>
        public event EventHandler<FaceDetectProgressChangedEventArgs> DetectProgressChanged;

        /// <summary>
        /// Occurs when a face has been identified.
        /// </summary>
        public event EventHandler<FaceIdentifiedEventArgs> FaceIdentified;

        /// <summary>
        /// Occurs when scanner initialization is finished.
        /// </summary>
        public event EventHandler<InitializeFinishedEventArgs> InitializeFinished;

        /// <summary>
        /// Occurs when detect progress has started.
        /// </summary>
        public event EventHandler ScanStarted;

        /// <summary>
        /// Occurs when detect progress has ended.
        /// </summary>
        public event EventHandler ScanEnded;

        /// <summary>
        /// Occurs when upgrade faces task has changed state.
        /// </summary>
        public event EventHandler<Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs> UpgradeTaskStateChanged;

        /// <summary>
        /// Gets a value indicating whether face scanner is stopped.
        /// </summary>
        /// <value><c>true</c> if is stopped; otherwise, <c>false</c>.</value>
        public bool IsStopped
        {
            get
            {
                // No need to get lock here, just return value
                return isStopped;
            }
        }

        /// <summary>
        /// Initializes face scanner with the settings.
        /// </summary>
        /// <param name="settings">Settings object.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Initialize(FaceScannerSettings settings)
        {
            // With null settings nothing is created and InitializeFinished is never raised.
            if (settings != null)
            {
                try
                {
                    if (!Directory.Exists(settings.FaceImageFolderPath))
                    {
                        Directory.CreateDirectory(settings.FaceImageFolderPath);
                    }

                    if (!Directory.Exists(settings.FaceIdentifyFolderPath))
                    {
                        Directory.CreateDirectory(settings.FaceIdentifyFolderPath);
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    return;
                }

                // The dispatcher must exist before the detector and identifier, which both take
                // it.
                recognitionImplementor = new CognitecFaceRecognitionImpl();
                dispatcher = new TaskDispatcher();
                dispatcher.Started += TaskDispatcher_Started;
                dispatcher.Finished += TaskDispatcher_Ended;

                detector = new FaceDetector(dispatcher);
                detector.FaceDetected += FaceDetector_FaceDetected;
                detector.DetectProgressChanged += FaceDetector_DetectProgressChanged;

                identifier = new FaceIdentifier(dispatcher);
                identifier.FaceIdentified += FaceIdentifier_FaceIdentified;

                // The recognition engine starts on a pool thread. Start methods called before
                // InitializeFinished fires can run against an engine that is not ready yet.
                CustomThreadPool.QueueUserWorkItem(new WaitCallback(InitializeThread), settings);
            }
        }

        private void InitializeThread(object state)
        {
            FaceScannerSettings settings = (FaceScannerSettings)state;

            InitializeResultType result = recognitionImplementor.Initialize(settings) ? InitializeResultType.Success : InitializeResultType.Failure;

            var initializeFinished = InitializeFinished;
            if (initializeFinished != null)
            {
                // Sender is null, and Message is left unset for both results.
                initializeFinished(null, new InitializeFinishedEventArgs { ResultType = result });
            }
        }

        /// <summary>
        /// Stop all tasks.
        /// </summary>
        /// <returns>When the scanner was running and has been stopped, return true; else false.</returns>
        public bool Stop()
        {
            // Stop only shuts down the dispatcher. The detector and identifier are kept so Restart
            // can resume. It returns true only for the call that actually changed the state.
            bool result = false;
            lock (startStopSyncObj)
            {
                result = !isStopped;
                if (!isStopped)
                {
                    isStopped = true;

                    if (dispatcher != null)
                    {
                        dispatcher.Shutdown();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Restart scanning.
        /// </summary>
        /// <returns>When task resume success, return true; else false.</returns>
        public bool Restart()
        {
            // Restart only clears the flag and starts no work; the caller must call a Start method
            // again. It returns false if the scanner was not stopped.
            bool result = false;
            lock (startStopSyncObj)
            {
                result = isStopped;
                if (isStopped)
                {
                    isStopped = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Shutdown face scanner after library initialized.
        /// </summary>
        public void Shutdown()
        {
            // Power management is released first, under its own lock and outside startStopSyncObj,
            // the same way TaskDispatcher_Ended releases it.
            lock (powerManagementSync)
            {
                if (powerManagement != null)
                {
                    powerManagement.Dispose();
                    powerManagement = null;
                }
            }

            lock (startStopSyncObj)
            {
                // Set before the components are detached so that handlers already running drop
                // their non-forced events.
                isStopped = true;

                if (detector != null)
                {
                    detector.FaceDetected -= FaceDetector_FaceDetected;
                    detector.DetectProgressChanged -= FaceDetector_DetectProgressChanged;
                    detector.ClearEvent();
                    detector = null;
                }

                if (identifier != null)
                {
                    identifier.FaceIdentified -= FaceIdentifier_FaceIdentified;
                    identifier.ClearEvent();
                    identifier = null;
                }

                if (dispatcher != null)
                {
                    // Shutdown runs while the Started and Finished handlers are still attached.
                    // They are detached afterwards.
                    dispatcher.Shutdown();

                    dispatcher.Started -= TaskDispatcher_Started;
                    dispatcher.Finished -= TaskDispatcher_Ended;

                    dispatcher = null;
                }
            }

            // The engine is disposed only after the detector and identifier have been released,
            // and outside the lock.
            if (recognitionImplementor != null)
            {
                recognitionImplementor.Dispose();
                recognitionImplementor = null;
            }
        }

        private void TaskDispatcher_Started(object sender, EventArgs e)
        {
            // The lock plus the null check ensure repeated Started events keep a single
            // PowerManagement instance. The ScanStarted event is raised without waiting for this
            // work item.
            CustomThreadPool.QueueUserWorkItem(
                new Action(() =>
                {
                    lock (powerManagementSync)
                    {
                        if (powerManagement == null)
                        {
                            // prohibit sleep.
                            powerManagement = new PowerManagement(PowerManagementModes.AwayMode);
                        }
                    }
                }));


            var scanStarted = ScanStarted;
            if (scanStarted != null)
            {
                scanStarted(this, e);
            }
        }

        void TaskDispatcher_Ended(object sender, EventArgs e)
        {
            // Releases the sleep block once the dispatcher finishes. Shutdown also releases it
            // directly.
            CustomThreadPool.QueueUserWorkItem(
                new Action(() =>
                {
                    lock (powerManagementSync)
                    {
                        if (powerManagement != null)
                        {
                            powerManagement.Dispose();
                            powerManagement = null;
                        }
                    }
                }));

            var scanEnded = ScanEnded;
            if (scanEnded != null)
            {
                scanEnded(this, e);
            }
        }

        /// <summary>
        /// Keys of zero or less are ignored. Queued background work is shut down first so that this
        /// photo is detected on its own. isStopped is not checked, so this works after Stop.
        /// </summary>
        public void ForceDetectFaceFromPhoto(long photoKey, bool shouldRestartDetecting)
        {
            if (photoKey <= 0)
            {
                return;
            }

            lock (startStopSyncObj)
            {
                if (dispatcher != null)
                {
                    dispatcher.Shutdown();
                }

                // now detect the single photo
                if (detector != null)
                {
                    detector.ForceDetectFace(photoKey, shouldRestartDetecting);
                }
            }
        }

        /// <summary>
        /// upgrade faces;
        /// </summary>
        public void StartUpgradeFaces()
        {
            lock (startStopSyncObj)
            {
                if (isStopped)
                {
                    return;
                }

                if (detector == null)
                {                    
                    System.Diagnostics.Trace.TraceError("detector Error!");                    
                    return;
                }

                // detector can NOT be null here! Because we have not shutdown dispatcher yet at this moment.
                if (!CheckSSEStatus())
                {
                    return;
                }

                // A new handler is attached to each upgrade task that is returned. Its state
                // changes are forwarded as UpgradeTaskStateChanged.
                detector.UpgradeFaces().StateChanged += Task_StateChanged;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool CheckSSEStatus()
        {
            bool result = true;

            if (CommonSettings.Instance.StartFaceScan && !CommonSettings.Instance.StopFaceScan)
            {
                if (CommonSettings.Instance.SSECheck)
                {
                    result = CommonSettings.Instance.SSE4Support;
                }
                else
                {
                    try
                    {
                        result = ObdaVan.CPUInfoProxy.IsSupportSSE4();

                        CommonSettings.Instance.SSECheck = true;
                        CommonSettings.Instance.SSE4Support = result;

                        CommonSettings.Instance.Save();
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }

            return result;
        }

        private void Task_StateChanged(object sender, Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs e)
        {
            var taskStateChanged = UpgradeTaskStateChanged;
            if (taskStateChanged != null)
            {
                taskStateChanged(this, e);
            }
        }

        /// <summary>
        /// Detects faces from photos faces, add these faces to database.
        /// </summary>
        public void StartDetectFaces()
        {
            lock (startStopSyncObj)
            {
                if (isStopped)
                {
                    return;
                }

                if (detector == null)
                {                    
                    System.Diagnostics.Trace.TraceError("detector Error!");                    
                    return;
                }

                if (!CheckSSEStatus())
                {
                    return;
                }

                // detector can NOT be null here! Because we have not shutdown dispatcher yet at this moment.
                detector.DetectFaces();
            }
        }

        /// <summary>
        /// Cancels the manual detection for the photo face.
        /// </summary>
        /// <param name="photoKeys"></param>
        public void CancelDetect(IEnumerable<long> photoKeys)
        {
            // This unlocked check is only an early exit. The detector is checked again under the
            // lock because Shutdown may clear it in between.
            if (detector == null)
            {
                System.Diagnostics.Trace.TraceError("detector Error!");
                return;
            }

            lock (startStopSyncObj)
            {
                if (detector != null)
                {
                    detector.CancelDetect(photoKeys);
                }
            }
        }

        private void FaceDetector_FaceDetected(object sender, FaceDetectedEventArgs e)
        {
            // Forced detections always pass. Others are dropped once the scanner is stopped. The
            // lock is held only to read the flag, not while raising the event.
            if (!e.IsForce)
            {
                lock (startStopSyncObj)
                {
                    if (isStopped)
                    {
                        return;
                    }
                }
            }

            var faceDetected = FaceDetected;
            if (faceDetected != null)
            {
                faceDetected(this, e);
            }
        }

        private void FaceDetector_DetectProgressChanged(object sender, FaceDetectProgressChangedEventArgs e)
        {
            var detectProgressChanged = DetectProgressChanged;
            if (detectProgressChanged != null)
            {
                // Unlike the other events, this one is raised with a null sender.
                detectProgressChanged(null, e);
            }
        }

        /// <summary>
        /// Identifies all faces added to database, sends messages to other modules if matches.
        /// </summary>
        public void StartIdentifyFaces()
        {
            lock (startStopSyncObj)
            {
                if (isStopped)
                {
                    return;
                }

                if (identifier == null)
                {
                    System.Diagnostics.Trace.TraceInformation("Face recognition, identifier is empty");
                    return;
                }

                // identifier can NOT be null here! Because we have not shutdown dispatcher yet at this moment.
                identifier.IdentifyFaces();
            }
        }

        /// <summary>
        /// Ignores isStopped and runs a forced identification, whose results bypass the stop check
        /// in FaceIdentifier_FaceIdentified.
        /// </summary>
        public void ForceStartIdentifyFaces()
        {
            lock (startStopSyncObj)
            {
                if (identifier == null)
                {
                    System.Diagnostics.Trace.TraceInformation("Face recognition, identifier is empty");
                    return;
                }

                // identifier can NOT be null here! Because we have not shutdown dispatcher yet at this moment.
                identifier.IdentifyFaces(true);
            }
        }

        private void FaceIdentifier_FaceIdentified(object sender, FaceIdentifiedEventArgs e)
        {
            if (!e.IsForce)
            {
                lock (startStopSyncObj)
                {
                    if (isStopped)
                    {
                        return;
                    }
                }
            }

            var faceIdentified = FaceIdentified;
            if (faceIdentified != null)
            {
                faceIdentified(this, e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static string GetFaceName(string baseImageDirectory, string baseFirDirectory)
        {
            if (String.IsNullOrEmpty(baseImageDirectory) && String.IsNullOrEmpty(baseFirDirectory))
            {
                return null;
            }

            StringBuilder digit = new StringBuilder(Ellemex.Framework.MediaLibrary.MediaLibrary.GenerateGuid());
            digit.Insert(2, '\\');
            digit.Insert(1, '\\');
            string digitStr = digit.ToString();

            string directory = digitStr.ToString().Substring(0, digitStr.LastIndexOf('\\'));

            try
            {
                if (!String.IsNullOrEmpty(baseImageDirectory))
                {
                    string imagePath = Path.Combine(baseImageDirectory.AddTrailingDirectorySeparator(), directory);
                    if (!Directory.Exists(imagePath))
                    {
                        Directory.CreateDirectory(imagePath);
                    }
                }

                if (!String.IsNullOrEmpty(baseFirDirectory))
                {
                    string firPath = Path.Combine(baseFirDirectory.AddTrailingDirectorySeparator(), directory);
                    if (!Directory.Exists(firPath))
                    {
                        Directory.CreateDirectory(firPath);
                    }
                }                
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            
            return digitStr;
        }
    }
}

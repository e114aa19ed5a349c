/*
 * Creates media file assets, either synchronously on request or in the background for queued
 * requests, behind one shared MediaAssetManager instance. Requests go into a queue guarded by a
 * lock. A single BackgroundWorker drains that queue, creating each file's asset and sending
 * per-file results through progress reports to the request's OnProgressChanged event. A
 * ManualResetEvent acts as a pause gate that the worker waits on before each file. Cancelling
 * marks queued requests completed instead of removing them. When a run ends with requests still
 * queued, the completion handler starts the next run, so callers never have to restart the worker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Threading;

using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    public sealed class MediaAssetManager : IDisposable
    {
        #region NewMediaAssetCreatedArgs class

        private class NewMediaAssetCreatedArgs : EventArgs
        {
            public FileAsset FileAsset { get; private set; }

            public NewMediaAssetCreatedArgs(FileAsset fileAsset)
            {
                FileAsset = fileAsset;
            }
        }
        #endregion

        #region MediaAssetFactory class

        sealed class MediaAssetFactory : IDisposable
        {
            /// <summary>
            /// Pending requests in arrival order. The queue is only touched under _gsLocker,
            /// because callers add to it from their own thread while the worker removes from its
            /// own.
            /// </summary>
            private List<MediaFilesAddingUnit> _addAssetRequests = new List<MediaFilesAddingUnit>();
            //for concurrence operation.
            private Object _gsLocker = new object();
            private Object _fileLocker = new object();
            /// <summary>
            /// Pause gate: set means running and reset means paused. While it is reset, the worker
            /// blocks on WaitOne before each file and before finishing a request.
            /// </summary>
            private ManualResetEvent _addMediaEvent;
            /// <summary>
            /// Passed to each asset creation; it stays null until SetCallbackDialog is called.
            /// </summary>
            private ICallbackDialog mCallbackDialog;
            /// <summary>
            /// acutally do add operation
            /// </summary>
            private BackgroundWorker _addMediaWorker;
            /// <summary>
            /// indicate whether make the add operation stop when errors occurs
            /// </summary>
            private bool _errorAbort;
            /// <summary>
            /// true when the last worker run ended because the queue was empty or a request
            /// queued after a cancel was put back for the next run
            /// </summary>
            private bool _queueDrained;

            public MediaAssetFactory()
            {
    
                _errorAbort = false;
                // Starts reset, but AddMediaFilesAsync sets it before any run begins.
                _addMediaEvent = new ManualResetEvent(false);
                _addMediaWorker = new BackgroundWorker();
                // The handlers are attached once here and serve every later run of the same
                // worker.
                _addMediaWorker.RunWorkerCompleted += addMediaFiles_RunWorkerCompleted;
                _addMediaWorker.DoWork += addMediaFiles_DoWork;
                _addMediaWorker.ProgressChanged += addMediaFiles_ProgressChanged;
                _addMediaWorker.WorkerSupportsCancellation = true;
                _addMediaWorker.WorkerReportsProgress = true;
            }

            #region public members

            public void AddMediaFilesAsync(MediaFilesAddingUnit mediaFilesAddingUnit)
            {
                // Setting the gate first means a new request also resumes a paused worker.
                _addMediaEvent.Set();
                InternalAddUnhandledMediaFiles(mediaFilesAddingUnit);
                // When the worker is already running, its loop picks the new request up from the
                // queue, so one worker serves every request; after a cancel, the run that ends
                // starts the next one for it.
                if (!_addMediaWorker.IsBusy)
                    _addMediaWorker.RunWorkerAsync();
            }

            public void SetCallbackDialog(ICallbackDialog callBackDialog)
            {
                mCallbackDialog = callBackDialog;
            }

            /// <summary>
            /// cancel the adding operation.
            /// </summary>
            public void CancelAsync()
            {
                // Queued requests stay in the queue but are marked completed, so the running loop
                // or the next one reports each as cancelled instead of adding its files.
                InternalClearUnhandledRequsts();
                if (_addMediaWorker != null && _addMediaWorker.IsBusy)
                    _addMediaWorker.CancelAsync();
                // The gate is set last so that a paused worker wakes up, sees the pending cancel
                // and stops; without this, WaitOne would block forever.
                _addMediaEvent.Set();
            }

            /// <summary>
            /// pause the adding operation.
            /// </summary>
            public void PauseAddingFiles()
            {
                // Only a busy worker can be paused; calling this while idle leaves the gate set.
                if (_addMediaWorker != null && _addMediaWorker.IsBusy)
                    _addMediaEvent.Reset();
            }

            /// <summary>
            /// continue the adding operation.
            /// </summary>
            public void ContinueAddingFiles()
            {
                // Resuming an idle worker does nothing; the next AddMediaFilesAsync sets the gate
                // anyway.
                if (_addMediaWorker != null && _addMediaWorker.IsBusy)
                    _addMediaEvent.Set();
            }

            /// <summary>
            /// indicate if the manager is adding media file
            /// </summary>
            public bool IsAddingFiles()
            {
                if (_addMediaWorker == null) return false;
                else  return _addMediaWorker.IsBusy;
            }

            #endregion

            #region FileAssetCreateLock class
            sealed class FileAssetCreateLock
            {
                public FileAssetCreateLock(string filePath)
                {
                    FilePath = filePath;
                }

                public string FilePath
                {
                    get; private set;
                }
            }
            #endregion

            #region ProgressArgs class

            /// <summary>
            /// ReportProgress carries a single user state object, so this pairs the request with
            /// either a per-file AssetAdderProgressChangedArgs or its AssetAdderCompletedArgs.
            /// </summary>
            sealed class ProgressArgs
            {
                public MediaFilesAddingUnit MediaFilesAddingUnit { get; set; }

                public object ProgressResult { get; set; }

                public ProgressArgs(MediaFilesAddingUnit mediaFilesAddingUnit, object progressResult)
                {
                    MediaFilesAddingUnit = mediaFilesAddingUnit;
                    ProgressResult = progressResult;
                }

            }
            #endregion
     
            /// <summary>
            /// Returns null for a null or empty name. On the application's UI dispatcher thread, it
            /// runs detection synchronously through AssetHelper.AssetDispathcer and turns any
            /// exception into null. On another thread it calls the detector directly, so exceptions
            /// such as AssetProtectedByDRMException reach the worker's catch clauses. The thumbnail
            /// is loaded only for a non-null result.
            /// </summary>
            private static FileAsset CreateFileAssetDirectly(string fullName, AddAVInfo addInfo, bool loadThumbnail, ICallbackDialog callbackDialog)
            {
                if (string.IsNullOrEmpty(fullName)) return null;

                FileAsset ret = null;
                if (Application.Current.Dispatcher == Dispatcher.CurrentDispatcher)
                {
                    ret = (FileAsset)AssetHelper.AssetDispathcer.Invoke(
                        new GetAsset(() => 
                        {
                            try
                            {
                                return FileAssetDetector.GetFileAsset(fullName, addInfo, callbackDialog, true);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }));
                }
                else
                {
                    ret = FileAssetDetector.GetFileAsset(fullName, addInfo, callbackDialog, false);
                }
                if (ret != null)
                {
                    if (loadThumbnail)
                       ret.LoadThumbnail();
                }

                return ret;
            }

            /// <summary>
            /// Dispatcher.Invoke needs a delegate type; this one returns the asset as object, which
            /// the caller casts back.
            /// </summary>
            private delegate object GetAsset();

            /// <summary>
            /// just used for getting fileAsset, it won't add asset to player, u need add asset to player explicitly
            /// </summary>
            internal FileAsset InternalCreateMediaAsset(string fileName, AddAVInfo addAVInfo, bool loadThumbnail)
            {
                FileAsset ret = null;
                // All creation runs under _fileLocker, so the worker and TryGetMediaAsset callers
                // create one asset at a time.
                lock (_fileLocker)
                {
                    if (ret == null)
                    {
                        ret = CreateFileAssetDirectly(fileName, addAVInfo, loadThumbnail, mCallbackDialog);
                        //Create slideshow segments together with the slideshow
                        VideoFile video = ret as VideoFile;
                        if ((video != null) && video.IsSlideShow && (video.SlideArray != null))
                        {
                            // Each slide picture gets its own asset with a thumbnail, but those
                            // objects are not kept; only the video asset is returned.
                            foreach (SlideshowSegment segment in video.SlideArray)
                            {
                                CreateFileAssetDirectly(segment.PicturePath, null, true, mCallbackDialog);
                            }
                        }
                    }
                }
                return ret;
            }

            /// <summary>
            /// Per-file results are forwarded to the request's OnProgressChanged unless a cancel is
            /// pending, so files finished after CancelAsync are not reported to listeners. Reports
            /// whose request is null are dropped.
            /// </summary>
            private void addMediaFiles_ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                ProgressArgs progressArgs = e.UserState as ProgressArgs;
                if (progressArgs.MediaFilesAddingUnit == null)
                    return;
                if (progressArgs.ProgressResult is AssetAdderProgressChangedArgs)
                {
                    if ((_addMediaWorker != null) && (!_addMediaWorker.CancellationPending))
                    {
                        AssetAdderProgressChangedArgs progressChangedArgs = progressArgs.ProgressResult as AssetAdderProgressChangedArgs;
                        progressArgs.MediaFilesAddingUnit.OnNotifyProgressChanged(e.ProgressPercentage, progressChangedArgs);
                    }
                }
                else
                {
                    AssetAdderCompletedArgs mediaFilesAddedArgs = progressArgs.ProgressResult as AssetAdderCompletedArgs;
                }
            }

            /// <summary>
            /// Accepts an absolute path or a file URI and returns its local path; C:\v\a.mp4 stays
            /// C:\v\a.mp4. A relative or null name gives the empty string, which the caller then
            /// reports as NotExist.
            /// </summary>
            string GetValidFilePath(string filePath)
            {
                try
                {
                    Uri uri = new Uri(filePath);
                    return uri.LocalPath;
                }
                catch(ArgumentNullException)
                {
                    return string.Empty;
                }
                catch(UriFormatException)
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Runs on the worker thread and takes requests from the front of the queue one at a
            /// time. Each request is either reported as cancelled, or has its files added in the
            /// dictionary's enumeration order. Files that are added get one progress report each,
            /// and the request ends with a final report carrying its AssetAdderCompletedArgs.
            /// </summary>
            private void addMediaFiles_DoWork(object sender, DoWorkEventArgs e)
            {
                MediaFilesAddingUnit mediaFilesAddingUnit = null;
                // _queueDrained becomes true only after the loop ends. The early returns leave it
                // false, so the completion handler then does not start another run.
                _queueDrained = false;

                // Drains the queue until it is empty, so requests queued while running are handled
                // by the same run; one queued after a cancel waits for the next run.
                while ((mediaFilesAddingUnit = InternalRetriveUnhandledMediaFiles()) != null)
                {
                    AssetAdderCompletedArgs addCompArg = new AssetAdderCompletedArgs(false, false);
                    // A request queued after a cancel goes back to the queue and this run ends, so
                    // the next run, which starts without the pending cancel, adds its files.
                    if (_addMediaWorker.CancellationPending && mediaFilesAddingUnit.RequestCompleted == false)
                    {
                        lock (_gsLocker)
                        {
                            // Reinserting at index 0 keeps the request ahead of any queued later,
                            // so it is the first one the next run takes.
                            _addAssetRequests.Insert(0, mediaFilesAddingUnit);
                        }
                        break;
                    }
                    // Reaching this branch means the request is marked completed. It is reported
                    // at 0 percent with IsCancelled set and its files are skipped. The loop goes
                    // on, so every marked request gets such a report.
                    if(_addMediaWorker.CancellationPending || mediaFilesAddingUnit.RequestCompleted == true)
                    {
                        e.Cancel = true;
                        addCompArg.IsCancelled = true;
                        
                        _addMediaWorker.ReportProgress(0, new ProgressArgs(mediaFilesAddingUnit, addCompArg));
                    }
                    else
                    {
                        e.Result = addCompArg;

                        IDictionary<string, AddAVInfo> requests = mediaFilesAddingUnit.FilesToAdd;
                        // A request without a file dictionary ends the whole run at once, and
                        // later queued requests wait for the next AddMediaFilesAsync.
                        if (requests == null) return;
                        int index = 0;
                        foreach (KeyValuePair<string, AddAVInfo> fileToAdd in requests)
                        {
                            //pause 
                            _addMediaEvent.WaitOne();
                            // Checking for a cancel right after the gate catches a cancel made
                            // while paused, because CancelAsync sets the gate to wake this thread.
                            if (_addMediaWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                addCompArg.IsCancelled = true;
                                break;
                            }
                            
                            // index counts the files handled so far, so with three files the
                            // reports carry 33, 66 and 100 percent (integer division).
                            index++;
                            string fileName = GetValidFilePath(fileToAdd.Key);
                            try
                            {
                                // A missing file is reported as NotExist and the loop continues
                                // with the next file; this branch never stops the run.
                                if (!File.Exists(fileName))
                                {
                                    _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit,
                                          new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.NotExist, null)));
                                    addCompArg.HasError = true;
                                    NVTrace.TraceOutput("Add media file ({0}) failed, because of this file doesn't exist!", fileName);
                                    continue;
                                }
                                // A second cancel check before the costly asset creation; a cancel
                                // here skips this file and the rest of the request.
                                if (_addMediaWorker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    addCompArg.IsCancelled = true;
                                    break;
                                }
                                // .wtv and .dvr-ms files are never opened; they are reported below
                                // as NotSupport, the same as a file the detector could not create.
                                FileAsset fa = (fileName.EndsWith(".wtv", StringComparison.CurrentCultureIgnoreCase) || fileName.EndsWith(".dvr-ms", StringComparison.CurrentCultureIgnoreCase))? null :InternalCreateMediaAsset(fileName, fileToAdd.Value, true);
                                if (fa != null)
                                {
                                    _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit, new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.NoError, fa)));
                                }
                                else
                                {
                                    _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit, new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.NotSupport, null)));
                                    NVTrace.TraceOutput("Add media file ({0}) failed, because of lack corresponding codec!", fileName);
                                    addCompArg.HasError = true;
                                    if (_errorAbort)
                                    {
                                        return;
                                    }
                                }
                              
                            }
                            catch (InvalidOperationException ex)
                            {
                                // An InvalidOperationException is logged and marks the request as
                                // failed, but no per-file report is sent for this file.
                                NVTrace.ErrorOutput("Add media file ({0}) failed, because of InvalidOperationException(detail:{1})!", fileName, ex.Message);
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                NVTrace.ErrorOutput("Add media file ({0}) failed, because of COMException(detail:{1})!", fileName, ex.Message);
                                _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit, new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.InternalError, null)));
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (AssetProtectedByDRMException)
                            {
                                // Each of these exception types maps to its own AssetAddErrCode in
                                // the per-file report, so listeners can tell DRM, missing decoder
                                // and audio problems apart.
                                _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit,
                                   new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.ProtectedByDRM, null)));
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (LackDecoderException)
                            {
                                NVTrace.ErrorOutput("Add media file ({0}) failed, because of lack corresponding codec!", fileName);
                                _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit,
                                  new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.LackQuickTimeDecoder, null)));
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (AssetNoAudioSupportException)
                            {
                                NVTrace.ErrorOutput("The file {0} only include HD-Audio", fileName);
                                _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit,
                                   new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.NoAudioSupport, null)));
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (AssetUnknownAudioException)
                            {
                                NVTrace.ErrorOutput("Unsupported audio format");
                                _addMediaWorker.ReportProgress(index * 100 / requests.Count, new ProgressArgs(mediaFilesAddingUnit,
                                   new AssetAdderProgressChangedArgs(fileName, SelleVan.Assets.Interface.AssetAddErrCode.UnknowAudioFormat, null)));
                                addCompArg.HasError = true;
                                if (_errorAbort)
                                {
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {           
                                // Any other exception is only traced: no report is sent for this
                                // file, HasError is not set, and the loop moves on.
                                NVTrace.ExceptionOutput(ex);
                            }

                        }
                        // The gate is checked once more so that a pause also holds back the
                        // request's completion; after a cancel the gate is already set and this
                        // passes.
                        _addMediaEvent.WaitOne();
                        // Once marked completed, the same object is reported as cancelled if it is
                        // ever dequeued again, instead of being added a second time.
                        mediaFilesAddingUnit.RequestCompleted = true;
                        // The completion report goes through ProgressChanged with the
                        // AssetAdderCompletedArgs as its result, even when the file loop stopped
                        // on a cancel.
                        _addMediaWorker.ReportProgress(100, new ProgressArgs(mediaFilesAddingUnit, addCompArg));
                    }
                }
                // Reached when the queue is empty or when a request was put back after a cancel;
                // in both cases the completion handler may restart for anything still queued.
                _queueDrained = true;
            }

            /// <summary>
            /// BackgroundWorker is no longer busy when this handler runs and its cancel flag is
            /// cleared, so RunWorkerAsync can start a fresh run here. This covers a request that
            /// AddMediaFilesAsync queued while the worker was still busy, and a request put back
            /// after a cancel; both would otherwise sit in the queue until the next
            /// AddMediaFilesAsync.
            /// </summary>
            private void addMediaFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                bool pending;
                lock (_gsLocker)
                {
                    pending = _addAssetRequests.Count > 0;
                }
                if (_queueDrained && pending && !_addMediaWorker.IsBusy)
                    _addMediaWorker.RunWorkerAsync();
            }

            #region MemoryCache operation

            private void InternalAddUnhandledMediaFiles(MediaFilesAddingUnit mediaFilesAddingUnit)
            {
                lock (_gsLocker)
                {
                    _addAssetRequests.Add(mediaFilesAddingUnit);
                }
            }

            /// <summary>
            /// Dequeues from the front under the lock; it returns null when the queue is empty,
            /// which ends the worker's loop.
            /// </summary>
            private MediaFilesAddingUnit InternalRetriveUnhandledMediaFiles()
            {
                lock (_gsLocker)
                {
                    if (_addAssetRequests.Count > 0)
                    {
                        MediaFilesAddingUnit unit = _addAssetRequests[0];
                        _addAssetRequests.RemoveAt(0);
            
                        return unit;
                    }
                }
                return null;
            }

            /// <summary>
            /// Marks each queued request instead of removing it, so each one still reaches the
            /// worker and gets a cancelled report.
            /// </summary>
            private void InternalClearUnhandledRequsts()
            {
                lock (_gsLocker)
                {
                    foreach (var v in _addAssetRequests)
                        v.RequestCompleted = true;
                }
            }
            #endregion

            #region IDisposable Members

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_addMediaWorker != null)
                    {
                        if (_addMediaWorker.IsBusy)
                            _addMediaWorker.CancelAsync();
                        _addMediaWorker.Dispose();
                    }
                }
            }

            /// <summary>
            /// Requests cancellation without waiting for a running worker to finish, then releases
            /// the pause event.
            /// </summary>
            public void Dispose()
            {
                if (_addMediaWorker.IsBusy)
                    _addMediaWorker.CancelAsync();
                _addMediaEvent.Close();
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion

        private static Object _instanceLocker = new object();
        private static MediaAssetManager _instance;
        private MediaAssetFactory  _mediaAssetFactory;

        #region public members

        /// <summary>
        /// Created on first use with double-checked locking under _instanceLocker. The private
        /// constructor makes this the only instance, so every caller shares one queue and one
        /// worker.
        /// </summary>
        public static MediaAssetManager Instant
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLocker)
                    {
                        if (_instance == null)
                            _instance = new MediaAssetManager();
                    }
                }

                return _instance;
            }
        }

        private MediaAssetManager()
        {
            _mediaAssetFactory = new MediaAssetFactory();
        }

        public void SetCallbackDialog(ICallbackDialog callbackDialog)
        {
            if (_mediaAssetFactory != null)
            {
                _mediaAssetFactory.SetCallbackDialog(callbackDialog);
            }
        }

        /// <summary>
        /// to add media files asynchronously 
        /// </summary>
        /// <param name="mediaFilesAddingUnit">the files to add and where the request comes from</param>
        public void AddMediaFilesAsync(MediaFilesAddingUnit mediaFilesAddingUnit)
        {
            _mediaAssetFactory.AddMediaFilesAsync(mediaFilesAddingUnit);
        }


        /// <summary>
        /// Wraps a single file in a request with a default AddAVInfo, no source and CanUndo false.
        /// The request's ID stays Guid.Empty and no event handlers are attached, so the caller gets
        /// no progress or completion notice for it.
        /// </summary>
        public void AddMediaFileAsync(string fileName)
        {
            var files = new Dictionary<string, AddAVInfo>();
            files.Add(fileName, new AddAVInfo());
            MediaFilesAddingUnit unit = new MediaFilesAddingUnit();
            unit.FilesToAdd = files;
            unit.RequestCompleted = false;
            unit.CanUndo = false;
            unit.RequestSource = null;

            Instant.AddMediaFilesAsync(unit);
        }

        /// <summary>
       /// cancel the adding operation.
       /// </summary>
        public void CancelAsync()
        {
            _mediaAssetFactory.CancelAsync();
        }

        /// <summary>
        /// pause the adding operation.
        /// </summary>
        public void PauseAddingFiles()
        {
            _mediaAssetFactory.PauseAddingFiles();
        }

        /// <summary>
        /// continue the adding operation.
        /// </summary>
        public void ContinueAddingFiles()
        {
            _mediaAssetFactory.ContinueAddingFiles();
        }

        /// <summary>
        /// indicate if the manager is adding media file
        /// </summary>
        public bool IsAddingFiles()
        {
            return _mediaAssetFactory.IsAddingFiles();
        }

        /// <summary>
        /// to create the media asset with specified file, the media asset isn't added to asset player untill you invoke the AddMeidaFilesAsync action
        /// </summary>
        public FileAsset TryGetMediaAsset(string fileName)
        {
            // The single-argument form always loads the thumbnail.
            return TryGetMediaAsset(fileName, true);
        }

        /// <summary>
        /// to create the media asset with specified file, the media asset isn't added to asset player untill you invoke the AddMeidaFilesAsync action
        /// </summary>
        public FileAsset TryGetMediaAsset(string fileName, bool loadThumbnail)
        {
            FileAsset asset = null;
            // Creation runs synchronously on the calling thread and may wait for a creation the
            // worker holds under _fileLocker. Any exception becomes a null result instead of
            // propagating, and no AddAVInfo is passed.
            try
            {
                asset = _mediaAssetFactory.InternalCreateMediaAsset(fileName, null, loadThumbnail);
            }
            catch (NVException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            return asset;
        }

        #endregion

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_mediaAssetFactory != null)
                {
                    _mediaAssetFactory.Dispose();
                }
            }
        }

        /// <summary>
        /// Disposes the factory, which cancels any running worker and releases its pause event.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

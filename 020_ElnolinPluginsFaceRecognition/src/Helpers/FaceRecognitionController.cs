/*
 * A process-wide singleton that ties a face scanner to the local media library: it reacts to
 * library changes, starts and cancels face detection and identification, and stores their results
 * through FaceOperations. The static constructor builds the instance, which at once subscribes to
 * library file, device, folder-rename and task-completion events and to face data changes.
 * Initialize moves the scanner state from None to Processing, hooks the scanner's events and
 * starts scanner setup; the completion handler then sets Success or Failed and, on success, queues
 * a pending upgrade, detection and identification. The start paths funnel through
 * CheckFaceDetectable, which requires a ready scanner, no user stop and auto detection enabled,
 * and most work is queued on CustomThreadPool. A single forced photo key is tracked so that
 * ForceDetectingStateChanged reports Started and then Finished or Cancel for that photo.
 */
using Ellemex;
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugin.FaceScannerLib;
using Elnolin.Plugins.FaceRecognition.Properties;
using Elnolin.Plugins.FaceRecognition.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.Helpers;
using Elnolin.Sdk.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Trace = System.Diagnostics.Trace;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// 人脸识别控制器。初始化人脸检测分析模块，负责调用检测分析接口，并把检测分析的结果交给后续模块。
    /// </summary>
    public class FaceRecognitionController
    {
        /// <summary>
        /// Only a change to the file's modification time counts. LibraryAdapter_FilesChanged
        /// intersects each modified file's ChangedProperties with this array, so changes to other
        /// properties never cancel detection of that picture.
        /// </summary>
        readonly string[] careFileProperties = new string[] { "FileModificationTime" };
        /// <summary>
        /// Set once by the static constructor and returned by Instance.
        /// </summary>
        private static readonly FaceRecognitionController instance;

        /// <summary>
        /// The library whose events drive detection and whose Invoke and BeginInvoke calls run the
        /// database queries; its handlers are attached in the constructor and detached in Shutdown.
        /// </summary>
        private readonly Ellemex.Framework.MediaLibrary.LibraryAdapter libraryAdapter = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary;
        /// <summary>
        /// Face扫描器初始化标志
        /// </summary>
        private FaceScannerInitializeState scannerInitializeState;
        /// <summary>
        /// 用户取消操作
        /// </summary>
        private bool isUserCancelDetect = false;

        /// <summary>
        /// Guards scannerInitializeState, which Initialize, the scanner's completion callback and
        /// the availability checks on pool threads all read or write.
        /// </summary>
        private object syncObj = new object();

        /// <summary>
        /// 已经强制检测的照片（PhotoKey）。用于防止同一照片多次强制检测。初始值设定为 -1，此值无意义。
        /// </summary>
        private long forceDetectingPhotoKey = -1;

        /// <summary>
        /// 调用静态构造函数，创建 FaceRecognitionController 单件对象。
        /// </summary>
        static FaceRecognitionController()
        {
            // Building the instance here makes it, and its event subscriptions, exist before
            // Instance is first read.
            instance = new FaceRecognitionController();

            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(FaceRecognitionController).FullName + " (.cctor)");
        }

        private FaceRecognitionController()
        {

            Ellemex.Library.Diagnostics.Trace.SetMark(this.GetType().FullName + " (.ctor)");
            // These subscriptions exist from the first use of Instance, before Initialize; the
            // start paths recheck scanner state through CheckFaceDetectable, so they stay idle
            // until initialization succeeds.
            libraryAdapter.FilesChanged += new EventHandler<MediaLibraryFilesChangedEventArgs>(LibraryAdapter_FilesChanged);
            libraryAdapter.DeviceChanged += new EventHandler<MediaLibraryDeviceChangedEventArgs>(LibraryAdapter_DeviceChanged);
            libraryAdapter.FolderRenamed += new EventHandler<FolderRenameEventArgs>(LibraryAdapter_FolderRenamed);
            libraryAdapter.TaskScheduler.TaskCompleted += TaskScheduler_TaskCompleted;

            // Face insertions or updates made elsewhere lead to identification through
            // FaceOperations_FaceChanged.
            FaceOperations.FaceChanged += new EventHandler<FaceDataChangedEventArgs>(FaceOperations_FaceChanged);
        }


        /// <summary>
        /// 当强制检测某张照片的状态发生改变时，产生该事件。
        /// </summary>
        /// <remarks>
        ///     <para><see cref="ForceDetectingStateChanged"/> 事件，仅当强制检测某张照片的状态发生改变时，才触发。
        ///     对于非强制检测照片的状态改变时，不会触发此事件。</para>
        ///     
        ///     <para><see cref="ForceDetectingStateChanged"/> 事件触发不会向任何一个订阅方传输指定的 <see cref="PhotoKey"/> 值。
        ///     订阅方需要自行检查 <see cref="PhotoKey"/> 值是否是关注的值。</para>
        /// </remarks>
        public event EventHandler<ForceDetectingEventArgs> ForceDetectingStateChanged;


        /// <summary>
        /// 人脸扫描器状态发生更改
        /// </summary>
        public event EventHandler<FaceScannerStateChangedEventArgs> FaceScannerStateChanged;

        /// <summary>
        /// When a thumbnail extraction or thumbnail upgrade task finishes, detection is queued
        /// again; StartDetectFaces rechecks CheckFaceDetectable when it runs, so nothing starts
        /// while scanning is off.
        /// </summary>
        private void TaskScheduler_TaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            if (e.Task is ThumbnailExtractionTask || e.Task is ThumbnailUpgradeTask)
            {
                this.StartDetectFaces();
            }
        }

        /// <summary>
        /// 文件发生了变化（添加、删除、修改），
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LibraryAdapter_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
        {
            IList<long> modifiedFiles = null;
            // The cancel and restart branch runs only when detection is allowed; the CleanFaces
            // step at the end runs regardless.
            if (this.CheckFaceDetectable())
            {
                List<long> modifiedPhotos = new List<long>();

                if (e.Deleted.Any())
                {
                    // Only deleted pictures whose IsFaceDetected is false are collected, so
                    // pictures that were already detected are not sent to CancelDetect.
                    List<long> deletedPhotos = e.Deleted
                        .Where(file => file.MediaKind == MediaKind.Picture)
                        .Where(file => !file.IsFaceDetected)
                        .Select(file => file.PKFile)
                        .ToList();
                    //如果删除的照片未进行人脸检测，则取消进行人脸检测
                    modifiedPhotos.AddRange(deletedPhotos);
                }

                if (e.Modified.Any())
                {
                    // A file counts only when ChangedProperties is non-null and shares a name with
                    // careFileProperties; for example a picture whose only changed property is
                    // FileModificationTime is included, while one with ChangedProperties null is
                    // skipped.
                    modifiedFiles = e.Modified
                        .Where(file => file.ChangedProperties != null && file.ChangedProperties.Intersect(this.careFileProperties).Any())
                        .Where(file => file.MediaKind == MediaKind.Picture)
                        .Select(file => file.PKFile)
                        .ToList();
                    //合并修改的图片的Key
                    modifiedPhotos.AddRange(modifiedFiles);
                }
                // Cancelling takes precedence: when deleted or modified photos exist, added files
                // in the same event do not call StartDetectFaces here, but CancelDetectPhotos
                // restarts detection itself after cancelling.
                if (modifiedPhotos.Any())
                {
                    this.CancelDetectPhotos(modifiedPhotos);
                }
                else if (e.Added.Any())
                {
                    this.StartDetectFaces();
                }
            }
            // Any deleted picture, detected or not, triggers CleanFaces, and this happens even
            // when detection is disabled or the scanner is not ready.
            if (e.Deleted.Any(item => item.MediaKind == MediaKind.Picture))
            {
                FaceOperations.CleanFaces();
            }
        }

        /// <summary>
        /// 设备链接状态发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LibraryAdapter_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
        {
            // A null event or drive is ignored, as is every device change while detection is not
            // allowed.
            if (e != null && e.Drive != null && this.CheckFaceDetectable())
            {
                // A connected drive just queues detection again.
                if (e.Drive.IsConnected)
                {
                    this.StartDetectFaces();
                }
                else
                {
                    // The enum name is taken as a string here so the query compares stored
                    // MediaKindString values against it.
                    string mediaKindString = MediaKind.Picture.ToString();
                    // The query and the cancel request run through the adapter's BeginInvoke, not
                    // on this handler's call.
                    libraryAdapter.BeginInvoke(mediaLibrary =>
                    {
                        // Collects keys of pictures whose StateInternal is null or lacks the
                        // FaceDetected bit and whose folder is e.Entity's folder; a picture with
                        // StateInternal null or 0 qualifies, while one with the FaceDetected bit
                        // set is skipped.
                        var modifiedPhotos = (from file in mediaLibrary.Entities.File
                                              where file.MediaKindString == mediaKindString
                                              where file.StateInternal == null || (file.StateInternal & (int)FileStates.FaceDetected) == 0
                                              from folder in mediaLibrary.Entities.Folder
                                              where folder.PKFolder == file.FKFolder && folder.PKFolder == e.Entity.PKFolder
                                              select file.PKFile
                                             ).ToList();

                        if (modifiedPhotos != null && modifiedPhotos.Any())
                        {
                            this.CancelDetectPhotos(modifiedPhotos);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// A renamed folder gets the same treatment as a disconnected drive: its undetected
        /// pictures are cancelled and CancelDetectPhotos then restarts detection.
        /// </summary>
        private void LibraryAdapter_FolderRenamed(object sender, FolderRenameEventArgs e)
        {
            if (CheckFaceDetectable())
            {
                libraryAdapter.BeginInvoke((mediaLibrary) =>
                {
                    string mediaKindString = MediaKind.Picture.ToString();
                    // Method-syntax form of the disconnect query: pictures without the
                    // FaceDetected bit, joined to folders and restricted to e.Entity's PKFolder.
                    var values = mediaLibrary.Entities.File.Where(file => file.MediaKindString == mediaKindString)
                    .Where(file => file.StateInternal == null || (file.StateInternal & (int)FileStates.FaceDetected) == 0)
                    .SelectMany(file => mediaLibrary.Entities.Folder, (file, folder) => new { file, folder })
                    .Where(item => item.folder.PKFolder == item.file.FKFolder)
                    .Where(item => item.folder.PKFolder == e.Entity.PKFolder)
                    .Select(item => item.file.PKFile);
                    var modifiedPhotos = values
                    .ToList();
                    if (modifiedPhotos != null && modifiedPhotos.Any())
                    {
                        CancelDetectPhotos(modifiedPhotos);
                    }
                });
            }
        }

        #region 人脸操作事件

        /// <summary>
        /// Only FaceUpdateOrInsert changes lead to identification; other change types, or a state
        /// where detection is not allowed, return early.
        /// </summary>
        private void FaceOperations_FaceChanged(object sender, FaceDataChangedEventArgs e)
        {
            if (e.ChangedType != FaceDataChangedType.FaceUpdateOrInsert)
            {
                return;
            }

            if (!CheckFaceDetectable())
            {
                return;
            }

            StartIdentifyFaces();
        }

        #endregion

        #region 人脸检测事件

        /// <summary>
        /// Handles the end of scanner setup started by Initialize, on success or failure.
        /// </summary>
        private void FaceScanner_InitializeFinished(object sender, InitializeFinishedEventArgs e)
        {
            if (e.ResultType == InitializeResultType.Success) //成功初始化
            {
                // The state is stored under the lock before any start call, because
                // StartDetectFaces and StartIdentifyFaces read it through IsFaceScanerAvailable on
                // pool threads.
                lock (syncObj)
                {
                    scannerInitializeState = FaceScannerInitializeState.Success;
                }
                // With auto detection disabled the method returns here, so no upgrade, detection
                // or identification is started and the unsubscribe at the end is not reached.
                if (IsDisableAutoDetection)
                    return;
                // A configuration value of exactly "false" under this key starts the FIR upgrade;
                // a missing item or any other value skips it.
                Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    var upgradeConfigItem = mediaLibrary.Entities.Configuration.FirstOrDefault(item => item.Key == "LibraryUpgrade.FaceFIRUpgradeConfig.Bool");
                    if (upgradeConfigItem != null && (upgradeConfigItem.Value == "false") && IsFaceScanerAvailable())
                    {
                        StartUpgradeFaces();
                    }
                }, DispatcherPriority.Normal);
                // Both calls only queue work; each rechecks CheckFaceDetectable when it runs.
                StartDetectFaces();
                StartIdentifyFaces();
            }
            else
            {
                lock (syncObj)
                {
                    // Failed makes IsFaceScanerAvailable false and IsFaceScanerInitialized true,
                    // so later Initialize calls return at once and do not retry.
                    scannerInitializeState = FaceScannerInitializeState.Failed;
                }
                Trace.TraceInformation(e.Message);
            }
            // Reached on failure and on success with auto detection enabled.
            FaceScanner.Instance.InitializeFinished -= this.FaceScanner_InitializeFinished;
        }

        /// <summary>
        /// Raised by the scanner when scanning begins: subscribers are told, the progress view
        /// model is switched on and the persisted flags record the start.
        /// </summary>
        private void FaceScanner_ScanStarted(object sender, EventArgs e)
        {
            FaceScannerStateChanged?.Invoke(this, new FaceScannerStateChangedEventArgs { IsStarted = true });

            // The view model is updated through the application dispatcher rather than on the
            // thread that raised the event.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { FaceScanProgressViewModel.Instance.StartStop(true); }));
            // ScanEnded later sets StopFaceScan to true but leaves StartFaceScan as it is.
            CommonSettings.Instance.StartFaceScan = true;
            CommonSettings.Instance.StopFaceScan = false;
            CommonSettings.Instance.Save();
        }

        private void FaceScanner_ScanEnded(object sender, EventArgs e)
        {
            FaceScannerStateChanged?.Invoke(this, new FaceScannerStateChangedEventArgs { IsStarted = false });

            Application.Current.Dispatcher.BeginInvoke(new Action(() => { FaceScanProgressViewModel.Instance.StartStop(false); }));
            // Face cleanup is queued on the library adapter with SystemIdle priority instead of
            // running in this handler.
            libraryAdapter.BeginInvoke(DispatcherPriority.SystemIdle, mediaLibrary =>
            {
                FaceOperations.CleanAll();
            });
            CommonSettings.Instance.StopFaceScan = true;
            CommonSettings.Instance.Save();
        }

        private void FaceScanner_DetectProgressChanged(object sender, FaceDetectProgressChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { FaceScanProgressViewModel.Instance.UpdateProgress(e); }));
        }

        #region FaceScanner 发生人脸检测结果事件
        /// <summary>
        /// Handles one photo's detection result in a fixed order: store it, retry if storing fails,
        /// then report the forced photo's state.
        /// </summary>
        private void FaceScanner_FaceDetected(object sender, FaceDetectedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A cancelled photo skips storing and identification but still reaches the
            // forced-photo report below, which then reports Cancel.
            if (!e.BasePhoto.IsCanceled)
            {
                // 此句判断不要 if 语句块里面
                if (!FaceOperations.ProcessFaceDetected(e.BasePhoto, e))
                {
                    // When storing fails, detection is retried: the forced photo is forced again,
                    // any other photo restarts normal detection. The return skips the state event,
                    // so a forced photo stays at Started until a later result.
                    if (e.BasePhoto != null && e.BasePhoto.PhotoKey == forceDetectingPhotoKey)
                    {
                        ForceDetectFace(forceDetectingPhotoKey);
                    }
                    //重新进行人脸检测
                    else
                        StartDetectFaces();
                    return;
                }
                else
                {
                    // Identification is queued only when the result carries a face list.
                    if (e.DetectedFaces != null)
                    {
                        StartIdentifyFaces();
                    }
                }
            }


            // Reached after a stored result or a cancelled photo. Finished needs the photo entity
            // present, not cancelled and marked IsFaceDetected; anything else reports Cancel.
            // Sender is null, so subscribers match on PhotoKey.
            if (e.BasePhoto != null && e.BasePhoto.PhotoKey == forceDetectingPhotoKey)
            {
                ForceDetectingStateChanged?.Invoke(null, new ForceDetectingEventArgs
                {
                    PhotoKey = forceDetectingPhotoKey,
                    State = (e.BasePhoto.PhotoEntity != null && !e.BasePhoto.IsCanceled && e.BasePhoto.PhotoEntity.IsFaceDetected) ? ForceDetectingState.Finished : ForceDetectingState.Cancel,
                });
            }
        }
        #endregion

        #region FaceScanner 发生人脸识别结果事件
        /// <summary>
        /// Stores one identification result and retries identification when storing fails.
        /// </summary>
        private void FaceScanner_FaceIdentified(object sender, FaceIdentifiedEventArgs e)
        {
            // -1 is passed to SaveFaceMatches when the result has no matched face.
            long matchedFaceKey = -1;
            if (e.MatchedFace != null)
            {
                matchedFaceKey = e.MatchedFace.FaceKey;
            }
            //  此句判断不要 if 语句块里面
            if (!FaceOperations.SaveFaceMatches(e.RecognizedFace.FaceKey, matchedFaceKey, e.MatchedScore))
            {
                // A failed store of a forced identification is requeued with
                // ForceStartIdentifyFaces, checking only scanner availability; the normal path
                // goes through StartIdentifyFaces, which also requires CheckFaceDetectable.
                if (e.IsForce)
                {
                    CustomThreadPool.QueueUserWorkItem(() =>
                    {
                        if (IsFaceScanerAvailable())
                        {
                            FaceScanner.Instance.ForceStartIdentifyFaces();
                        }
                    });
                }
                else
                    StartIdentifyFaces();
            }
        }
        #endregion

        #endregion

        #region 公开函数

        /// <summary>
        /// Face库初始化
        /// </summary>
        public void Initialize()
        {
            // Only a call that finds the state at None proceeds; Processing, Success and Failed
            // all return, so repeated or concurrent calls set the scanner up once.
            lock (syncObj)
            {
                if (scannerInitializeState != FaceScannerInitializeState.None)
                {
                    return;
                }
                scannerInitializeState = FaceScannerInitializeState.Processing;
            }

            // Face data is cleaned before the scanner is hooked up and started.
            FaceOperations.CleanAll();

            // The completion handler is attached before the scanner's Initialize call so its
            // result has a listener; both the face image and identify folders below come from the
            // same face root folder.
            FaceScanner.Instance.InitializeFinished += this.FaceScanner_InitializeFinished;

            FaceScanner.Instance.ScanStarted += this.FaceScanner_ScanStarted;
            FaceScanner.Instance.ScanEnded += this.FaceScanner_ScanEnded;

            FaceScanner.Instance.FaceDetected += this.FaceScanner_FaceDetected;
            FaceScanner.Instance.FaceIdentified += this.FaceScanner_FaceIdentified;
            FaceScanner.Instance.DetectProgressChanged += this.FaceScanner_DetectProgressChanged;
            //初始化face扫描器
            FaceScanner.Instance.Initialize(new FaceScannerSettings
            {
                //指定生成大头贴的文件夹地址
                FaceImageFolderPath = libraryAdapter.GetFaceRootFolder(),
                //指定特征值文件夹地址
                FaceIdentifyFolderPath = libraryAdapter.GetFaceRootFolder(),
                //最小选项
                MinEyeDistance = Settings.Default.MinEyeDistance,
                //最大选项
                MaxEyeDistance = Settings.Default.MaxEyeDistance,
                //匹配分数
                FaceMatchScore = CommonSettings.Instance.MinMatchedScore2
            });
        }

        /// <summary>
        /// 控制器是否能进行人脸检测
        /// </summary>
        bool CheckFaceDetectable()
        {
            // True only when all three hold. For example, after StopScan succeeds,
            // isUserCancelDetect blocks every queued start until RestartScan clears it.
            if (!IsFaceScanerAvailable()) return false;
            if (isUserCancelDetect) return false;
            if (IsDisableAutoDetection) return false;
            return true;
        }

        /// <summary>
        /// 重新开始扫描，如果用户未取消扫描则不会重启
        /// </summary>
        public void TryRestartScan()
        {
            // Does nothing unless the user stopped scanning and auto detection is still enabled.
            if (isUserCancelDetect && !IsDisableAutoDetection)
            {
                RestartScan(false);
            }
        }

        /// <summary>
        /// 重新开始扫描
        /// </summary>
        /// <param name="isForce"></param>
        void RestartScan(bool isForce)
        {
            // Runs on the thread pool. With isForce true the user-stop flag is cleared even when
            // Restart returns false; detection and identification then start directly on the
            // scanner if CheckFaceDetectable passes.
            CustomThreadPool.QueueUserWorkItem(() =>
            {
                bool restartResult = FaceScanner.Instance.Restart();
                if (isForce || restartResult)
                {
                    isUserCancelDetect = false;
                    if (CheckFaceDetectable())
                    {

                        FaceScanner.Instance.StartDetectFaces();

                        FaceScanner.Instance.StartIdentifyFaces();
                    }
                }
            });
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        public void StopScan()
        {
            CustomThreadPool.QueueUserWorkItem(() =>
            {
                // The user-stop flag is set only when Stop returns true; a failed stop leaves
                // CheckFaceDetectable as it was.
                if (FaceScanner.Instance.Stop())
                {
                    isUserCancelDetect = true;
                }
             
            });
        }

        /// <summary>
        /// 人脸扫描程序退出
        /// </summary>
        public void Shutdown()
        {
            FaceScanner.Instance.FaceDetected -= FaceScanner_FaceDetected;
            FaceScanner.Instance.FaceIdentified -= FaceScanner_FaceIdentified;
            FaceScanner.Instance.ScanStarted -= this.FaceScanner_ScanStarted;
            FaceScanner.Instance.ScanEnded -= this.FaceScanner_ScanEnded;
            FaceScanner.Instance.DetectProgressChanged -= this.FaceScanner_DetectProgressChanged;
            FaceScanner.Instance.Shutdown();

            // Removing with a new delegate instance works because delegate equality compares the
            // target object and method.
            libraryAdapter.FilesChanged -= new EventHandler<MediaLibraryFilesChangedEventArgs>(LibraryAdapter_FilesChanged);
            libraryAdapter.DeviceChanged -= new EventHandler<MediaLibraryDeviceChangedEventArgs>(LibraryAdapter_DeviceChanged);
            libraryAdapter.FolderRenamed -= new EventHandler<FolderRenameEventArgs>(LibraryAdapter_FolderRenamed);
            libraryAdapter.TaskScheduler.TaskCompleted -= TaskScheduler_TaskCompleted;
        }
        #endregion

        #region 私有
        /// <summary>
        /// 取消检测照片
        /// </summary>
        /// <param name="photos"></param>
        private void CancelDetectPhotos(IEnumerable<long> photos)
        {
            // A null or empty sequence queues nothing.
            if (photos != null && photos.Any())
            {
                // CancelDetect runs every time; detection resumes only if still allowed, so after
                // a user stop the photos are dropped but scanning stays off.
                CustomThreadPool.QueueUserWorkItem(() =>
                {
                    FaceScanner.Instance.CancelDetect(photos);
                    if (!this.CheckFaceDetectable()) return;
                    FaceScanner.Instance.StartDetectFaces();
                });
            }
        }

        /// <summary>
        /// 强制对某张照片进行人脸检测
        /// </summary>
        /// <param name="photoKey"></param>
        public void ForceDetectFace(long photoKey)
        {
            // Work runs on the pool. The forced key is reset to -1 first, so while the library is
            // checked, results for an earlier forced photo no longer count as forced.
            CustomThreadPool.QueueUserWorkItem(() =>
            {
                if (!IsFaceScanerAvailable())
                {
                    return;
                }
                forceDetectingPhotoKey = -1;

                bool shouldForceDetect = false;
                // shouldForceDetect is read after Invoke returns, so the decision below uses this
                // query's outcome.
                libraryAdapter.Invoke(mediaLibrary =>
                {
                    File file = File.GetFile(mediaLibrary.Entities, photoKey);
                    // Only an existing file whose StateInternal is null or lacks the FaceDetected
                    // bit is forced; an unknown key or an already detected photo raises no event.
                    if (file != null && ((file.StateInternal == null) || ((file.StateInternal & (int)FileStates.FaceDetected) == 0)))
                    {
                        shouldForceDetect = true;
                    }

                }, DispatcherPriority.Normal);

                if (shouldForceDetect)
                {
                    // The key is stored before Started is raised and before the scanner is asked,
                    // so FaceScanner_FaceDetected can match the result to this photo.
                    forceDetectingPhotoKey = photoKey;
                    ForceDetectingStateChanged?.Invoke(null, new ForceDetectingEventArgs
                    {
                        PhotoKey = forceDetectingPhotoKey,
                        State = ForceDetectingState.Started
                    });

                    // The second argument is true only when auto detection is enabled and the user
                    // has not stopped scanning.
                    FaceScanner.Instance.ForceDetectFaceFromPhoto(photoKey, (!IsDisableAutoDetection && !isUserCancelDetect));
                }
            });
        }

        /// <summary>
        /// 开启升级FaceFIR的流程
        /// </summary>
        private void StartUpgradeFaces()
        {
            // The view model flag is set only when the container resolves an export; the scanner
            // upgrade starts either way.
            var facesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();
            if (facesBrowsingViewModel != null && facesBrowsingViewModel.Value != null)
                facesBrowsingViewModel.Value.IsFaceFirUpgrading = true;
            FaceScanner.Instance.StartUpgradeFaces();
            // The static handler is attached after the upgrade starts and detaches itself once the
            // task reports Completed.
            FaceScanner.Instance.UpgradeTaskStateChanged += upgradeFaceFIRTask_StateChanged;
        }


        #region 升级事件触发处理
        private static void upgradeFaceFIRTask_StateChanged(object sender, TaskStateChangedEventArgs e)
        {
            // Every state change is marshalled to the UI thread, where only Completed clears the
            // upgrade flag, reloads the face groups and switches the view.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.TaskState == TaskSate.Completed)
                {
                    FaceScanner.Instance.UpgradeTaskStateChanged -= upgradeFaceFIRTask_StateChanged;
                    var facesBrowsingViewModel = CompositionHelper.Default.Container.GetExportedValue<FacesBrowsingViewModel>();
                    facesBrowsingViewModel.IsFaceFirUpgrading = false;
                    facesBrowsingViewModel.ReloadGroup();
                    facesBrowsingViewModel.SwitchToCorrectView();
                }
            }));
        }
        #endregion

        /// <summary>
        /// Queued to the pool; the check runs when the work item executes, so changes made between
        /// queueing and running are honoured.
        /// </summary>
        void StartDetectFaces()
        {
            Ellemex.Library.Helper.CustomThreadPool.QueueUserWorkItem(() =>
            {
                if (!CheckFaceDetectable()) return;


                FaceScanner.Instance.StartDetectFaces();
            });
        }

        private Boolean IsFaceScanerAvailable()
        {
            lock (syncObj)
            {
                return scannerInitializeState == FaceScannerInitializeState.Success;
            }
        }

        /// <summary>
        /// True for Processing, Success or Failed; only None counts as not initialized.
        /// </summary>
        private Boolean IsFaceScanerInitialized()
        {
            lock (syncObj)
            {
                return (scannerInitializeState != FaceScannerInitializeState.None);
            }
        }

        /// <summary>
        /// Same pattern as StartDetectFaces, for identification.
        /// </summary>
        void StartIdentifyFaces()
        {
            Ellemex.Library.Helper.CustomThreadPool.QueueUserWorkItem(() =>
            {
                if (!CheckFaceDetectable()) return;
                FaceScanner.Instance.StartIdentifyFaces();
            });
        }

        #endregion

        #region 公开属性
        /// <summary>
        /// 静态引用属性，获取 FaceRecognitionController 单件对象。
        /// </summary>
        public static FaceRecognitionController Instance
        {
            get { return instance; }
        }



        /// <summary>
        /// 关闭功能选项
        /// </summary>
        public bool IsDisableAutoDetection
        {
            // Read from the persisted settings on every access.
            get { return Settings.Default.IsDisableAutoDetection; }
            set
            {
                // Assigning the current value does nothing: no save, stop or restart.
                if (value != Settings.Default.IsDisableAutoDetection)
                {
                    Settings.Default.IsDisableAutoDetection = value;
                    Settings.Default.Save();
                    if (value)//关闭时， 强制停止人脸识别
                    {
                        // Disabling stops the scanner on the pool; if Stop succeeds,
                        // isUserCancelDetect becomes true as well.
                        this.StopScan();
                    }
                    else //开启的时候，从新检测
                    {
                        // Enabling before the scanner was ever set up runs Initialize, whose
                        // completion handler starts the work.
                        if (!IsFaceScanerInitialized())
                        {
                            Initialize();
                        }
                        else
                        {
                            bool bUpgrade = false;
                            // If the upgrade flag reads "false" and the scanner is ready, the
                            // scanner is restarted and the upgrade begun before the view mode is
                            // switched to the upgrading view.
                            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                            {
                                var upgradeConfigItem = mediaLibrary.Entities.Configuration.FirstOrDefault(item => item.Key == "LibraryUpgrade.FaceFIRUpgradeConfig.Bool");
                                if (upgradeConfigItem != null && (upgradeConfigItem.Value == "false") && IsFaceScanerAvailable())
                                {
                                    //重启前先停掉原来的线程
                                    bUpgrade = true;
                                    FaceScanner.Instance.Restart();
                                    this.StartUpgradeFaces();
                                }
                            }, DispatcherPriority.Normal);
                            if (bUpgrade)
                            {
                                var facesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();
                                if (facesBrowsingViewModel != null && facesBrowsingViewModel.Value != null)
                                    facesBrowsingViewModel.Value.FaceItemViewMode = FaceItemViewMode.FaceFirUpgrading;
                            }
                            // A forced restart clears isUserCancelDetect even when Restart returns
                            // false, which undoes the flag that disabling may have set through
                            // StopScan.
                            RestartScan(true);
                        }
                    }
                }
            }
        }


        #endregion
    }

    /// <summary>
    /// Payload of ForceDetectingStateChanged; it carries the photo key because the event's sender
    /// is null.
    /// </summary>
    public class ForceDetectingEventArgs : EventArgs
    {
        /// <summary>
        /// 获取状态发生改变的强制识别照片的 PhotoKey。
        /// </summary>
        public long PhotoKey { get; set; }


        /// <summary>
        /// 获取强制检测照片的状态。
        /// </summary>
        public ForceDetectingState State { get; set; }
    }

    /// <summary>
    /// 强制检测的状态
    /// </summary>
    public enum ForceDetectingState
    {
        /// <summary>
        /// 强制检测开始
        /// </summary>
        Started = 0,

        /// <summary>
        /// 强制检测完成
        /// </summary>
        Finished = 1,

        /// <summary>
        /// 强制检测取消
        /// </summary>
        Cancel = 2,
    }
}

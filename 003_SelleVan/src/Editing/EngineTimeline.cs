/*
 * Wraps a native editing-engine timeline made of COM objects and keeps its video and audio
 * streams, compositions and the effect set of video track 0 for adding, removing and moving effect
 * tracks, most of which are recorded as undo units. Start-up goes through InitializeOrLoad, which
 * runs Initialize or Load at once or waits for the category manager to finish; it then publishes
 * EngineTimeInitializedEvent and raises InitializeCompleted. A static engine object shared by
 * every instance feeds CreateVosInfer. CreateVosInfer picks CPU or GPU settings from configuration
 * and GPU capability, locks a cache folder with a sentinel file and awaits a native callback for
 * its result. GetExporter builds an exporter whose video and audio profiles are clamped to
 * configured encoder limits, with a watermark for free or expired licenses. DeInitialize releases
 * the COM references, frees the folder lock and clears the cache folder.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelleVan.Common;


namespace SelleVan.Editing
{
    /// <summary>
    /// Implements the undo list interface over effect tracks. Only the single-item Insert and
    /// RemoveAt are implemented; the batch, replace, move and clear members throw
    /// NotSupportedException.
    /// </summary>
    public class EngineTimeline : SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>, SelleVan.Utilities.UndoRedo.IUndoableObject
    {
        /// <summary>
        /// Cache folder handed to the native inference object. CreateVosInfer sets it, and
        /// DeInitialize clears it only when an inference object exists. It is empty until
        /// CreateVosInfer gets as far as the cache step.
        /// </summary>
        private string _vosCacheFolder = string.Empty;
        /// <summary>
        /// Makes sure the configured segment cache folder is never empty once an instance exists.
        /// An empty setting is replaced by the helper's default folder, or by the app data folder
        /// when the helper also returns empty. The configuration is saved at once so the choice
        /// persists across runs.
        /// </summary>
        public EngineTimeline()
        {
            if (string.IsNullOrEmpty(EditingSolution.Configuration.Segment.CacheFolder))
            {
                string defaultCacheFolder = MemUsageHelper.GetDefaultSegmentCacheFolder();
                if (string.IsNullOrEmpty(defaultCacheFolder))
                {
                    defaultCacheFolder = AppData.AppVOSCacheFoloer;
                }
                EditingSolution.Configuration.Segment.CacheFolder = defaultCacheFolder;
                EditingSolution.Configuration.Save();
            }
        }

        /// <summary>
        /// Euclid's algorithm by recursion: GCD(1920,1080) → GCD(1080,840) → GCD(840,240) →
        /// GCD(240,120) → GCD(120,0) = 120. GCD(0,0) returns 0, which Load checks before it
        /// divides.
        /// </summary>
        public static uint GCD(uint a, uint b)
        {
            return b != 0 ? GCD(b, a % b) : a;
        }

        /// <summary>
        /// Sends only the two completion notifications that InitializeOrLoad sends after it creates
        /// or loads a timeline. It neither creates nor loads anything, so the timeline fields must
        /// already be set up.
        /// </summary>
        public void NotifyProjectIsLoaded()
        {
            EditingSolution.GetEvent<EngineTimeInitializedEvent>().Publish(new EngineTimeInitializedEventArgs());
            if (InitializeCompleted != null)
            {
                InitializeCompleted(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// An empty project path means a new timeline (Initialize); otherwise the project file is
        /// loaded. Either step runs only once the category manager is initialized. If it is not, a
        /// handler is subscribed that does the same work later, so InitializeCompleted can fire
        /// either inside this call or from the manager's event. Exceptions here are logged and not
        /// rethrown, and in that case neither notification is sent.
        /// </summary>
        public void InitializeOrLoad()
        {
            try
            {
                if (string.IsNullOrEmpty(EditingSolution.MTProjectPath))
                {
                    if (SelleVan.AssetsManager.CategoryManager.Instance.IsInitialized)
                    {
                        Initialize();
                        EditingSolution.GetEvent<EngineTimeInitializedEvent>().Publish(new EngineTimeInitializedEventArgs());
                        if (InitializeCompleted != null)
                        {
                            InitializeCompleted(this, System.EventArgs.Empty);
                        }
                    }
                    else
                    {
                        // Deferred path: CategoryManager_InitializeCompleted unsubscribes itself
                        // and then repeats the choice between Initialize and Load.
                        SelleVan.AssetsManager.CategoryManager.Instance.InitializeCompleted += CategoryManager_InitializeCompleted;
                    }
                }
                else
                {
                    if (SelleVan.AssetsManager.CategoryManager.Instance.IsInitialized)
                    {
                        Load(EditingSolution.MTProjectPath);
                        EditingSolution.GetEvent<EngineTimeInitializedEvent>().Publish(new EngineTimeInitializedEventArgs());
                        if (InitializeCompleted != null)
                        {
                            InitializeCompleted(this, System.EventArgs.Empty);
                        }
                    }
                    else
                    {
                        SelleVan.AssetsManager.CategoryManager.Instance.InitializeCompleted += CategoryManager_InitializeCompleted;
                    }
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Load Nee Timeline Exception: {0}", EditingSolution.MTProjectPath);
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Creates a fresh engine timeline, caches its streams and compositions, then adds the
        /// tracking video. _isInitialized is set true even when one of these steps throws, because
        /// the catch only logs. In that case the fields after the failing step stay null.
        /// </summary>
        private void Initialize()
        {
            NVTrace.TraceOutput("Initialize Nee Timeline");

            try
            {
                _timeline = EditingSolution.EngineManager.CreateEngineTimeline();
                _vstream = _timeline.GetVideoStream();
                _astream = _timeline.GetAudioStream();

                _vcomp = _vstream.GetComposition();
                _acomp = _astream.GetComposition();

                // Has to come after the compositions are cached, since AddTrackingVideo adds
                // tracks to both _vcomp and _acomp.
                AddTrackingVideo();
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }

            _isInitialized = true;

            NVTrace.TraceOutput("Initialize Nee Timeline successfully.");
        }

        /// <summary>
        /// Sets _isDisposed first, so VosInfer, TimelineEffectSet and Timeline return null from
        /// this point on. Children are released before their parents: compositions, then streams,
        /// then the timeline itself. ReleaseComObject is only called on runtime callable wrappers;
        /// any other object is just dropped by nulling the field.
        /// </summary>
        public void DeInitialize()
        {
            _isDisposed = true;

            if (_acomp != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_acomp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_acomp);
                _acomp = null;
            }

            if (_vcomp != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_vcomp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_vcomp);
                _vcomp = null;
            }

            if (_astream != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_astream)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_astream);
                _astream = null;
            }

            if (_vstream != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_vstream)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_vstream);
                _vstream = null;
            }
            using (new SelleVan.Common.TimeCostHelper("Release timeline"))
            {
                if (_timeline != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(_timeline)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_timeline);
                    _timeline = null;
                }
            }
            
            // The cache folder is cleared only when an inference object exists. Before that, the
            // lock stream is closed, because the sentinel file inside the folder is held open with
            // FileShare.None.
            if (_vosInfer != null)
            {
                using (new SelleVan.Common.TimeCostHelper("Clear vos chace folder"))
                {
                    if (!string.IsNullOrEmpty(_vosCacheFolder))
                    {
                        UnlockCacheFolder();
                        MemUsageHelper.ClearFolder(_vosCacheFolder);
                    }
                }

                using (new SelleVan.Common.TimeCostHelper("Release vosInfer"))
                {
                    // FinalReleaseComObject drops the wrapper's reference count to zero at once,
                    // unlike the ReleaseComObject used for the other fields.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(_vosInfer)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_vosInfer);
                    _vosInfer = null;
                }
            }

            if (_waterMarkTrack != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_waterMarkTrack)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_waterMarkTrack);
                _waterMarkTrack = null;
            }
        }

        /// <summary>
        /// Static, so it frees the engine shared by all instances. After it runs, CreateVosInfer
        /// returns 0 and does nothing until a new engine is stored in VosEngine.
        /// </summary>
        public static void ReleaseVOSEngine()
        {
            if (_vosEngine != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(_vosEngine)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_vosEngine);
                _vosEngine = null;
            }
        }

        /// <summary>
        /// The getter returns null once DeInitialize has started, even before the field itself is
        /// released. The setter replaces the field without releasing the object it held before.
        /// </summary>
        public NEEPro.IVosInfer VosInfer
        {
            get
            {
                if (_isDisposed)
                {
                    return null;
                }
                return _vosInfer;
            }
            set
            {
                _vosInfer = value;
            }
        }

        /// <summary>
        /// Static storage for the engine shared by every instance; CreateVosInfer reads it and
        /// ReleaseVOSEngine clears it.
        /// </summary>
        public static NEEPro.IVosEngine VosEngine
        {
            get { return _vosEngine; }
            set { _vosEngine = value; }
        }

        /// <summary>
        /// The handler goes into _handlers before the native call and is taken out after
        /// completion, so the callback stays rooted while it is pending. If EditingEngine is null,
        /// tcs is completed at once with a failure HRESULT.
        /// </summary>
        public static async Task<int> CreateVosEngineAsync()
        {
            var tcs = new TaskCompletionSource<int>();
            var handler = new VosLoadEventHandler(tcs);

            lock (_handlers)
            {
                _handlers.Add(handler);
            }

            // The engine check comes after the handler is registered, so the failure path also
            // goes through the same await and removal steps.
            if (EditingSolution.EngineManager.EditingEngine != null)
            {
                EditingSolution.EngineManager.EditingEngine.CreateVosEngine(handler);
            }
            else
            {
                // GetHRForException on an InvalidOperationException gives that exception's failure
                // HRESULT, a negative value, so callers do not see 0 on this path.
                tcs.SetResult(System.Runtime.InteropServices.Marshal.GetHRForException(new InvalidOperationException()));
            }

            // Resumes when tcs gets a result, either from the handler or from the SetResult above.
            int hr = await tcs.Task;

            lock (_handlers)
            {
                _handlers.Remove(handler);
            }
            return hr;
        }

        /// <summary>
        /// Builds a TLVOSConfig in stages: execution provider and GPU, then frame count and CPU and
        /// disk limits, then the cache folder. It hands the config to the shared engine and awaits
        /// the callback's HRESULT. It returns 0 when no engine exists and also when any step
        /// throws, so a 0 result alone does not tell success apart from a skipped or failed call.
        /// </summary>
        public async Task<int> CreateVosInfer(bool isHWAEnabled)
        {
            int hr = 0;
            try
            {
                if (_vosEngine == null)
                {
                    return 0;
                }

                // An earlier inference object is released before a new one is requested, so
                // repeated calls replace it rather than keep two.
                if (_vosInfer != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(_vosInfer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_vosInfer);
                    _vosInfer = null;
                }
                // The shared engine object is cast to IGPUChecker. If it does not implement that
                // interface, the InvalidCastException is caught below and 0 is returned.
                _gpuChecker = (NEEPro.IGPUChecker)_vosEngine;
                NEEPro.TLVOSConfig tlvosconfig = new NEEPro.TLVOSConfig();
                string gpuName = "";
                ulong mainGpuLuid = 0;
                // The hardware path starts with the DML provider at FP16. It drops to CPU at FP32
                // when no GPU is reported, or when the chosen GPU gives no budget memory.
                if (isHWAEnabled)
                {
                    _gpuChecker.CheckGPUCapability();
                    tlvosconfig.ep = NEEPro.TLAIExecutionProvider.TL_PROVIDER_DML;
                    tlvosconfig.precision = NEEPro.TLAIPrecision.TL_QUANTIZE_TYPE_FP16;
                    // GPU index 0 is recorded as the main GPU, and its luid is compared at the end
                    // to decide GPUInput.
                    if (_gpuChecker.GPUCount > 0)
                    {
                        NEEPro.TLGPUCapability mainGpu = _gpuChecker.GetGPUCapability(0);
                        mainGpuLuid = mainGpu.luid;
                        NVTrace.TraceOutput("Main gpu, gpuName: {0}, luid: {1}", mainGpu.gpuName, mainGpu.luid);
                    }
                    if (_gpuChecker.GPUCount == 0)
                    {
                        tlvosconfig.ep = NEEPro.TLAIExecutionProvider.TL_PROVIDER_CPU;
                        tlvosconfig.precision = NEEPro.TLAIPrecision.TL_QUANTIZE_TYPE_FP32;
                        tlvosconfig.luid = 0;
                        tlvosconfig.gpuLim = 0;
                    }
                    else
                    {
                        // The best GPU's luid, memory and name are used only if it supports DML.
                        // Otherwise gpuMem stays 0, and unless a configured GPU matches below, the
                        // config falls back to CPU.
                        int bestGpuIndex = _gpuChecker.GetBestGPUIndex();
                        NEEPro.TLGPUCapability gpuCap = _gpuChecker.GetGPUCapability((uint)bestGpuIndex);
                        ulong gpuMem = 0;
                        if (gpuCap.supportDML > 0)
                        {
                            tlvosconfig.luid = gpuCap.luid;
                            gpuMem = gpuCap.budgetMemory;
                            gpuName = gpuCap.gpuName;
                            NVTrace.TraceOutput("Best gpu, gpuName: {0}, gpuMem: {1}, luid: {2}", gpuName, gpuMem, gpuCap.luid);
                        }
                        // A non-zero configured GPU index turns on a search by name. The first GPU
                        // whose name equals the configured GPUName and that supports DML overrides
                        // the best-GPU choice. The index value itself is not used to pick the
                        // device.
                        if (EditingSolution.Configuration.Segment.GPUIndex != 0)
                        {
                            for (uint i = 0; i < _gpuChecker.GPUCount; ++i)
                            {
                                NEEPro.TLGPUCapability choosedGpuCap = _gpuChecker.GetGPUCapability(i);
                                if (choosedGpuCap.gpuName == EditingSolution.Configuration.Segment.GPUName
                                    && (choosedGpuCap.supportDML > 0 || choosedGpuCap.supportDML > 0))
                                {
                                    tlvosconfig.luid = choosedGpuCap.luid;
                                    gpuMem = choosedGpuCap.budgetMemory;
                                    gpuName = choosedGpuCap.gpuName;
                                    NVTrace.TraceOutput("Select gpu from configure, gpuName: {0}, gpuMem: {1}, luid: {2}", gpuName, gpuMem, choosedGpuCap.luid);
                                    break;
                                }
                            }
                        }

                        // Dividing twice by 1024 turns the budget into MB, e.g. 8589934592 → 8192.
                        // A configured GPU limit above zero wins. Otherwise 20% is used for
                        // timelines wider than 1920 pixels and 30% for the rest, so 8192 MB gives
                        // 1638 or 2457 MB.
                        if (gpuMem > 0)
                        {
                            gpuMem = gpuMem / 1024 / 1024;//MB
                            if (EditingSolution.Configuration.Segment.GPULim > 0)
                            {
                                tlvosconfig.gpuLim = (uint)EditingSolution.Configuration.Segment.GPULim;
                            }
                            else
                            {
                                if (EditingSolution.TrackerOption.timeline.width > 1920)
                                {
                                    tlvosconfig.gpuLim = (uint)(gpuMem * 0.2);
                                }
                                else
                                {
                                    tlvosconfig.gpuLim = (uint)(gpuMem * 0.3);
                                }
                            }
                        }
                        else
                        {
                            tlvosconfig.ep = NEEPro.TLAIExecutionProvider.TL_PROVIDER_CPU;
                            tlvosconfig.precision = NEEPro.TLAIPrecision.TL_QUANTIZE_TYPE_FP32;
                            tlvosconfig.luid = 0;
                            tlvosconfig.gpuLim = 0;
                        }

                    }
                }
                else
                {
                    tlvosconfig.ep = NEEPro.TLAIExecutionProvider.TL_PROVIDER_CPU;
                    tlvosconfig.precision = NEEPro.TLAIPrecision.TL_QUANTIZE_TYPE_FP32;
                    tlvosconfig.luid = 0;
                    tlvosconfig.gpuLim = 0;
                }
                // totalFrames turns the video stream's duration into a frame count at the current
                // item's frame rate. This needs _vstream, so Initialize or Load must have run
                // first.
                double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                tlvosconfig.totalFrames = (uint)RefTime.DurationToFrameCount((long)_vstream.GetDuration(), frameRate);

                // A configured CPU limit above zero wins; otherwise the helper computes one. A
                // FormatException from the disk-limit helper is logged, and diskLim keeps the
                // value it had in the new config.
                if (EditingSolution.Configuration.Segment.CPULim > 0)
                {
                    tlvosconfig.cpuLim = (uint)EditingSolution.Configuration.Segment.CPULim;
                }
                else
                {
                    tlvosconfig.cpuLim = MemUsageHelper.GetCPULim();
                }
                try
                {
                    tlvosconfig.diskLim = MemUsageHelper.GetDiskLim();
                }
                catch (System.FormatException fe)
                {
                    SelleVan.Common.NVTrace.ExceptionOutput(fe);
                }

                // Locking the configured folder fails when another handle already holds its
                // sentinel open, or when the folder cannot be created. In that case the default
                // folder (or the app data folder) is saved to configuration and locked instead.
                tlvosconfig.cacheFolder = EditingSolution.Configuration.Segment.CacheFolder;
                _vosCacheFolder = tlvosconfig.cacheFolder;
                if (!LockCacheFolder(_vosCacheFolder))
                {
                    string defaultCacheFolder = MemUsageHelper.GetDefaultSegmentCacheFolder();
                    if (string.IsNullOrEmpty(defaultCacheFolder))
                    {
                        defaultCacheFolder = AppData.AppVOSCacheFoloer;
                    }
                    EditingSolution.Configuration.Segment.CacheFolder = defaultCacheFolder;
                    EditingSolution.Configuration.Save();
                    tlvosconfig.cacheFolder = EditingSolution.Configuration.Segment.CacheFolder;
                    _vosCacheFolder = tlvosconfig.cacheFolder;
                    LockCacheFolder(_vosCacheFolder);
                }

                // GPUInput is true only when the DML provider was kept and the chosen luid is the
                // main GPU's luid. On any CPU fallback ep is CPU, so the flag is false even though
                // luid and mainGpuLuid may both be 0.
                if (tlvosconfig.ep == NEEPro.TLAIExecutionProvider.TL_PROVIDER_DML
                    && tlvosconfig.luid == mainGpuLuid)
                {
                    _gpuInput = true;
                }
                else
                {
                    _gpuInput = false;
                }

                NVTrace.TraceOutput("TLVOSConfig --- cpuLim: {0} mb, gpuLim: {1} mb, diskLim: {2} mb, {3}, gpuName: {4}, luid:{5}, cacheFolder:{6}",
                    tlvosconfig.cpuLim, tlvosconfig.gpuLim, tlvosconfig.diskLim, tlvosconfig.ep.ToString(), gpuName, tlvosconfig.luid, tlvosconfig.cacheFolder);

                // Uses the same register, call, await and remove steps as CreateVosEngineAsync.
                // The handler stays in the static set while the native side may still call it.
                var tcs = new TaskCompletionSource<int>();
                var handler = new VosLoadEventHandler(tcs);

                lock (_handlers)
                {
                    _handlers.Add(handler);
                }

                _vosEngine.CreateVosInfer(tlvosconfig, handler);    // pass callback to native side

                hr = await tcs.Task;

                lock (_handlers)
                {
                    _handlers.Remove(handler);
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.TraceOutput("Failed to CreateVosInfer");
                NVTrace.ExceptionOutput(ex);
                return 0;
            }
            return hr;
        }

        /// <summary>
        /// Reflects the last CreateVosInfer call that got as far as the provider check; false
        /// before any call.
        /// </summary>
        public bool GPUInput
        {
            get
            {
                return _gpuInput;
            }
        }

        /// <summary>
        /// Builds a new exporter on every call and keeps it in _neTimelineExporter. It picks the
        /// export timeline and returns it through the ref parameter, so the caller gets the same
        /// timeline the exporter uses. It may add a watermark, then derives the video profile from
        /// the encoder limits and the audio profile from the exporter's AAC list.
        /// </summary>
        public MFEditing.ITimelineExporter GetExporter(string path, ref NEEPro.ITimeline exportTimeline, int hwa)
        {
            int isHardwareEnc = 0;
            string gpuDeviceName = "";
            SelleVan.Common.MotionTrackerOption trackerOption = EditingSolution.TrackerOption;
            _neTimelineExporter = new MFEditing.TimelineExporterClass();
            NEEPro.TLFormat fmt = EditingSolution.EngineManager.exportFormatFromOption(trackerOption);
            NEEPro.TLTimeSpan outpan = new NEEPro.TLTimeSpan();
            outpan.start = EditingSolution.TrackerOption.sourcefile.SourceStart;
            outpan.end = EditingSolution.TrackerOption.sourcefile.SourceEnd;
            // When the display aspect is not 1:1 and its numerator is positive, the output height
            // comes from the source width. 1440 wide at 16:9 gives 810. The result is rounded half
            // up, then the low bit is cleared to keep it even: 1000 at 16:9 gives 562.5 → 563 →
            // 562. Otherwise only the aspect is copied and the format's height is kept.
            if (trackerOption.timeline.displayAspectNumerator != trackerOption.timeline.displayAspectDenominator
                && trackerOption.timeline.displayAspectNumerator > 0)
            {
                double h = trackerOption.sourcefile.SourceWidth * 1.0 / trackerOption.timeline.displayAspectNumerator *
                          trackerOption.timeline.displayAspectDenominator;
                fmt.videoFmt.height = ((uint)(h + 0.5) >> 1) << 1;
                fmt.videoFmt.displayAspectNumerator = trackerOption.timeline.displayAspectNumerator;
                fmt.videoFmt.displayAspectDenominator = trackerOption.timeline.displayAspectDenominator;
            }
            else
            {
                fmt.videoFmt.displayAspectNumerator = trackerOption.timeline.displayAspectNumerator;
                fmt.videoFmt.displayAspectDenominator = trackerOption.timeline.displayAspectDenominator;
            }
            

            // VOS tracking exports the editing timeline itself. Every other method gets a separate
            // export timeline built for the format and the source span.
            if (EditingSolution.TrackingMethod == TrackingMethod.VOSTracking)
            {
                exportTimeline = _timeline;
            }else
            {
                exportTimeline =
                    EditingSolution.EngineManager.EditingEngine.CreateExportTimeline(_timeline, fmt, outpan);
            }
           
            // Free or expired licenses get a watermark on the export timeline. For a separate
            // export timeline, a stored watermark track belongs to another timeline, so it is
            // released and AddWaterMark builds a new one. Under VOS tracking the existing track is
            // made visible again.
            if (LicenseHelper.Instance.IsFreeOrExpired)
            {
                if (EditingSolution.TrackingMethod != TrackingMethod.VOSTracking && _waterMarkTrack != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(_waterMarkTrack)) System.Runtime.InteropServices.Marshal.ReleaseComObject(_waterMarkTrack);
                    _waterMarkTrack = null;
                }

                if (!AddWaterMark(exportTimeline))
                {
                    SelleVan.Common.NVTrace.ErrorOutput("Failed to add water mark");
                }
            }
            _neTimelineExporter.SetTimeline(exportTimeline);

            //Video profile
            MFEditing.VideoProfile vp = new MFEditing.VideoProfile();
            // Resolution and frame rate start from the export timeline's video format and are
            // clamped by the limit for that size and rate. A null limit leaves them unchanged,
            // keeps H264, and chooses no encoder device.
            NEEPro.TLVideoFormat srcvFormat = new NEEPro.TLVideoFormat();
            srcvFormat = exportTimeline.GetVideoStream().GetMediaType();
            EncLimit limit = EditingSolution.EncodingConfig.GetProperExportLimit(srcvFormat.width, srcvFormat.height, srcvFormat.frameRateNumerator, srcvFormat.frameRateDenominator);
            SelleVan.Common.NVTrace.TraceOutput("Get Enc profile: width:{0} heigth:{1} frameNum:{2} frameDemo:{3}", limit?.MaxWidth, limit?.MaxHeight, limit?.MaxFrameRateNumerator, limit?.MaxFrameRateDemomerator);
            
            bool useH265Enc = false;
            if (limit != null)
            {
                SelleVan.Common.NVTrace.DebugOutput("Get Enc profile: width:{0} heigth:{1} frameNum:{2} frameDemo:{3}", limit.MaxWidth, limit.MaxHeight, limit.MaxFrameRateNumerator, limit.MaxFrameRateDemomerator);

                // Oversized frames are scaled to fit while the aspect is kept. For landscape
                // frames the height is first derived from the width limit: 3840x2160 with a
                // 1920x1080 limit and step 8 gives h = 1080, which fits, so the width becomes
                // 1920. If the derived height still exceeds the limit, the height limit is used
                // and the width is derived from it instead.
                if (srcvFormat.width > (ulong)limit.MaxWidth || srcvFormat.height > (ulong)limit.MaxHeight)
                {
                    if (srcvFormat.width > srcvFormat.height)
                    {
                        uint h = (uint)Math.Floor((limit.MaxWidth * 1.0 / srcvFormat.width) * srcvFormat.height);
                        if (limit.ResolutionStep > 0)
                        {
                            h = h - (h % (uint)limit.ResolutionStep);
                        }
                        if (h <= limit.MaxHeight)
                        {
                            // The width is set to the limit only when it was over it. If only the
                            // height was over, the width is just rounded down to a multiple of the
                            // step.
                            if (srcvFormat.width > (ulong)limit.MaxWidth)
                            {
                                srcvFormat.width = (uint)limit.MaxWidth;
                            }
                            else
                            {
                                if (limit.ResolutionStep > 0)
                                {
                                    srcvFormat.width = srcvFormat.width - (srcvFormat.width % (uint)limit.ResolutionStep);
                                }
                            }
                            srcvFormat.height = h;
                        }
                        else
                        {
                            uint w = (uint)Math.Floor((limit.MaxHeight * 1.0 / srcvFormat.height) * srcvFormat.width);
                            if (limit.ResolutionStep > 0)
                            {
                                w = w - (w % (uint)limit.ResolutionStep);
                            }
                            srcvFormat.width = w;
                            srcvFormat.height = (uint)limit.MaxHeight;
                        }
                    }
                    else
                    {
                        // Portrait and square frames mirror the landscape branch with the roles
                        // swapped. 1080x1920 with a 1920x1080 limit and step 2 gives w =
                        // floor(1080/1920×1080) = 607, rounded down to 606, and a height of 1080.
                        uint w = (uint)Math.Floor((limit.MaxHeight * 1.0 / srcvFormat.height) * srcvFormat.width);
                        if (limit.ResolutionStep > 0)
                        {
                            w = w - (w % (uint)limit.ResolutionStep);
                        }
                        if (w <= limit.MaxWidth)
                        {
                            if (srcvFormat.height > (ulong)limit.MaxHeight)
                            {
                                srcvFormat.height = (uint)limit.MaxHeight;
                            }
                            else
                            {
                                if (limit.ResolutionStep > 0)
                                {
                                    srcvFormat.height = srcvFormat.height - (srcvFormat.height % (uint)limit.ResolutionStep);
                                }
                            }
                            srcvFormat.width = w;
                        }
                        else
                        {
                            uint h = (uint)Math.Floor((limit.MaxWidth * 1.0 / srcvFormat.width) * srcvFormat.height);
                            if (limit.ResolutionStep > 0)
                            {
                                h = h - (h % (uint)limit.ResolutionStep);
                            }
                            srcvFormat.height = h;
                            srcvFormat.width = (uint)limit.MaxWidth;
                        }
                    }
                    
                }
                
                // The frame rate is lowered to the limit only when it exceeds it by more than
                // 0.00001. 30000/1001 against 30/1 is kept, while 60/1 against 30/1 becomes 30/1.
                // A zero limit denominator gives infinity, which no rate exceeds.
                double maxLimitFrameRate = limit.MaxFrameRateNumerator * 1.0 / limit.MaxFrameRateDemomerator;
                if (srcvFormat.frameRateNumerator * 1.0 / srcvFormat.frameRateDenominator - maxLimitFrameRate > 0.00001)
                {
                    srcvFormat.frameRateNumerator = limit.MaxFrameRateNumerator;
                    srcvFormat.frameRateDenominator = limit.MaxFrameRateDemomerator;
                }

                // A limit whose EncoderLuid equals H265CodecString switches the codec to HEVC.
                if (limit.EncoderLuid == EditingSolution.EncodingConfig.H265CodecString)
                {
                    SelleVan.Common.NVTrace.DebugOutput("use h265 enc");
                    useH265Enc = true;
                }
                // Hardware encoding is first set from isHardwareEnc, which is still 0 here. It is
                // turned on only when a GPU in the loop below matches.
                _neTimelineExporter.EnableHardwareEncoding(isHardwareEnc);

                // A device matches by name or by the decimal text of its luid. A device named
                // SOFTWARE is passed over even when it matches, and the search goes on. The first
                // other match turns on hardware encoding for that device index.
                uint count = _neTimelineExporter.GetGPUDeviceCount();
                for (uint i = 0; i < count; i++)
                {
                    ulong luid = _neTimelineExporter.GetGPULUID(i);
                    string name = _neTimelineExporter.GetGPUName(i);
                    if (name == limit.GPUName || luid.ToString() == limit.GPULuid)
                    {
                        if (name != "SOFTWARE")
                        {
                            isHardwareEnc = 1;
                            gpuDeviceName = name;
                            _neTimelineExporter.EnableHardwareEncoding(isHardwareEnc);
                            _neTimelineExporter.SetGPUDevice(i);
                            SelleVan.Common.NVTrace.DebugOutput("Find Gpu Enc:{0} luid:{1} name:{2}", i, luid, name);
                            break;
                        }
                    }
                }

                // When no hardware encoder matched, the limit is looked up again with
                // forceSoftware set to true (the software encoder's limit), and only the frame rate and codec are corrected from
                // it. The resolution already set is kept.
                if (gpuDeviceName == "" && isHardwareEnc == 0)
                {
                    // The width and height passed here are the values already clamped above, so
                    // only the frame rate and codec can change from this lookup.
                    limit = EditingSolution.EncodingConfig.GetProperExportLimit(srcvFormat.width, srcvFormat.height, srcvFormat.frameRateNumerator, srcvFormat.frameRateDenominator, forceSoftware:true);
                    maxLimitFrameRate = limit.MaxFrameRateNumerator * 1.0 / limit.MaxFrameRateDemomerator;
                    if (srcvFormat.frameRateNumerator * 1.0 / srcvFormat.frameRateDenominator - maxLimitFrameRate > 0.00001)
                    {
                        srcvFormat.frameRateNumerator = limit.MaxFrameRateNumerator;
                        srcvFormat.frameRateDenominator = limit.MaxFrameRateDemomerator;
                    }

                    if (limit.EncoderLuid == EditingSolution.EncodingConfig.H265CodecString)
                    {
                        SelleVan.Common.NVTrace.DebugOutput("use h265 enc");
                        useH265Enc = true;
                    }
                }
                SelleVan.Common.NVTrace.TraceOutput("After correction: width:{0} heigth:{1} frameNum:{2} frameDemo:{3}", srcvFormat.width, srcvFormat.height, srcvFormat.frameRateNumerator, srcvFormat.frameRateDenominator);
            }
            // The profile takes the corrected values when a limit existed, and the export
            // timeline's own format otherwise.
            vp.width = srcvFormat.width;
            vp.height = srcvFormat.height;
            vp.frameRate_numerator = srcvFormat.frameRateNumerator;
            vp.frameRate_denomerator = srcvFormat.frameRateDenominator;
            
            double suggestedBitrate = trackerOption.sourcefile.SourceVideoBitrate;

            // Fixed settings: square pixels, progressive, low-delay VBR and the streaming HD AVC
            // profile. Quality 100 is set next to the bitrate computed below.
            vp.quality = 100;
            vp.InterlaceMode = MFEditing.InterlaceMode.eInterlaceMode_None;
            vp.pixelAspectRatio_numerator = 1;
            vp.pixelAspectRatio_denomerator = 1;
            vp.rateControlMode = MFEditing.VideoRateControlMode.eVideoRateControlMode_LowDelayVBR;
            vp.codecID = _neTimelineExporter.GetCodecID(useH265Enc ? "HEVC" : "H264");
            vp.avc_profile = MFEditing.AVCEncoderProfile.AVC_PROFILE_STREAMINGHD;
            uint suggestBitrate = 0;
            // For H264 the exporter suggests a bitrate from the filled profile, so width, height
            // and frame rate must be set before this call. In both branches, average and maximum
            // bitrate then get the same value.
            if (!useH265Enc)
            {
                suggestBitrate = _neTimelineExporter.GetAVCSuggectedBitrate(ref vp);
                NVTrace.DebugOutput("get 264 suggestBitrate:{0}", suggestBitrate);
            }
            else
            {
                long suggestVideoRate = 0;
                long suggestaudioRate = 0;
                long suggestSumRate = 0;
                RefTime.GetDefaultProfileBitrate((int)vp.width, (int)vp.height, (int)vp.frameRate_numerator, (int)vp.frameRate_denomerator, ref suggestVideoRate, ref suggestVideoRate, ref suggestaudioRate, 1);
                suggestBitrate = (uint)suggestaudioRate;
                NVTrace.DebugOutput("get 265 suggestBitrate:{0}", suggestBitrate);
            }
            vp.averageBitrate = suggestBitrate;
            vp.maxBitrate = suggestBitrate;

            NVTrace.TraceOutput("[OUTPUT] Profile width:{0} height:{1} InterlaceMode:{2} pixelAspectRatio_numerator:{3} pixelAspectRatio_denomerator:{4} rateControlMode:{5} avc_profile:{6} quality:{7} frameRate_numerator:{8} frameRate_denomerator:{9} codec:{10} averageBitrate:{11} usehwaEnc:{12} hwaEncDevice:{13}",
                vp.width, vp.height, vp.InterlaceMode, vp.pixelAspectRatio_numerator, vp.pixelAspectRatio_denomerator, vp.rateControlMode, vp.avc_profile, vp.quality, vp.frameRate_numerator, vp.frameRate_denomerator, vp.codecID, vp.averageBitrate, isHardwareEnc, gpuDeviceName);

            //Audio profile
            MFEditing.AudioProfile ap = new MFEditing.AudioProfile();
            // The request starts as 2-channel, 16-bit AAC at the tracker's sampling rate. The
            // exporter's AAC profiles are searched for the first with 2 channels, 48000 Hz and 16
            // bits. If profiles exist but none match, profile 0 is used; with no profiles the
            // hand-built one is kept.
            ap.channel = 2;
            ap.bitsPerSample = 16;
            ap.avgBitrate = 96000;
            ap.samplesPerSec = trackerOption.audio.samplingRate;
            ap.avgBytesPerSec = 12000;
            ap.blockAlignment = 1;
            string audioCodecName = "aac";
            ap.codecID = _neTimelineExporter.GetCodecID(audioCodecName);

            uint audioCount = _neTimelineExporter.EnumAudioProfile(ap.codecID);
            int find = 0;
            for (uint i = 0; i < audioCount; ++i)
            {
                MFEditing.AudioProfile outp = _neTimelineExporter.GetAudioProfile(ap.codecID, i);
                if (outp.channel == 2 && outp.samplesPerSec == 48000 && outp.bitsPerSample == 16)
                {
                    ap = outp;
                    find = 1;
                    break;
                }
            }
            if (audioCount > 0 && find == 0)
            {
                //No matching aac profile, fall back to the first one
                ap = _neTimelineExporter.GetAudioProfile(ap.codecID, 0);
            }

            // Preview settings are applied before both streams are added at index 0.
            _neTimelineExporter.SetTranscodePreviewSettings(0, 6);
            _neTimelineExporter.AddVideoStream(0, vp);
            _neTimelineExporter.AddAudioStream(0, ap);

           
            return _neTimelineExporter;
        }

        /// <summary>
        /// Falls back to the tracker options' project path when no name is given, and writes
        /// nothing when both are empty. It creates the parent folder if needed and saves with the
        /// executing assembly's file version as the project version. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        public void Save(string projectName)
        {
            string url = projectName;
            if (string.IsNullOrEmpty(url))
            {
                url = EditingSolution.TrackerOption.timeline.engineProjectPath;
            }
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    string dir = Path.GetDirectoryName(url);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // LoadTimeTimelineProject compares a project's stored version against this
                    // same assembly file version.
                    string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
                    EditingSolution.EngineManager.EditingEngine.SaveTimeline2(NEEPro.TLAppType.TL_APP_MOTION_TRACKER, url, version, _timeline);
                }
                
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Save Nee Timeline Exception: {0}", url);
                NVTrace.ExceptionOutput(ex);
            }
            finally
            {
                NVTrace.TraceOutput("Save Nee Timeline successfully, {0}", url);
            }
        }

        /// <summary>
        /// A missing file falls back to a new timeline via Initialize. Otherwise the project's
        /// video format is copied into the tracker's timeline and source fields, and the first
        /// video object's path and span become the tracking video. The first audio object is then
        /// pointed at that path. _isInitialized ends false only when this method's catch runs.
        /// </summary>
        public void Load(string url)
        {
            NVTrace.TraceOutput("Load Nee Timeline");
            if (!File.Exists(url))
            {
                Initialize();
                NVTrace.ErrorOutput("Nee timeline project file is not exist: {0}", url);
                return;
            }

            try
            {
                bool versionError = false;
                _timeline = LoadTimeTimelineProject(url, ref versionError);
                if (_timeline != null)
                {
                    _vstream = _timeline.GetVideoStream();
                    if (_vstream != null)
                    {
                        NEEPro.TLVideoFormat tlformat = _vstream.GetMediaType();

                        NVTrace.TraceOutput("Nee Timeline format in project:");
                        EngineTimelineManager.PrintTLFormat(tlformat);
                        EditingSolution.TrackerOption.timeline.width = tlformat.width;
                        EditingSolution.TrackerOption.timeline.height = tlformat.height;
                        EditingSolution.TrackerOption.timeline.frameRateNumerator = tlformat.frameRateNumerator;
                        EditingSolution.TrackerOption.timeline.frameRateDenominator = tlformat.frameRateDenominator;
                        // A 1:1 stored aspect is replaced by the frame size reduced by its GCD:
                        // 1920x1080 → GCD 120 → 16:9. Any other stored aspect is copied as is.
                        if (tlformat.displayAspectNumerator == tlformat.displayAspectDenominator)
                        {
                            EditingSolution.TrackerOption.timeline.displayAspectNumerator = tlformat.width;
                            EditingSolution.TrackerOption.timeline.displayAspectDenominator = tlformat.height;

                            uint ud = GCD(EditingSolution.TrackerOption.timeline.displayAspectNumerator, EditingSolution.TrackerOption.timeline.displayAspectDenominator);
                            if (ud > 0)
                            {
                                EditingSolution.TrackerOption.timeline.displayAspectNumerator =
                                    EditingSolution.TrackerOption.timeline.displayAspectNumerator / ud;
                                EditingSolution.TrackerOption.timeline.displayAspectDenominator =
                                    EditingSolution.TrackerOption.timeline.displayAspectDenominator / ud;
                            }
                        }
                        else
                        {
                            EditingSolution.TrackerOption.timeline.displayAspectNumerator = tlformat.displayAspectNumerator;
                            EditingSolution.TrackerOption.timeline.displayAspectDenominator = tlformat.displayAspectDenominator;
                        }

                        EditingSolution.TrackerOption.sourcefile.SourceWidth = tlformat.width;
                        EditingSolution.TrackerOption.sourcefile.SourceHeight = tlformat.height;
                        EditingSolution.TrackerOption.sourcefile.SourceFrameRateNumerator = tlformat.frameRateNumerator;
                        EditingSolution.TrackerOption.sourcefile.SourceFrameRateDenominator = tlformat.frameRateDenominator;
                    }

                    _astream = _timeline.GetAudioStream();

                    _vcomp = _vstream.GetComposition();
                    _acomp = _astream.GetComposition();

                    if (_vcomp != null && _vcomp.Size > 0)
                    {
                        NEEPro.ITimelineTrack vtrack = _vcomp.GetTimelineLayer(0) as NEEPro.ITimelineTrack;
                        if (vtrack != null)
                        {
                            _vEffectSet = vtrack.GetEffectSet();
                            if (vtrack.ObjectSize > 0)
                            {
                                NEEPro.ITimelineObject timelineObject = vtrack.GetObject(0);
                                if (timelineObject != null)
                                {
                                    if (!File.Exists(timelineObject.Path))
                                    {
                                        //replace a missing media path with the replacement video path
                                        timelineObject.Path = EditingSolution.MTReplacedVideoPath;
                                    }
                                    // The tracker's video span and source span are both set to the
                                    // object's start plus its duration. GetExporter later uses
                                    // that source span as the export range.
                                    EditingSolution.TrackerOption.video.path = timelineObject.Path;
                                    EditingSolution.TrackerOption.video.duration = timelineObject.Duration;
                                    EditingSolution.TrackerOption.video.start = timelineObject.StartTime;
                                    EditingSolution.TrackerOption.video.end = timelineObject.StartTime + EditingSolution.TrackerOption.video.duration;
                                    EditingSolution.TrackerOption.sourcefile.SourceStart = timelineObject.StartTime;
                                    EditingSolution.TrackerOption.sourcefile.SourceEnd = timelineObject.StartTime + timelineObject.Duration;
                                    EditingSolution.TrackerOption.sourcefile.SourceDuration = timelineObject.Duration;

                                    NVTrace.TraceOutput("Engine Video Object, Path: {0}, Start:{1}, Duration:{2}",
                                        timelineObject.Path, timelineObject.Property.mediaSpan.start,
                                        timelineObject.Property.mediaSpan.end - timelineObject.Property.mediaSpan.start);
                                }
                            }
                        }
                    }
                    if (_acomp != null && _acomp.Size > 0)
                    {
                        NEEPro.ITimelineTrack atrack = _acomp.GetTimelineLayer(0) as NEEPro.ITimelineTrack;
                        if (atrack != null)
                        {
                            //point the audio object to the video path
                            if (atrack.ObjectSize > 0)
                            {
                                NEEPro.ITimelineObject timelineObject = atrack.GetObject(0);
                                if (timelineObject != null)
                                {
                                    // The audio object gets the same path as the tracking video,
                                    // including a replacement path chosen above.
                                    timelineObject.Path = EditingSolution.TrackerOption.video.path;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A file that loads with no timeline also falls back to Initialize, and
                    // _isInitialized is then set true below.
                    Initialize();
                    NVTrace.ErrorOutput("Load Exception, Nee timeline is null");
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.TraceOutput("Failed to load Nee Timeline : {0}", url);
                NVTrace.ExceptionOutput(ex);
                _isInitialized = false;
                return;
            }
            _isInitialized = true;
            NVTrace.TraceOutput("Load Nee Timeline successfully: {0}", url);
        }

        /// <summary>
        /// Runs the probe on a background worker and returns at once. The results land in the
        /// tracker options whenever the worker finishes, and no completion handler is attached.
        /// </summary>
        public void GetMediaInfo()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(GetMediaInfo_DoWork);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Reads stream 0 of the tracking video. A rotation of 90 or 270 swaps width and height, so
        /// a 1920x1080 clip rotated 90 is stored as 1080x1920. On an error the exception is logged;
        /// fields set before the failure keep their new values and the rest keep their old ones.
        /// </summary>
        private void GetMediaInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            NeMF.INeMFSource deMux = new NeMF.NeMFSourceClass();
            try
            {
                deMux.OpenURL(EditingSolution.TrackerOption.video.path);
                uint rot = System.Convert.ToUInt32(deMux.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MFMediaInfoKey_VideoRotation));
                int wid = System.Convert.ToInt32(deMux.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MFMediaInfoKey_Width));
                int hgt = System.Convert.ToInt32(deMux.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MFMediaInfoKey_Height));

                if (rot == 90 || rot == 270)
                {
                    int wt = wid;
                    wid = hgt;
                    hgt = wt;
                }
                EditingSolution.TrackerOption.sourcefile.SourceWidth = (uint)wid;
                EditingSolution.TrackerOption.sourcefile.SourceHeight = (uint)hgt;
                EditingSolution.TrackerOption.sourcefile.SourcePixelAspectratioNumerator = System.Convert.ToUInt32(deMux.GetVideoStreamInfo(0,
                    NeMF.NeMFMediaInfoKey.MFMediaInfoKey_ImagePixelAspectRatio_Numerator));
                EditingSolution.TrackerOption.sourcefile.SourcePixelAspectratioDenominator = System.Convert.ToUInt32(deMux.GetVideoStreamInfo(0,
                    NeMF.NeMFMediaInfoKey.MFMediaInfoKey_ImagePixelAspectRatio_Denominator));

                // The bitrate is read as a double and truncated to ulong.
                double videoBitrateD = System.Convert.ToDouble(deMux.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MFMediaInfoKey_VideoBitrate));
                EditingSolution.TrackerOption.sourcefile.SourceVideoBitrate = (ulong)videoBitrateD;
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Unsubscribes first, so it runs once. It then does what InitializeOrLoad would have done
        /// without that method's try/catch, and sends the same two notifications.
        /// </summary>
        private void CategoryManager_InitializeCompleted(object sender, System.EventArgs e)
        {
            SelleVan.AssetsManager.CategoryManager.Instance.InitializeCompleted -= CategoryManager_InitializeCompleted;
            if (string.IsNullOrEmpty(EditingSolution.MTProjectPath))
            {
                Initialize();
            }
            else
            {
                Load(EditingSolution.MTProjectPath);
            }

            EditingSolution.GetEvent<EngineTimeInitializedEvent>().Publish(new EngineTimeInitializedEventArgs());
            if (InitializeCompleted != null)
            {
                InitializeCompleted(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised after the timeline is created or loaded, following the EngineTimeInitializedEvent
        /// publish.
        /// </summary>
        public event EventHandler InitializeCompleted;

        /// <summary>
        /// Effect set of video track 0, set by AddTrackingVideo, Load or UpdateVideoPath. Returns
        /// null after DeInitialize.
        /// </summary>
        public NEEPro.ITimelineEffectSet TimelineEffectSet
        {
            get
            {
                if (_isDisposed)
                {
                    return null;
                }
                return _vEffectSet;
            }
        }

        /// <summary>
        /// Returns null before a timeline is created and after DeInitialize.
        /// </summary>
        public NEEPro.ITimeline Timeline
        {
            get
            {
                if (_isDisposed || _timeline == null)
                {
                    return null;
                }
                return _timeline;
            }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Returns -1 when there is no timeline. The setter writes only on a change and keeps the
        /// current end, replacing MarkRange as a whole. A negative value wraps when cast to ulong,
        /// so -1 becomes 18446744073709551615.
        /// </summary>
        public long MarkIn
        {
            get
            {
                if (_timeline == null)
                {
                    return -1;
                }
                return (long)_timeline.MarkRange.start;
            }
            set
            {
                if (_timeline != null && value != (long)_timeline.MarkRange.start)
                {
                    NEEPro.TLTimeSpan mRange = new NEEPro.TLTimeSpan();
                    mRange.start = (ulong)value;
                    mRange.end = _timeline.MarkRange.end;
                    _timeline.MarkRange = mRange;
                }
            }
        }

        /// <summary>
        /// Mirrors MarkIn for the end of the range and keeps the current start.
        /// </summary>
        public long MarkOut
        {
            get
            {
                if (_timeline == null)
                {
                    return -1;
                }
                return (long)_timeline.MarkRange.end;
            }
            set
            {
                if (_timeline != null && value != (long)_timeline.MarkRange.end)
                {
                    NEEPro.TLTimeSpan mRange = new NEEPro.TLTimeSpan();
                    mRange.start = _timeline.MarkRange.start;
                    mRange.end = (ulong)value;
                    _timeline.MarkRange = mRange;
                }
            }
        }

        /// <summary>
        /// Set only by AddFaceTracking; null until then.
        /// </summary>
        public NEEPro.ITimelineEffect FaceTrackingEffect
        {
            get
            {
                return _faceTrackingEffect;
            }
        }

        /// <summary>
        /// The history is held through a WeakReference, so this object does not keep it alive, and
        /// the getter returns null once it has been collected. Setting null also reads back as
        /// null, because a WeakReference to null is not alive.
        /// </summary>
        public SelleVan.Utilities.UndoRedo.History UndoHistory
        {
            get
            {
                if (_undoHistory == null || !_undoHistory.IsAlive)
                {
                    return null;
                }
                return _undoHistory.Target as SelleVan.Utilities.UndoRedo.History;
            }

            set
            {
                _undoHistory = new System.WeakReference(value);
            }
        }
        #region Add Track
        /// <summary>
        /// Adds a video track, an audio track or both at the same index in each composition. It
        /// needs the compositions from Initialize or Load.
        /// </summary>
        public void AddTrack(uint index, bool hasVideo, bool hasAudio)
        {
            if (hasVideo)
            {
                _vcomp.AddTrack(index, NEEPro.TLLayerType.TL_LAYER_VIDEO);
            }
            if (hasAudio)
            {
                _acomp.AddTrack(index, NEEPro.TLLayerType.TL_LAYER_AUDIO);
            }
        }
        /// <summary>
        /// With no video path it adds nothing and leaves _vEffectSet unchanged. Otherwise a video
        /// track at index 0 gets the video object spanning the tracker's start to end, and
        /// _vEffectSet becomes that track's effect set. An audio track with the same span and path
        /// is added only when the options report audio.
        /// </summary>
        public void AddTrackingVideo()
        {
            NVTrace.TraceOutput("Engine Video Object, Path: {0}, Start:{1}, Duration:{2}, Tracking mode:{3}",
                EditingSolution.TrackerOption.video.path, EditingSolution.TrackerOption.video.start,
                EditingSolution.TrackerOption.video.duration, EditingSolution.TrackingMethod.ToString());
            string strPath = EditingSolution.TrackerOption.video.path;
            if (string.IsNullOrEmpty(strPath))
            {
                NVTrace.TraceOutput("No video for tracker");
                return;
            }

            ulong start = EditingSolution.TrackerOption.video.start;
            ulong end = EditingSolution.TrackerOption.video.end;

            NEEPro.ITimelineTrack trackVideo = _vcomp.AddTrack(0, NEEPro.TLLayerType.TL_LAYER_VIDEO);
            _vEffectSet = trackVideo.GetEffectSet();

            NEEPro.TLTimeSpan outpan = new NEEPro.TLTimeSpan();
            outpan.start = start;
            outpan.end = end;
            NEEPro.TLObjectProperty tlProperty = new NEEPro.TLObjectProperty();
            tlProperty.mediaSpan = outpan;
            tlProperty.type = NEEPro.TLObjectType.TL_OBJECT_VIDEO;

            trackVideo.Add(0, ref tlProperty, strPath);

            if (EditingSolution.TrackerOption.audio.hasAudio)
            {
                NEEPro.ITimelineTrack trackAudio = _acomp.AddTrack(0, NEEPro.TLLayerType.TL_LAYER_AUDIO);
                NEEPro.TLObjectProperty audioProperty = new NEEPro.TLObjectProperty();
                audioProperty.type = NEEPro.TLObjectType.TL_OBJECT_AUDIO;
                // The audio span is written field by field into the local property before it is
                // passed by ref.
                audioProperty.mediaSpan.start = start;
                audioProperty.mediaSpan.end = end;
                trackAudio.Add(0, ref audioProperty, strPath);
            }
        }
        #endregion
        // region add effect track
        public NEEPro.ITimelineEffectTrack AddEffectTrack()
        {
            // The index is read before AddBelow(null) appends at the bottom, so it equals the new
            // track's position, e.g. 3 when three tracks existed. The insert is recorded with this
            // object as the undo list, and the Insert and RemoveAt members below act on
            // _vEffectSet.
            int index = (int)_vEffectSet.TrackSize;
            NEEPro.ITimelineEffectTrack newTrack = _vEffectSet.AddBelow(null);
            SelleVan.Utilities.UndoRedo.ListUndoUnit<NEEPro.ITimelineEffectTrack>.ListInsert(this, newTrack, index);
            return newTrack;
        }

        /// <summary>
        /// Gets the effect track at the bottom of the track list. 
        /// </summary>
        /// <returns>The effect track.</returns>
        public NEEPro.ITimelineEffectTrack GetBottomEffectTrack()
        {
            return _vEffectSet.GetBottom();
        }

        /// <summary>Adds a new_effect after the specified one. </summary>
        /// <param name="effecTrack">NeeEffecTrack track. NULL is allowed, meaning add to the bottom.
        /// Can be a video effect track or audio effect track.
        /// You must making sure that, for video effects, you pass                     
        /// a video effect track to this method; or for audio effects, you pass an                 
        /// audio effect track.</param>
        /// <returns>new_effect.</returns>
        public NEEPro.ITimelineEffectTrack AddBelow(NEEPro.ITimelineEffectTrack effecTrack)
        {
            // Unlike AddEffectTrack, this records nothing for undo.
            return _vEffectSet.AddBelow(effecTrack);
        }

        /// <summary>
        /// The index is read before Remove, and the undo unit records the removal at that index. A
        /// null target does nothing.
        /// </summary>
        public void RemoveEffectTrack(NEEPro.ITimelineEffectTrack target)
        {
            if (target != null)
            {
                int index = target.Index;
                _vEffectSet.Remove(target);
                SelleVan.Utilities.UndoRedo.ListUndoUnit<NEEPro.ITimelineEffectTrack>.ListRemoveAt(this, target, index);
            }
        }

        /// <summary>
        /// Moves without recording undo. Only a null src is ignored; dst is passed to the engine as
        /// given, null included. Errors are logged and not rethrown.
        /// </summary>
        public void MoveEffectTrackBelow(NEEPro.ITimelineEffectTrack src, NEEPro.ITimelineEffectTrack dst)
        {
            try
            {
                if (src == null)
                {
                    return;
                }
                _vEffectSet.MoveTrackerBelow(src, dst);
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Exception when move tracker below");
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// The reverse of MoveEffectTrackBelow's check: only a null dst is ignored, and src is
        /// passed through even when it is null.
        /// </summary>
        public void MoveEffectTrackUpper(NEEPro.ITimelineEffectTrack src, NEEPro.ITimelineEffectTrack dst)
        {
            try
            {
                if (dst == null)
                {
                    return;
                }
                _vEffectSet.MoveTrackerUpper(src, dst);
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Exception when move tracker upper");
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Both tracks must be non-null, and the move is recorded for undo. The index before and
        /// after the engine move are both read from src, so a move from 1 to 3 records 3 as the new
        /// index and 1 as the old one. The undo unit gets the current item's movie cast to
        /// Timeline, which is null when the movie is of another type.
        /// </summary>
        public void MoveBelow(NEEPro.ITimelineEffectTrack src, NEEPro.ITimelineEffectTrack target)
        {
            try
            {
                if (src == null || target == null)
                {
                    return;
                }
                NVTrace.TraceOutput("Move below, src: {0}, target: {1}", src.Name, target.Name);
                SelleVan.Editing.Timeline timeline = EditingSolution.Manager.CurrentItem.Movie as SelleVan.Editing.Timeline;
                int srcIndex = src.Index;
                _vEffectSet.MoveBelow(src, target);
                int dstIndex = src.Index;
                SelleVan.Utilities.UndoRedo.NeTrackIndexUndoUnit.MoveToIndex(timeline, _vEffectSet, src, dstIndex, srcIndex);
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Exception when move below");
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Same steps as MoveBelow, using the engine's upper move.
        /// </summary>
        public void MoveUpper(NEEPro.ITimelineEffectTrack src, NEEPro.ITimelineEffectTrack target)
        {
            try
            {
                if (src == null || target == null)
                {
                    return;
                }
                NVTrace.TraceOutput("Move upper, src: {0}, target: {1}", src.Name, target.Name);
                SelleVan.Editing.Timeline timeline = EditingSolution.Manager.CurrentItem.Movie as SelleVan.Editing.Timeline;
                int srcIndex = src.Index;
                _vEffectSet.MoveUpper(src, target);
                int dstIndex = src.Index;
                SelleVan.Utilities.UndoRedo.NeTrackIndexUndoUnit.MoveToIndex(timeline, _vEffectSet, src, dstIndex, srcIndex);
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Exception when move upper");
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// An existing watermark track is reused by making it visible, whatever timeline is passed.
        /// Otherwise a new track is appended to the given timeline's effect set, and a watermark
        /// effect spanning 0 to the video duration is added to it. Each missing object along the
        /// way returns false.
        /// </summary>
        public bool AddWaterMark(NEEPro.ITimeline timeline)
        {
            if (_waterMarkTrack != null)
            {
                _waterMarkTrack.Visible = true;
                return true;
            }

            try
            {
                SelleVan.Assets.Interface.AssetId waterMarkAssetId =
                    SelleVan.Assets.Interface.LibraryHelper.GetEffectAssetId(SelleVan.AssetsManager.EffectGuids.WaterMark);
                if (waterMarkAssetId == null)
                {
                    NVTrace.ErrorOutput("Cannot get water mark effect");
                    return false;
                }

                NEEPro.ITimelineVideoStream engineTimelineVideoStream = timeline.GetVideoStream();
                if (engineTimelineVideoStream == null)
                {
                    return false;
                }
                NEEPro.ITimelineComposition compo = engineTimelineVideoStream.GetComposition();
                if (compo == null)
                {
                    return false;
                }
                NEEPro.ITimelineEffectSet vEffectSet = compo.GetEffectSet();
                if (vEffectSet == null)
                {
                    return false;
                }

                _waterMarkTrack = vEffectSet.AddBelow(null);
                if (_waterMarkTrack == null)
                {
                    return false;
                }
                NEEPro.TLTimeSpan span = new NEEPro.TLTimeSpan();
                span.start = 0;
                span.end = span.start + EditingSolution.TrackerOption.video.duration;
                string guidStr = waterMarkAssetId.EffectAsset.NeeGuid.ToString("D").ToUpper();
                NEEPro.ITimelineEffect timelinewatermarkEffect = _waterMarkTrack.AddEffect(span, guidStr);
                if (timelinewatermarkEffect == null)
                {
                    return false;
                }
                NEEPro.IUrlSetter iurlSetter = timelinewatermarkEffect.AsUrlSetter();
                if (iurlSetter != null)
                {
                    iurlSetter.SetUrl(0, "ELLEMEX2X", true);
                }

                NEEPro.IPropertySet iprop = timelinewatermarkEffect.GetPropertySet();
                // Property 0 gets 50. Property 1 gets a scale that grows with the source width:
                // 1320 pixels gives 1320 / (3 × 440) = 1.0, and 1920 gives about 1.4545. Neither
                // is set unless the set has more than one property.
                if (iprop != null && iprop.Count > 1)
                {
                    //opacity
                    NEEPro.IProperty prop0 = iprop.GetProperty(0);
                    if (prop0 != null)
                    {
                        prop0.Value.FromInt32(50);
                    }
                    NEEPro.IProperty prop1 = iprop.GetProperty(1);
                    if (prop1 != null)
                    {
                        uint textLen = 440;
                        double scale = EditingSolution.TrackerOption.sourcefile.SourceWidth / (3.0 * textLen);
                        prop1.Value.FromDouble(scale);
                    }
                }
                
                return true;
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Failed to add water mark effect");
                NVTrace.ExceptionOutput(ex);
                return false;
            }
        }

        /// <summary>
        /// Only hides the track; it stays in the timeline, and AddWaterMark makes it visible again.
        /// Returns false when no watermark track exists.
        /// </summary>
        public bool HideWaterMark()
        {
            if (_waterMarkTrack != null)
            {
                _waterMarkTrack.Visible = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true at once when the effect already exists. Otherwise it appends a track named
        /// after the effect GUID to the current video effect set and adds the face tracking effect
        /// over the video duration. If AddEffect returns null, the new track stays in the set and
        /// false is returned.
        /// </summary>
        public bool AddFaceTracking()
        {
            if (_faceTrackingEffect != null)
            {
                return true;
            }

            try
            {
                SelleVan.Assets.Interface.AssetId faceTrackingAssetId =
                    SelleVan.Assets.Interface.LibraryHelper.GetEffectAssetId(SelleVan.AssetsManager.EffectGuids.FaceTracking);
                if (faceTrackingAssetId == null)
                {
                    NVTrace.ErrorOutput("Cannot get water face tracking effect");
                    return false;
                }

                NEEPro.ITimelineEffectTrack faceTrackTrack = _vEffectSet.AddBelow(null);
                if (faceTrackTrack == null)
                {
                    return false;
                }
                faceTrackTrack.Name = SelleVan.AssetsManager.EffectGuids.FaceTracking.ToString();
                NEEPro.TLTimeSpan span = new NEEPro.TLTimeSpan();
                span.start = 0;
                span.end = span.start + EditingSolution.TrackerOption.video.duration;
                string guidStr = faceTrackingAssetId.EffectAsset.NeeGuid.ToString("D").ToUpper();
                _faceTrackingEffect = faceTrackTrack.AddEffect(span, guidStr);
                if (_faceTrackingEffect == null)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ErrorOutput("Failed to add face tracking effect");
                NVTrace.ExceptionOutput(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The video object gets newPath only when its current path no longer exists, while the
        /// audio object gets newPath whenever it exists. _vEffectSet is also refreshed from video
        /// track 0.
        /// </summary>
        public void UpdateVideoPath(string newPath)
        {
            if (_vcomp != null && _vcomp.Size > 0)
            {
                NEEPro.ITimelineTrack vtrack = _vcomp.GetTimelineLayer(0) as NEEPro.ITimelineTrack;
                if (vtrack != null)
                {
                    _vEffectSet = vtrack.GetEffectSet();
                    if (vtrack.ObjectSize > 0)
                    {
                        NEEPro.ITimelineObject timelineObject = vtrack.GetObject(0);
                        if (timelineObject != null)
                        {
                            if (!File.Exists(timelineObject.Path))
                            {
                                //replace a missing media path with the new path
                                timelineObject.Path = newPath;
                            }
                            NVTrace.TraceOutput("UpdateVideoPath, Path: {0}", timelineObject.Path);
                        }
                    }
                }
            }
            if (_acomp != null && _acomp.Size > 0)
            {
                NEEPro.ITimelineTrack atrack = _acomp.GetTimelineLayer(0) as NEEPro.ITimelineTrack;
                if (atrack != null)
                {
                    //point the audio object to the new path
                    if (atrack.ObjectSize > 0)
                    {
                        NEEPro.ITimelineObject timelineObject = atrack.GetObject(0);
                        if (timelineObject != null)
                        {
                            timelineObject.Path = newPath;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until AddFaceTracking has run, and also does nothing when the effect
        /// exposes no face tracker.
        /// </summary>
        public void EnableFaceTracking(bool bEnable)
        {
            if (_faceTrackingEffect == null)
            {
                return;
            }
            NEEPro.IFaceTracker iFaceTracker = _faceTrackingEffect.AsFaceTracker();
            if (iFaceTracker != null)
            {
                iFaceTracker.EnableTracking = bEnable;
            }
        }

        /// <summary>
        /// The parameters are read, one field is changed, and the whole set is assigned back to the
        /// tracker.
        /// </summary>
        public void SetFackTrackingMinBoxSize(uint minBoxSize)
        {
            if (_faceTrackingEffect == null)
            {
                return;
            }
            NEEPro.IFaceTracker iFaceTracker = _faceTrackingEffect.AsFaceTracker();
            if (iFaceTracker != null)
            {
                NEEPro.TLFaceTrackingParams param = iFaceTracker.Params;
                param.min_box_size = minBoxSize;
                iFaceTracker.Params = param;
            }
        }
        #region Interface

        /// <summary>
        /// Undo entry point: puts a track back at its index through the engine's resume-insert.
        /// </summary>
        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Insert(int index, NEEPro.ITimelineEffectTrack item)
        {
            _vEffectSet.ResumeInsert(item, index);
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Insert(IList<int> indexes, IList<NEEPro.ITimelineEffectTrack> items)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Looks up the track now at the index and removes it; an index with no track does nothing.
        /// </summary>
        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.RemoveAt(int index)
        {
            var tracker = _vEffectSet.GetEffectTrack((uint)index);
            if (tracker != null)
            {
                _vEffectSet.Remove(tracker);
            }
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.RemoveAt(IList<int> indexes)
        {
            throw new NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Replace(int index, NEEPro.ITimelineEffectTrack item)
        {
            throw new NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Replace(int startIndex, IList<NEEPro.ITimelineEffectTrack> items)
        {
            throw new NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Move(int newIndex, int oldIndex)
        {
            throw new NotSupportedException();
        }

        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            throw new NotSupportedException();
        }
        void SelleVan.Utilities.UndoRedo.IUndoableList<NEEPro.ITimelineEffectTrack>.Clear()
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Logs each track's index and name only when editing debug output is on. An empty set logs
        /// only the start line.
        /// </summary>
        public void PrintEffectSet()
        {
            if (!EditingSolution.Configuration.Debug.IsEditingDebugEnable)
            {
                return;
            }
            NVTrace.TraceOutput("Start to Print Effect Set...");
            uint trackCount = _vEffectSet.TrackSize;
            if (trackCount == 0)
            {
                return;
            }
            for (uint i = 0; i < trackCount; ++i)
            {
                NEEPro.ITimelineEffectTrack track = _vEffectSet.GetEffectTrack(i);
                if (track != null)
                {
                    NVTrace.TraceOutput("EffectTack-------Index:{0} ---- Name: {1}", track.Index, track.Name);
                }
            }
            NVTrace.TraceOutput("End to Print Effect Set\n");
        }

        /// <summary>
        /// Reads the project info first to learn its app type. Classic-editor projects are reloaded
        /// through LoadTimeline; motion-tracker projects use the timeline already in the info.
        /// versionError is reset on entry, and set only when a motion-tracker project gives no
        /// timeline and its version is newer than the running assembly's. Other app types, null
        /// timelines and exceptions all return null.
        /// </summary>
        public static NEEPro.ITimeline LoadTimeTimelineProject(string url, ref bool versionError)
        {
            try
            {
                versionError = false;
                NEEPro.ProjectInfo projInfo = EditingSolution.EngineManager.EditingEngine.LoadTimeline2(url);
                NEEPro.ITimeline timeline = null;
                if (projInfo.appType == NEEPro.TLAppType.TL_APP_CLASSIC_EDITOR)
                {
                    timeline = EditingSolution.EngineManager.EditingEngine.LoadTimeline(url);
                }
                else if (projInfo.appType == NEEPro.TLAppType.TL_APP_MOTION_TRACKER)
                {
                    timeline = projInfo.timeline;
                    if (timeline == null)
                    {
                        string strCurVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
                        string strProjVersion = projInfo.versionString;
                        NVTrace.TraceOutput("version in project : {0}, version: {1}", url, strProjVersion);
                        if (VersionCompare.CompareVersion(strProjVersion, strCurVersion) > 0)
                        {
                            versionError = true;
                        }
                    }
                }
                if (timeline != null)
                {
                    return timeline;
                }
                NVTrace.ErrorOutput("Load Exception, Nee timeline is null");
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Loads the project only to inspect it. It walks the effect tracks of video track 0 in
        /// order and returns at the first effect whose UUID matches the VOS or face tracking GUID.
        /// A project with neither returns SmoothTracking. A missing file, a failed load, or a
        /// missing stream, composition, track or effect set returns NA.
        /// </summary>
        public static TrackingMethod GetTrackingMethod(string url, ref bool versionError )
        {
            TrackingMethod trackingMethod = TrackingMethod.SmoothTracking;
            NVTrace.TraceOutput("Load project: {0}", url);
            if (!File.Exists(url))
            {
                NVTrace.ErrorOutput("Project file is not exist: {0}", url);
                return TrackingMethod.NA;
            }

            NEEPro.ITimeline timeline = null;
            try
            {
                timeline = LoadTimeTimelineProject(url, ref versionError);
                if (timeline == null)
                {
                    NVTrace.ErrorOutput("Load Exception, Nee timeline is null");
                    return TrackingMethod.NA;
                }

                NEEPro.ITimelineVideoStream vtrack = timeline.GetVideoStream();
                if (vtrack == null)
                {
                    return TrackingMethod.NA;
                }
                try
                {
                    NEEPro.ITimelineComposition vcomp = vtrack.GetComposition();
                    if (vcomp == null || vcomp.Size == 0)
                    {
                        return TrackingMethod.NA;
                    }
                    try
                    {
                        NEEPro.ITimelineTrack vt = (vcomp.GetTimelineLayer(0) as NEEPro.ITimelineTrack);
                        if (vt == null)
                        {
                            return TrackingMethod.NA;
                        }
                        try
                        {
                            NEEPro.ITimelineEffectSet vEffectSet = vt.GetEffectSet();
                            if (vEffectSet == null)
                            {
                                return TrackingMethod.NA;
                            }
                            try
                            {
                                uint sizet = vEffectSet.TrackSize;
                                for (uint i = 0; i < sizet; ++i)
                                {
                                    NEEPro.ITimelineEffectTrack ivt = vEffectSet.GetEffectTrack(i);
                                    if (ivt != null)
                                    {
                                        try
                                        {
                                            uint sizee = ivt.EffectSize;
                                            for (uint j = 0; j < sizee; ++j)
                                            {
                                                NEEPro.ITimelineEffect ive = ivt.GetEffect(j);
                                                if (ive != null)
                                                {
                                                    try
                                                    {
                                                        // The GUIDs are compared in the upper-case D format,
                                                        // the same form AddWaterMark and AddFaceTracking use
                                                        // when they create effects.
                                                        if (ive.UUID.CompareTo(SelleVan.AssetsManager.EffectGuids.VOSTracking.ToString("D").ToUpper()) == 0)
                                                        {    // vos tracking
                                                            return TrackingMethod.VOSTracking;
                                                        }
                                                        else if (ive.UUID.CompareTo(SelleVan.AssetsManager.EffectGuids.FaceTracking.ToString("D").ToUpper()) == 0)
                                                        {
                                                            return TrackingMethod.FaceTracking;
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        // Each COM wrapper fetched during the walk is
                                                        // released in its own finally, innermost first, so
                                                        // the early returns inside the loops still release
                                                        // everything. The loaded timeline is released last,
                                                        // in the outer finally.
                                                        try
                                                        {
                                                            if (System.Runtime.InteropServices.Marshal.IsComObject(ive)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ive);
                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            try
                                            {
                                                if (System.Runtime.InteropServices.Marshal.IsComObject(ivt)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ivt);
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (System.Runtime.InteropServices.Marshal.IsComObject(vEffectSet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(vEffectSet);
                            }
                        }
                        finally
                        {
                            if (System.Runtime.InteropServices.Marshal.IsComObject(vt)) System.Runtime.InteropServices.Marshal.ReleaseComObject(vt);
                        }
                    }
                    finally
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(vcomp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(vcomp);
                    }
                }
                finally
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(vtrack)) System.Runtime.InteropServices.Marshal.ReleaseComObject(vtrack);
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return TrackingMethod.NA;
            }
            finally
            {
                if (timeline != null)
                {
                    try
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(timeline)) System.Runtime.InteropServices.Marshal.ReleaseComObject(timeline);
                    }
                    catch
                    {

                    }
                }
            }
            return trackingMethod;
        }

        /// <summary>
        /// Logs the current video stream's format; needs _vstream from Initialize or Load.
        /// </summary>
        public void PrintCurrentTimelineFormat()
        {
            NEEPro.TLVideoFormat tlformat = _vstream.GetMediaType();

            NVTrace.TraceOutput("Nee Timeline format:");
            EngineTimelineManager.PrintTLFormat(tlformat);
        }

        /// <summary>
        /// Shared by every instance: CreateVosInfer uses it and ReleaseVOSEngine frees it.
        /// </summary>
        private static NEEPro.IVosEngine _vosEngine = null;
        /// <summary>
        /// Keeps pending native callback handlers referenced from managed code while the native
        /// side may still call them. CreateVosEngineAsync and CreateVosInfer lock it around each
        /// add and remove.
        /// </summary>
        private static readonly HashSet<NEEPro.IVosLoadEvent> _handlers = new HashSet<NEEPro.IVosLoadEvent>();


        // =============================================================
        // Caching: Exclusive-Lock File (OS-level lock)
        // =============================================================

        /// <summary>
        /// Locks the cache folder by opening a zero-byte sentinel file with
        /// exclusive access (FileShare.None). The OS automatically permits
        /// concurrent directory navigation but blocks any write/delete through
        /// other handles. The lock is released when every handle to the
        /// sentinel is closed — on graceful exit, crash, or power loss.
        /// </summary>
        /// <returns>True if the lock was acquired; false if another process is running or the folder could not be prepared.</returns>
        private bool LockCacheFolder(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // The folder is created if missing. The sentinel file is written once with a short
                // text and hidden, and an existing sentinel is reused.
                string lockFilePath = System.IO.Path.Combine(folderPath, ".lockfile");
                if (!File.Exists(lockFilePath))
                {
                    File.WriteAllText(lockFilePath, "LOCK");
                    File.SetAttributes(lockFilePath, FileAttributes.Hidden);
                }

                // FileShare.None makes a second open of the sentinel fail, so a second instance
                // that uses the same folder gets false and falls back to the default folder. The
                // handle stays in _lockStream until UnlockCacheFolder, so it must not be disposed
                // earlier. A second call closes the earlier stream before opening a new one.
                UnlockCacheFolder();
                _lockStream = new FileStream(
                    lockFilePath,
                    FileMode.Open,
                    FileAccess.ReadWrite,
                    FileShare.None  // OS blocks writes from other handles
                );
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the held sentinel handle, if any, and nulls the field even when Dispose throws,
        /// so it can be called repeatedly. LockCacheFolder calls it before reopening, and
        /// DeInitialize calls it before clearing the folder.
        /// </summary>
        private void UnlockCacheFolder()
        {
            try
            {
                _lockStream?.Dispose();
            }
            catch (IOException)
            {
                // Already closed or inaccessible — safe to ignore
            }
            finally
            {
                _lockStream = null;
            }
        }

        /// <summary>
        /// Open handle that holds the cache folder lock while it is non-null.
        /// </summary>
        private System.IO.FileStream _lockStream;

        /// <summary>
        /// volatile, so a read on another thread sees the flag set by DeInitialize. The getters
        /// check it before they return native objects.
        /// </summary>
        private volatile bool _isDisposed;
        private NEEPro.ITimeline _timeline;
        private NEEPro.ITimelineAudioStream _astream;
        private NEEPro.ITimelineVideoStream _vstream;
        private NEEPro.ITimelineComposition _vcomp;
        private NEEPro.ITimelineComposition _acomp;
        private NEEPro.ITimelineEffectSet _vEffectSet;
        /// <summary>
        /// Last exporter built by GetExporter.
        /// </summary>
        private MFEditing.ITimelineExporter _neTimelineExporter;
        /// <summary>
        /// A public field that IsInitialized also exposes. Initialize sets it true even after a
        /// caught error; Load sets it false only when its own catch runs.
        /// </summary>
        public bool _isInitialized = false;
        private NEEPro.ITimelineEffect _faceTrackingEffect = null;
        private NEEPro.IVosInfer _vosInfer;

        private bool _gpuInput;

        /// <summary>
        /// The shared engine cast to IGPUChecker, kept from the last CreateVosInfer.
        /// </summary>
        private NEEPro.IGPUChecker _gpuChecker;

        /// <summary>
        /// Watermark track from AddWaterMark. GetExporter releases it for exports that do not use
        /// VOS tracking, and DeInitialize releases it.
        /// </summary>
        private NEEPro.ITimelineEffectTrack _waterMarkTrack = null;
        private System.WeakReference _undoHistory;   //  WeakReferece
    }

}

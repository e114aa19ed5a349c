/*
 * Wraps one editing engine and its effect manager, and builds timeline formats from the shared
 * tracker options. CreateEngineTimeline reads EditingSolution.TrackerOption through
 * formatFromOption and patches zero fields in ValidateAndFixFormat. It then logs the video part
 * and asks the engine for a timeline, all under a static lock shared by every instance.
 * formatFromOption also writes the derived height back into the option it reads. LoadString
 * translates text through the effect manager, and GetUsedVideoPath opens a project and reads the
 * path of the first object on its first track.
 */
using System;
using NEEPro;
using SelleVan.Common;
using System.Runtime.InteropServices;

namespace SelleVan.Editing
{
    /// <summary>
    /// Editing Engine Creator.
    /// </summary>
    public class EngineTimelineManager
    {
        /// <summary>
        /// Stays null when the engine returns none; the EffectManager getter retries the fetch on
        /// each read while it is still null.
        /// </summary>
        private IEffectManager effectManager = null;
        /// <summary>
        /// Created with the instance; the effect manager and every timeline made here come from
        /// this one engine object.
        /// </summary>
        IEditingEngine editingEngine = new EditingEngineClass();

        public EngineTimelineManager()
        {
            effectManager = editingEngine.GetEffectManager();
        }

        /// <summary>
        /// Returns the translation of locText. When the translation is empty, it falls back to the
        /// text after the first dot, so "Menu.Open" gives "Open". With no effect manager, or if the
        /// lookup throws (including a null translation failing on Length), locText comes back
        /// unchanged.
        /// </summary>
        public String LoadString(String locText)
        {
            String trans = locText;
            if (effectManager != null)
            {
                try
                {
                    trans = effectManager.GetTranslateString(locText);
                    // IndexOf > 0 needs a dot that is not the first character, so ".Open" keeps
                    // the empty translation.
                    if (trans.Length == 0 && locText.IndexOf(".") > 0)
                    {
                        int dotIndex = locText.IndexOf(".") + 1;
                        trans = locText.Substring(dotIndex, locText.Length - dotIndex);
                    }
                }
                catch (Exception)
                {
                    return locText;
                }
            }

            return trans;
        }        

        public IEditingEngine EditingEngine
        {
            get { return editingEngine; }
        }

        public IEffectManager EffectManager
        {
            get
            {
                if (effectManager == null)
                {
                    effectManager = editingEngine.GetEffectManager();
                }

                return effectManager;
            }
        }

        /// <summary>
        /// Loads the project at url and walks video stream, composition, layer 0 as a track, then
        /// that track's first object, returning its Path. It returns "" when any step is null,
        /// empty or not a track. Each nested finally releases one COM reference, innermost first,
        /// so every object obtained is released even on early returns. Release errors are
        /// swallowed, but exceptions from the engine calls still propagate.
        /// </summary>
        public string GetUsedVideoPath(string url)
        {
            bool hasSegment = false;
            // hasSegment is filled by the loader but not read afterwards.
            ITimeline tl = EngineTimeline.LoadTimeTimelineProject(url, ref hasSegment);

            if (tl == null)
            {
                return "";
            }

            try
            {
                // 获取视频流
                ITimelineVideoStream tvs = tl.GetVideoStream();
                if (tvs == null)
                {
                    return "";
                }

                try
                {
                    // 获取合成
                    ITimelineComposition tc = tvs.GetComposition();
                    if (tc == null || tc.Size == 0)
                    {
                        return "";
                    }

                    try
                    {
                        // as yields null when layer 0 is not a track, which ends in the empty
                        // result.
                        ITimelineTrack tt = tc.GetTimelineLayer(0) as ITimelineTrack;
                        if (tt == null || tt.ObjectSize == 0)
                        {
                            return "";
                        }

                        try
                        {
                            ITimelineObject tlObject = tt.GetObject(0);
                            if (tlObject != null)
                            {
                                try
                                {
                                    return tlObject.Path ?? "";
                                }
                                finally
                                {
                                    try { if (Marshal.IsComObject(tlObject)) Marshal.ReleaseComObject(tlObject); } catch { }
                                }
                            }

                            return "";
                        }
                        finally
                        {
                            try { if (Marshal.IsComObject(tt)) Marshal.ReleaseComObject(tt); } catch { }
                        }
                    }
                    finally
                    {
                        try { if (Marshal.IsComObject(tc)) Marshal.ReleaseComObject(tc); } catch { }
                    }
                }
                finally
                {
                    try { if (Marshal.IsComObject(tvs)) Marshal.ReleaseComObject(tvs); } catch { }
                }
            }
            finally
            {
                // 释放 tl 引用
                try { if (Marshal.IsComObject(tl)) Marshal.ReleaseComObject(tl); } catch { }
            }
        }

        /// <summary>
        /// The static lock serializes the whole sequence across instances, including
        /// formatFromOption's write of the derived height into the shared option.
        /// </summary>
        public ITimeline CreateEngineTimeline()
        {
            lock (_createTimelineLock)
            {
                TLFormat format = formatFromOption(EditingSolution.TrackerOption);
                ValidateAndFixFormat(ref format);
                PrintTLFormat(format);
                return editingEngine.CreateTimeline(format);
            }
        }

        /// <summary>
        /// Each zero dimension is replaced on its own, so 0×720 becomes 1920×720. Zero denominators
        /// become 1, and zero audio fields get 48000 Hz and 2 channels without a trace line.
        /// </summary>
        private static void ValidateAndFixFormat(ref TLFormat format)
        {
            if (format.videoFmt.width == 0 || format.videoFmt.height == 0)
            {
                NVTrace.TraceOutput("CreateEngineTimeline: Invalid video dimensions ({0}x{1}), fallback to 1920x1080",
                    format.videoFmt.width, format.videoFmt.height);
                format.videoFmt.width = format.videoFmt.width > 0 ? format.videoFmt.width : 1920;
                format.videoFmt.height = format.videoFmt.height > 0 ? format.videoFmt.height : 1080;
            }

            if (format.videoFmt.frameRateDenominator == 0)
            {
                NVTrace.TraceOutput("CreateEngineTimeline: Invalid frameRateDenominator (0), fallback to 1");
                format.videoFmt.frameRateDenominator = 1;
            }

            if (format.videoFmt.displayAspectDenominator == 0)
            {
                NVTrace.TraceOutput("CreateEngineTimeline: Invalid displayAspectDenominator (0), fallback to 1");
                format.videoFmt.displayAspectDenominator = 1;
            }

            if (format.audioFmt.samplingRate == 0)
            {
                format.audioFmt.samplingRate = 48000;
            }

            if (format.audioFmt.channels == 0)
            {
                format.audioFmt.channels = 2;
            }
        }

        //仅用于debug排查
        public static void PrintTLFormat(TLFormat format)
        {
            // Only the video half is logged; audio fields are not traced.
            PrintTLFormat(format.videoFmt);
        }

        public static void PrintTLFormat(TLVideoFormat format)
        {
            NVTrace.TraceOutput("Engine timeline format, width: {0}, height: {1}, frameRateNumerator: {2}, frameRateDenominator: {3}, frameDuration: {4}",
            format.width,
            format.height,
            format.frameRateNumerator,
            format.frameRateDenominator,
            format.frameDuration);
        }

        /// <summary>
        /// Copies audio from option and treats aspect and frame-rate denominators of 0 as 1. When
        /// the aspect ratio is not 1:1 and its numerator is positive, height is derived from width
        /// and written back into option.timeline.height; otherwise the option's own height is used.
        /// </summary>
        public TLFormat formatFromOption(MotionTrackerOption option)
        {
            TLFormat format = new TLFormat();
            format.audioFmt.channels = option.audio.channels;
            format.audioFmt.samplingRate = option.audio.samplingRate;
            
            uint DispAspectN = option.timeline.displayAspectNumerator;
            uint DispAspectD = option.timeline.displayAspectDenominator;

            // Done before the comparison below, so a ratio of 1:0 becomes 1:1 and takes the else
            // branch.
            if (DispAspectD == 0)
                DispAspectD = 1;

            if ((DispAspectN != DispAspectD) && (DispAspectN > 0))
            {
                format.videoFmt.width = option.timeline.width;
                // Example: width 1280 at 21:9 gives 1280 / 21 * 9 ≈ 548.57.
                double Height = option.timeline.width * 1.0 / DispAspectN * DispAspectD;
                // The cast binds before the shifts: adding 0.5 rounds to nearest (549), then
                // clearing the low bit drops to even (548); 1920 at 16:9 stays 1080.
                format.videoFmt.height = (uint)(Height + 0.5) >> 1 << 1;//偶数
                option.timeline.height = format.videoFmt.height;
                format.videoFmt.displayAspectNumerator = DispAspectN;
                format.videoFmt.displayAspectDenominator = DispAspectD;
            }
            else
            {
                format.videoFmt.width = option.timeline.width;
                format.videoFmt.height = option.timeline.height;
                format.videoFmt.displayAspectNumerator = DispAspectN;
                format.videoFmt.displayAspectDenominator = DispAspectD;
            }
            

            uint frameRateN = option.timeline.frameRateNumerator;
            uint frameRateD = option.timeline.frameRateDenominator;
            if (frameRateD == 0)
                frameRateD = 1;

            format.videoFmt.frameRateNumerator = frameRateN;
            format.videoFmt.frameRateDenominator = frameRateD;
            // RefTime gives the length of one frame at numerator/denominator frames per second
            // (30000/1001 passes about 29.97), truncated to uint.
            format.videoFmt.frameDuration = (uint)RefTime.FrameCountToDuration(1, (double)frameRateN / frameRateD);
            return format;
        }

        /// <summary>
        /// The base format, with its audio and aspect fields, is built from the global
        /// EditingSolution.TrackerOption, which also rewrites that option's timeline height outside
        /// the lock. option then supplies the source width and height and the frame rate,
        /// recomputed as in formatFromOption.
        /// </summary>
        public TLFormat exportFormatFromOption(MotionTrackerOption option) {
            TLFormat format = formatFromOption(EditingSolution.TrackerOption);
            format.videoFmt.width = option.sourcefile.SourceWidth;
            format.videoFmt.height = option.sourcefile.SourceHeight;
            uint frameRateD = option.timeline.frameRateDenominator;
            if (frameRateD == 0)
                frameRateD = 1;
            format.videoFmt.frameRateNumerator = option.timeline.frameRateNumerator;
            format.videoFmt.frameRateDenominator = frameRateD;
            format.videoFmt.frameDuration = (uint)RefTime.FrameCountToDuration(1, (double)option.timeline.frameRateNumerator / frameRateD);
            return format;
        }

        /// <summary>
        /// Static, so one lock guards CreateEngineTimeline across every EngineTimelineManager.
        /// </summary>
        private static readonly object _createTimelineLock = new object();
        /// <summary>
        /// True only when all seven video fields match exactly, frameDuration included; audio is
        /// not compared.
        /// </summary>
        public bool IsSameTLVideoFormat(TLVideoFormat sourceFormat, TLVideoFormat targetFormat)
        {
            if (sourceFormat.width != targetFormat.width
                    || sourceFormat.height != targetFormat.height
                    || sourceFormat.frameRateNumerator != targetFormat.frameRateNumerator
                    || sourceFormat.frameRateDenominator != targetFormat.frameRateDenominator
                    || sourceFormat.displayAspectNumerator != targetFormat.displayAspectNumerator
                    || sourceFormat.displayAspectDenominator != targetFormat.displayAspectDenominator
                    || sourceFormat.frameDuration != targetFormat.frameDuration)

            { return false; }

                return true;
        }
    }
}

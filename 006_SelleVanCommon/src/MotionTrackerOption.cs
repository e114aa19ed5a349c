/*
 * Holds the editing settings (video range, audio, timeline size and frame rate, general paths, and
 * facts about the source file) as one object that XmlSerializer reads and writes. Load reads it
 * from a given path, or creates and saves defaults, while Save always writes to the fixed
 * configFilePath. InitFromVideoFile opens a media file through NeMF and fills the sections from
 * its first video and audio streams, falling back to defaults for invalid values. It then snaps
 * the time range to frame boundaries through FixDurationByFrameRate, saves, and returns the config
 * path, or an empty string on failure. ModifyByConfigure can later replace the width and frame
 * rate from custom settings while keeping the aspect ratio.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using MFEditing;
using NeMF;

namespace SelleVan.Common
{
    public  class MotionTrackerOption
    {
        /// <summary>
        /// Fixed file that Save writes and InitFromVideoFile returns, built from the TEMP
        /// environment variable when the type is first used, so it does not depend on the path
        /// passed to Load.
        /// </summary>
        private static string configFilePath = Environment.GetEnvironmentVariable("TEMP") + @"\MotionTracker-Store.option";

        /// <summary>
        /// Each section is created by its initializer, so a new option, including the default one
        /// Load returns, has every section ready; on deserialization a section missing from the XML
        /// keeps this initial value.
        /// </summary>
        public TrackerVideoSection video = new TrackerVideoSection();
        public TrackerAudioSection audio = new TrackerAudioSection();
        public TrackerTimelineSection timeline = new TrackerTimelineSection();
        public TrackerGeneralSection general = new TrackerGeneralSection();
        public TrackerSourceFileSection sourcefile = new TrackerSourceFileSection();

        /// <summary>
        /// 获取最大公约数
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static uint GCD(uint a, uint b)
        {
            // Euclid's algorithm by recursion, e.g. GCD(1920,1080) goes (1080,840), (840,240),
            // (240,120), (120,0) and returns 120; GCD(0,0) returns 0, which is why the caller
            // checks for a positive result before dividing.
            return ( 0 != b ) ? GCD(b, a%b) : a;
        }

        #region 序列化配置
        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <returns></returns>
        public static MotionTrackerOption Load(string path)
        {
            // Any exception while reading, such as XML that does not match this type, is only
            // traced, and a fresh default option is returned without being saved.
            try
            {
                if (File.Exists(path))
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        XmlSerializer s = new XmlSerializer(typeof(MotionTrackerOption));
                        MotionTrackerOption sandboxConfigs = s.Deserialize(fs) as MotionTrackerOption;
                        fs.Close();
                        return sandboxConfigs;
                    }
                }
                else
                {
                    // With no file at path, the defaults are written by Save to configFilePath,
                    // which need not be the path that was checked.
                    var option = new MotionTrackerOption();
                    option.Save();
                    return option;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
            }

            return new MotionTrackerOption();
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public void Save()
        {
            try
            {
                // Serializing into memory first means the config file is opened, and truncated by
                // FileMode.Create, only after serialization has succeeded, so a serialization
                // error leaves the old file as it was.
                using (MemoryStream ms = new MemoryStream())
                {
                    XmlSerializer s = new XmlSerializer(typeof(MotionTrackerOption));
                    s.Serialize(ms, this);
                    ms.Seek(0, SeekOrigin.Begin);
                    using (Stream configFile = new FileStream(configFilePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        configFile.Write(ms.ToArray(), 0, (int)ms.Length);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; callers get no signal that the file was not written.
                NVTrace.ExceptionOutput(e);
            }
        }
        #endregion

        /// <summary>
        /// 根据configure修改Option中的一些值
        /// </summary>
        /// <param name="configuration"></param>
        public void ModifyByConfigure(Configuration configuration)
        {
            // Nothing changes unless custom settings are enabled.
            if (!configuration.CustomSettings.IsCustomSettingsEnabled)
            {
                return;
            }
            else
            {
                double frameRate = (double)timeline.frameRateNumerator / timeline.frameRateDenominator;
                NVTrace.TraceOutput("Start to modify option by configure");
                NVTrace.TraceOutput("Before modify, frameRate:{0}, width:{1}, height:{2}", frameRate, timeline.width, timeline.height);

                // The height-to-width ratio is taken before width is overwritten, e.g. 960x540
                // with a custom width of 1280 gives 0.5625 and a height of 720; the cast to uint
                // truncates any fraction.
                double aspect =  (double)timeline.height / timeline.width;
                this.timeline.width = (uint)configuration.CustomSettings.CustomWidth;
                this.timeline.height = (uint)(timeline.width * aspect);

                // The custom rate is turned into a rational pair, so a typed 29.97 becomes
                // 30000/1001 instead of 29970/1000.
                double frame = configuration.CustomSettings.CustomFrameRate;
                uint fNumerator = 0;
                uint fDenominator = 0;
                GetFrameRateNumeratorAndDenominator(frame, ref fNumerator, ref fDenominator);
                timeline.frameRateNumerator = fNumerator;
                timeline.frameRateDenominator = fDenominator;

                frameRate = (double)timeline.frameRateNumerator / timeline.frameRateDenominator;
                NVTrace.TraceOutput("after modify, frameRate:{0}, width:{1}, height:{2}", frameRate, timeline.width, timeline.height);
            }
        }

        /// <summary>
        /// 根据timeline中帧率的值修正Option中一些值的偏差
        /// </summary>
        public void FixDurationByFrameRate()
        {
            // start, end and duration are each converted to a whole frame count and back with
            // RefTime, so they sit on frame boundaries as RefTime rounds them; duration is
            // recomputed from the snapped ends before being snapped itself.
            double frameRate = (double)timeline.frameRateNumerator / timeline.frameRateDenominator;
            //测试通过计算duration是否能从Duration对象转换为FrameCount
            RefTime.FrameCountToDuration(1, frameRate);
            NVTrace.TraceOutput("Start to fix duration by frameRate: {0}", frameRate);
            NVTrace.TraceOutput("Before fix, start: {0}, end: {1}, duration: {2}", video.start , video.end , video.duration);
            //Modify start, end and duration
            long frameCount = RefTime.DurationToFrameCount(( long )( video.start ), frameRate);
            video.start = ( ulong )( RefTime.FrameCountToDuration(frameCount, frameRate) );
            frameCount = RefTime.DurationToFrameCount(( long )( video.end ), frameRate);
            video.end = ( ulong )( RefTime.FrameCountToDuration(frameCount, frameRate) );
            video.duration = video.end - video.start;
            frameCount = RefTime.DurationToFrameCount(( long )( video.duration ), frameRate);
            video.duration = ( ulong )( RefTime.FrameCountToDuration(frameCount, frameRate) );
            NVTrace.TraceOutput("After fix, start: {0}, end: {1}, duration: {2}", video.start , video.end , video.duration);
        }

        /// <summary>
        /// Common broadcast rates, matched within the tolerance of DoubleUtilities.AreVeryClose,
        /// map to exact rationals, and checks run in order with the first match winning.
        /// </summary>
        private void GetFrameRateNumeratorAndDenominator(double frameRate, ref uint frameRateNumerator, ref uint frameRateDenominator)
        {
            // 29.97, 23.976 and 59.94 are the usual labels for 30000/1001, 24000/1001 and
            // 60000/1001.
            if (DoubleUtilities.AreVeryClose(29.97, frameRate))
            {
                frameRateNumerator = 30000;
                frameRateDenominator = 1001;
                return;
            }
            if (DoubleUtilities.AreVeryClose(23.976, frameRate))
            {
                frameRateNumerator = 24000;
                frameRateDenominator = 1001;
                return;
            }
            if (DoubleUtilities.AreVeryClose(59.94, frameRate))
            {
                frameRateNumerator = 60000;
                frameRateDenominator = 1001;
                return;
            }
            if (DoubleUtilities.AreVeryClose(25.00, frameRate))
            {
                frameRateNumerator = 25;
                frameRateDenominator = 1;
                return;
            }
            if (DoubleUtilities.AreVeryClose(50.00, frameRate))
            {
                frameRateNumerator = 50;
                frameRateDenominator = 1;
                return;
            }
            if (DoubleUtilities.AreVeryClose(24.00, frameRate))
            {
                frameRateNumerator = 24;
                frameRateDenominator = 1;
                return;
            }
            if (DoubleUtilities.AreVeryClose(60.00, frameRate))
            {
                frameRateNumerator = 60;
                frameRateDenominator = 1;
                return;
            }
            if (DoubleUtilities.AreVeryClose(30.00, frameRate))
            {
                frameRateNumerator = 30;
                frameRateDenominator = 1;
                return;
            }
            // Any other rate is kept to thousandths and truncated without reduction, e.g. 12.5
            // gives 12500/1000 and 14.9999 gives 14999/1000.
            frameRateNumerator = (uint)(frameRate * 1000);
            frameRateDenominator = 1000;
        }

        #region 根据视频文件获值
        /// <summary>
        /// 根据视频获得一些属性
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public string InitFromVideoFile(string filePath, ref MFEditingErrorCode errorCode, bool needScale)
        {
            // Opens the file, rejects it if it has no video stream or its duration is zero or
            // above one week, and otherwise fills the sections, saves and returns configFilePath;
            // every rejection returns an empty string.
            NeMF.INeMFSource source = new NeMF.NeMFSourceClass();
            try
            {
                // If the file cannot be opened, the method returns an empty string without setting
                // errorCode or touching any section.
                source.OpenURL(filePath);
            }
            catch (Exception)
            {
                return "";
            }
            // With no video stream, VideoDecodeCheck gives the reason, which is mapped to an
            // MFEditingErrorCode; NotSupport, OK, Empty and any unlisted code leave errorCode as
            // the caller passed it, and every case returns an empty string.
            if (System.Convert.ToInt32(source.GetFileInfo(NeMF.NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoStreamCount)) <= 0)
            {
                NeMF.NeMFErrorCode neMFErrorCode = source.VideoDecodeCheck(filePath);
                if (neMFErrorCode != NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_VideoStreamCount_NotSupport)
                {
                    switch (neMFErrorCode)
                    {
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_OK:
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_VideoStreamCount_Empty:
                            {
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unknown:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_UNKNOWN_FILETYPE;
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unsupported_Container:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_UNSUPPORTED_CONTAINER;
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unsupported_VideoCodecID:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_UNSUPPORTED_VIDEO_CODEC;
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unsupported_AudioCodecID:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_UNSUPPORTED_AUDIO_CODEC;
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_EncodingNotSupported:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_PROP_NOTSUPPORT;
                                break;
                            }
                        case NeMF.NeMFErrorCode.NeMF_ErrorCode_VIDEO_DECODE_ERROR:
                            {
                                errorCode = MFEditingErrorCode.MFEDITING_LOAD_TARGET_VIDEO_DECODE_ERROR;
                                break;
                            }
                    }
                }

                return "";
            }

            // From here the option is changed in place, so a later early return leaves it partly
            // updated and unsaved.
            video.path = filePath;

            if (System.Convert.ToInt32(source.GetFileInfo(NeMF.NeMFMediaInfoKey.NeMF_MediaInfoKey_AudioStreamCount)) <= 0)
            {
                audio.hasAudio = false;
                // With no decodable audio stream, hasAudio is false and the library's
                // HasAudioStreamNotSupported result is stored as a uint.
                audio.hasUnsupportedAudio = (uint)source.HasAudioStreamNotSupported();
            }
            else
            {
                audio.hasAudio = true;
                // Only audio stream 0 is read; a missing or zero channel count falls back to 2.
                object audioCodec = source.GetAudioStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_AudioCodecName);
                audio.audioCodec = audioCodec.ToString();
                object channelCount = source.GetAudioStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_AudioChannelCount);
                if (channelCount == null || System.Convert.ToUInt32(channelCount) == 0)
                {
                    NVTrace.TraceOutput("Invalid audio channel count ({0}), fallback to 2.", channelCount);
                    audio.channels = 2;
                }
                else
                {
                    audio.channels = System.Convert.ToUInt32(channelCount);
                }
            }

            // Width and height come from video stream 0 and are swapped below when the stream is
            // rotated.
            int width = System.Convert.ToInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoWidth));
            int height = System.Convert.ToInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoHeight));

            // 如果视频是竖着的,那么让横竖换一下,eg: 1080*1920 旋转90度 应该变成 1920*1080
            uint rotation = System.Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_Rotation_Metadata));
            // Only 90 and 270 swap the sides, e.g. a stored 1080x1920 with rotation 90 becomes
            // 1920x1080; 0 and 180 keep the order.
            if (90 == rotation || 270 == rotation)
            {
                int mid = width;
                width = height;
                height = mid;
            }

            uint par_num = 0;
            uint par_dom = 0;
            // If reading the pixel aspect ratio throws, both parts stay 0 and the next check turns
            // them into 1/1.
            try
            {
                par_num = System.Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoPixelAspectRatioNumerator));
                par_dom = System.Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoPixelAspectRatioDenominator));
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }

            if (par_num == 0 || par_dom == 0)
            {
                NVTrace.TraceOutput("PixelAspectRatio is invalid ({0}/{1}), fallback to 1/1", par_num, par_dom);
                par_num = 1;
                par_dom = 1;
            }

            // Display aspect is width times PAR numerator over height times PAR denominator,
            // computed in ulong so the products of two uints cannot overflow, e.g. 720x576 with
            // PAR 16/15 gives 11520/8640, which GCD 2880 reduces to 4/3.
            var dar_num = (ulong)(uint)width * (ulong)par_num;
            var dar_dom = (ulong)(uint)height * (ulong)par_dom;
            // With PAR already nonzero, a zero here can only come from a zero width or height, and
            // Math.Max then keeps both parts at least 1.
            if (dar_num == 0 || dar_dom == 0)
            {
                NVTrace.TraceOutput("DisplayAspect is invalid ({0}/{1}), fallback to width/height", dar_num, dar_dom);
                dar_num = (uint)Math.Max(1, width);
                dar_dom = (uint)Math.Max(1, height);
            }

            // Values are clamped to the uint range so they fit GCD's parameters.
            uint displayAspectNumerator = (uint)Math.Min(dar_num, uint.MaxValue);
            uint displayAspectDenominator = (uint)Math.Min(dar_dom, uint.MaxValue);
            var gcd = GCD(displayAspectNumerator, displayAspectDenominator);
            if (gcd > 0)
            {
                displayAspectNumerator = displayAspectNumerator / gcd;
                displayAspectDenominator = displayAspectDenominator / gcd;
            }
            timeline.displayAspectNumerator = displayAspectNumerator;
            timeline.displayAspectDenominator = displayAspectDenominator;

            // Encode down to 960, we also need to make sure the final resolution height/width is even, so there is no corred object inside wizard
            // if needScale is false, it means we use the source resolution, keep the PixelAspectRatio if and only if it's not 1:1
            if (needScale)
            {
                // A landscape source wider than 960 is scaled to width 960, e.g. 1920x1080 becomes
                // 960x540; otherwise a height above 960 is scaled to 960, so 1080x1920 becomes
                // 540x960 and a 1200x1200 square becomes 960x960; the truncating casts can give an
                // odd side.
                if (width > 960 && width > height)
                {
                    double aspect = (double)height / width;
                    timeline.width = 960;
                    timeline.height = (uint)(timeline.width * aspect);
                }
                else if (height > 960)
                {
                    double aspect = (double)width / height;
                    timeline.height = 960;
                    timeline.width = (uint)(timeline.height * aspect);
                }
                else
                {
                    timeline.width = (uint)width;
                    timeline.height = (uint)height;
                }
            }
            else
            {
                // Without scaling, the source size is kept and its PAR recorded in sourcefile.
                timeline.width = (uint)width;
                timeline.height = (uint)height;
                sourcefile.SourcePixelAspectratioNumerator = par_num;
                sourcefile.SourcePixelAspectratioDenominator = par_dom;

                // Modify timeline width and height if only the pixel apsect_ratio is not 1:1
                if (!DoubleUtilities.AreVeryClose((double)par_num / (double)par_dom, 1.0))
                {
                    // For non-square pixels the width is stretched by PAR and the height left
                    // alone, each rounded up to even, e.g. 720x576 at 16/15 becomes 768x576.
                    int correctedWidth = (int)CorrectResolutionWidth(par_num, par_dom, (uint)width);
                    int correctedHeight = (int)CorrectResolutionHeight(par_num, par_dom, (uint)height);
                    timeline.width = (uint)correctedWidth;
                    timeline.height = (uint)correctedHeight;
                }
            }

            // 25/1 stays the default if reading the rate throws.
            uint frameRateNumerator = 25;
            uint frameRateDenominator = 1;
            try
            {
                frameRateNumerator = System.Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoFrameRateNumerator));
                frameRateDenominator = System.Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoFrameRateDenominator));
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }

            var frameRate = 0.0;
            if (0 < frameRateNumerator && 0 < frameRateDenominator)
            {
                frameRate = (double)frameRateNumerator / (double)frameRateDenominator;
            }
            // Only rates from 1 to 240 fps are taken; zero parts or anything outside that range
            // sets the timeline to 25/1.
            if (frameRate >= 1.0 && frameRate <= 240.0)
            {
                timeline.frameRateNumerator = frameRateNumerator;
                timeline.frameRateDenominator = frameRateDenominator;
            }
            else
            {
                timeline.frameRateNumerator = 25;
                timeline.frameRateDenominator = 1;
                NVTrace.TraceOutput("Invalid frame rate ({0}/{1}={2}), fallback to 25/1.", frameRateNumerator, frameRateDenominator, frameRate);
            }

            //得到时长的时候，转换成整型精确计算，计算得到的结果转换成浮点型
            ulong duration = 0;

            try
            {
                // Durations are in 100-nanosecond units, which is why the check below divides by
                // 10,000,000 to compare against seconds.
                duration = System.Convert.ToUInt64(source.GetFileInfo(NeMFMediaInfoKey.NeMF_MediaInfoKey_Duration));
            }
            catch (Exception e)
            {
                NVTrace.ErrorOutput("There is an exception when getting duration");
                NVTrace.ExceptionOutput(e);
                return "";
            }
            // 168 hours is a big enough number as max duration
            ulong maxDuration = 3600 * 24 * 7;
            // maxDuration is 604800 seconds; the integer division lets a value just under 604801
            // seconds pass.
            if (duration / 10000000UL > maxDuration)
            {
                NVTrace.ErrorOutput("The duration is unnormal, {0}", filePath);
                return "";
            }
            if (duration == 0)
            {
                NVTrace.ErrorOutput("The duration is 0, {0}", filePath);
                return "";
            }

            // The range starts as the whole file and is then snapped to frames by
            // FixDurationByFrameRate, which must run after the timeline frame rate is set above.
            video.start = 0;    
            video.end = (ulong)duration;
            video.duration = video.end - video.start;
            video.zoomRatio = 1;

            // We should use frame rate of the source video, and it will affect when we modify the option

            //Fix the problem of the duration is wrong when make the video.

            FixDurationByFrameRate();

            // sourcefile keeps the frame-rate parts as read, even when the timeline fell back to
            // 25/1, the snapped start, end and duration, and the rotated but unscaled size.
            sourcefile.SourceFrameRateNumerator = frameRateNumerator;
            sourcefile.SourceFrameRateDenominator = frameRateDenominator;
            sourcefile.SourceStart = video.start;
            sourcefile.SourceEnd = video.end;
            sourcefile.SourceDuration = video.duration;
            sourcefile.SourceWidth = (uint)width;
            sourcefile.SourceHeight = (uint)height;
            // The bitrate is read with no try block and truncated to a whole ulong.
            double sourceVideoBitrate = Convert.ToDouble(source.GetVideoStreamInfo(0, NeMFMediaInfoKey.NeMF_MediaInfoKey_VideoBitRate));
            sourcefile.SourceVideoBitrate = (ulong)sourceVideoBitrate;
           
            // The last path segment of AppData.AppDataFolder is swapped for a fixed folder name,
            // and the shared AppData.AppDataFolder is pointed there so other readers of that
            // property see the new folder, which is created if absent.
            string root = AppData.AppDataFolder.Remove(AppData.AppDataFolder.LastIndexOf( '\\' ));
            general.appDataFolder = Path.Combine(root, "Ellemex MotionTracker");
            AppData.AppDataFolder = general.appDataFolder;
            if (!Directory.Exists(AppData.AppDataFolder))
            {
                Directory.CreateDirectory(AppData.AppDataFolder);
            }
            // Saved to configFilePath, whose path is returned so the caller can find the stored
            // option.
            Save();
            return configFilePath;
        }
        #endregion

        /// <summary>
        /// Scales width by the pixel aspect ratio, truncates, then rounds an odd result up to even,
        /// e.g. width 711 at 1/1 gives 711 and then 712, while 720 at 16/15 gives 768.
        /// </summary>
        public static uint CorrectResolutionWidth(uint parNum, uint parDom, uint width)
        {
            uint sarNum = (uint)((width) * parNum * 1.0 / parDom);
            if (sarNum % 2 > 0)
            {
                sarNum += 2 - sarNum % 2;
            }
            return sarNum;
        }

        public static uint CorrectResolutionHeight(uint parNum, uint parDom, uint height)
        {
            // Height is not scaled, only rounded up to even, e.g. 577 becomes 578.
            uint sarDom = height;
            if (sarDom % 2 > 0)
            {
                sarDom += 2 - sarDom % 2;
            }
            return sarDom;
        }
    }
}

/*
 * Converts between a quality value between 0 and 1 and a video bitrate, per video encoding.
 * Per-encoding factors give bitrate per pixel per frame, so width × height × framerate turns a
 * factor into a bitrate. VideoProperties reads an encoder's framerate, size, encoding and
 * supported bitrate range once, at construction. It then builds a bitrate window bounded by the
 * low and too-high thresholds. For AVC from a video list and for HEVC, the window top is replaced
 * from resolution tables or from the nearest listed resolution found by GetClosestMaxBitrate. A
 * quality value is a linear position inside that window, rounded to the encoder's bitrate step.
 * Static helpers take a job's min/max bitrates from its profile limits and turn them into quality
 * values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ellemex.Recode.CommonContracts.Encoding;
using System.Diagnostics;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.Encoding.MediaSmartService;
using Ellemex.Recode.Models;
using Ellemex.Recode.Encoding.PTT;
using System.Windows;
using Nfx.Toolkit.NfxService.Backend;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// One frame size with its bitrate cap; ListH264ResolutionItems holds these for the
    /// nearest-size search.
    /// </summary>
    public struct H264Resolution
    {
        public int X;
        public int Y;
        public int Bitrate;

        public H264Resolution(int x, int y, int bitrate)
        {
            this.X = x;
            this.Y = y;
            this.Bitrate = bitrate;
        }
    }

    /// <summary>
    /// Collects indices of candidate values whose ratio to the target exceeds minRatio, either
    /// smaller or larger than the target. If none qualify, it keeps the indices of the largest
    /// rejected candidate instead.
    /// </summary>
    public class SizeChecker
    {
        int value;

        double minRatio;

        int maxValue;
        List<int> accepted; // All suitable results
        List<int> fallback; // Best result that does not fulfill the ratio

        public SizeChecker(int currentValue, double currentMinRatio)
        {
            value = currentValue;
            minRatio = currentMinRatio;
            // Starting at -1 lets the first rejected non-negative candidate become the fallback.
            maxValue = -1;
            accepted = new List<int>();
            fallback = new List<int>();
        }

        public void Check(int checkVal, int idx)
        {
            // Example: target 1000 with minRatio 0.92 accepts 960 (0.96) and 2000 (2.0) but
            // rejects 800 (0.8). A target of 0 makes the ratio infinite for positive candidates,
            // so every one is accepted.
            double ratio = (double)checkVal / value;
            if (ratio > minRatio)
            {
                accepted.Add(idx);
            }
            else if (checkVal > maxValue)
            {
                maxValue = checkVal;
                fallback.Clear();
                fallback.Add(idx);
            }
            else if (checkVal == maxValue)
            {
                fallback.Add(idx);
            }
        }

        /// <summary>
        /// Accepted indices win over the fallback; the returned list is the checker's own list, not
        /// a copy.
        /// </summary>
        public List<int> GetResult()
        {
            return (accepted.Count > 0 ? accepted : fallback);
        }

    }

    public static class EncoderQuality
    {
        /// <summary>
        /// Each entry holds four factors indexed by QualityFactor (Low to VeryGood), then
        /// ThresholdLow and ThresholdTooHigh, all in bitrate per pixel per frame. Example: Avc Good
        /// 0.18 at 1920x1080 and 25 fps gives 0.18 × 51,840,000 = 9,331,200. Encodings missing here
        /// leave VideoProperties.Qualities null.
        /// </summary>
        public static readonly Dictionary<VideoEncoding, QualityValues> EncodingQualityMap = new Dictionary<VideoEncoding, QualityValues>
        {
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.ProResProxy, new QualityValues(new double[] { 0.2, 0.22, 0.26, 0.4 }, 0.021, 0.42) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.Avc, new QualityValues(new double[] { 0.06, 0.1, 0.18, 0.24 }, 0.007, 0.25) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.MPEG2, new QualityValues(new double[] { 0.34, 0.4, 0.64, 0.78 }, 0.035, 0.8) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.ProRes4444, new QualityValues(new double[] { 0.09, 0.15, 0.22, 0.28 }, 0.010, 0.30) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.DNxHD444, new QualityValues(new double[] { 0.13, 0.17, 0.24, 0.30 }, 0.015, 0.33) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.DNxHD444_10bit, new QualityValues(new double[] { 0.13, 0.17, 0.24, 0.30 }, 0.015, 0.33) },
            { Ellemex.Recode.CommonContracts.Encoding.VideoEncoding.Hevc, new QualityValues(new double[] { 0.06, 0.10, 0.18, 0.24 }, 0.007, 0.25) }, // same as Avc
        };

        public static readonly Dictionary<QualityFactor, double> EncodingVBRQualityMap = new Dictionary<QualityFactor, double>
        {
            { QualityFactor.Low, 0.2 },
            { QualityFactor.Moderate, 0.5 },
            { QualityFactor.Good, 0.6 },
            { QualityFactor.VeryGood, 0.8 },
        };


        /// <summary>
        /// Keys must match string.Format("{0}x{1}", Width, Height) exactly. A hit replaces the
        /// window top for AVC encoders from a video list.
        /// </summary>
        public static readonly Dictionary<string, int> H264EncodingMaxBitrateMap = new Dictionary<string, int>
        {
            { "176x144", 768000 },
            { "320x240", 4000000 },
            { "480x272", 4000000 },
            { "480x320", 4000000 },
            { "640x480", 6000000 },
            { "720x480", 8000000 },
            { "720x576", 8000000 },
            { "800x480", 9000000 },
            { "960x640", 10000000 },
            { "1024x768", 11000000 },
            { "1280x720", 12000000 },
            { "1440x1080", 15000000 },
            { "1920x1080", 21000000 },
            { "3840x2160", 240000000 },
            { "3840x2048", 240000000 },
            { "4096x2160", 240000000 },
            { "4096x2304", 240000000 },
        };

        /// <summary>
        /// Looked up for every Hevc encoding, whether or not the encoder comes from a video list.
        /// </summary>
        public static readonly Dictionary<string, int> H265EncodingMaxBitrateMap = new Dictionary<string, int>
        {
            { "320x240", 20000000 },
            { "352x288", 20000000 },
            { "480x272", 20000000 },
            { "480x320", 20000000 },
            { "480x480", 20000000 },
            { "640x480", 20000000 },
            { "704x576", 20000000 },
            { "720x480", 20000000 },
            { "720x576", 20000000 },
            { "800x480", 20000000 },
            { "960x640", 20000000 },
            { "1024x768", 20000000 },
            { "1280x720", 20000000 },
            { "1440x1080", 20000000 },
            { "1920x1080", 20000000 },
            { "3840x2160", 60000000 },
            { "3840x2048", 60000000 },
            { "4096x2160", 60000000 },
            { "4096x2304", 60000000 },
            { "7680x4320", 240000000 },
            { "8192x4096", 240000000 },
            { "8192x4320", 240000000 },
        };

        /// <summary>
        /// Replaces the H265 table value when the profile is recognised as an HEVC 8K TV profile.
        /// </summary>
        static int H265Encoding8KTVMaxBitrate = 100000000;

        /// <summary>
        /// A wider set than H264EncodingMaxBitrateMap, including sizes up to 8192x4320. It is
        /// searched when an AVC or HEVC size has no exact table key.
        /// </summary>
        private static readonly List<H264Resolution> ListH264ResolutionItems = new List<H264Resolution>
        {
            new H264Resolution(176,     144,    768000),
            new H264Resolution(320,     240,    4000000),
            new H264Resolution(480,     272,    4000000),
            new H264Resolution(480,     320,    4000000),
            new H264Resolution(640,     480,    6000000),
            new H264Resolution(720,     480,    8000000),
            new H264Resolution(720,     576,    8000000),
            new H264Resolution(800,     480,    9000000),
            new H264Resolution(960,     640,    10000000),
            new H264Resolution(1024,    768,    11000000),
            new H264Resolution(1280,    720,    12000000),
            new H264Resolution(1440,    1080,   15000000),
            new H264Resolution(1920,    1080,   21000000),
            new H264Resolution(2048,    1080,   50000000),
            new H264Resolution(2560,    1080,   50000000),
            new H264Resolution(2560,    1440,   50000000),
            new H264Resolution(2560,    1600,   50000000),
            new H264Resolution(3840,    2160,   240000000),
            new H264Resolution(3840,    2048,   240000000),
            new H264Resolution(4096,    2160,   240000000),
            new H264Resolution(4096,    2304,   240000000),
            new H264Resolution(7680,    4320,   800000000),
            new H264Resolution(8192,    4096,   800000000),
            new H264Resolution(8192,    4320,   800000000),
        };

        /// <summary>
        /// Returns the cap of the listed size nearest to x by y, or -1 if none fits. Example:
        /// 1920x1200 accepts widths above 1766.4 and heights above 984. Among common indices,
        /// 1920x1080 scores 0 + 0.1 = 0.1, beating 2048x1080 at about 0.167. The result is
        /// 21000000.
        /// </summary>
        public static int GetClosestMaxBitrate(int x, int y)
        {
            SizeChecker checkX = new SizeChecker(x, 0.92);
            SizeChecker checkY = new SizeChecker(y, 0.82);

            // The loop runs backwards, so both result lists hold indices in descending order. On
            // an equal distance, the strict comparison below keeps the higher index.
            for (int i = ListH264ResolutionItems.Count - 1; i >= 0; i--)
            {
                checkX.Check(ListH264ResolutionItems[i].X, i);
                checkY.Check(ListH264ResolutionItems[i].Y, i);
            }

            List<int> list1 = checkX.GetResult();
            List<int> list2 = checkY.GetResult();

            // The sentinel distance is far above any real score. If the two lists share no index,
            // closest stays -1.
            int closest = -1;
            double closestV = 10000;

            foreach (int i in list1)
            {
                if (list2.Contains(i))
                {
                    // Sum of relative deviations in width and height. A zero x or y makes d
                    // infinite, so it never beats the sentinel and the method returns -1.
                    double d = Math.Abs((double)ListH264ResolutionItems[i].X / x - 1) + Math.Abs((double)ListH264ResolutionItems[i].Y / y - 1);
                    if (d < closestV)
                    {
                        closest = i;
                        closestV = d;
                    }
                }
            }


            return closest < 0 ? -1 : ListH264ResolutionItems[closest].Bitrate;
        }

        /// <summary>
        /// Reads the encoder's settings once at construction; later changes to the encoder are not
        /// seen.
        /// </summary>
        public class VideoProperties
        {
            private bool isFromVideoList = false;
            /// <summary>
            /// -1 means no PTT bound was set; any negative value is ignored later.
            /// </summary>
            int bitrateLowFromPTT = -1;
            int bitrateHighFromPTT = -1;
            public VideoProperties(IVideoEncoder encoder)
            {
                if (encoder is PttVideoEncoder)
                {
                    isFromVideoList = (encoder as PttVideoEncoder).IsFromVideoList;
                }

                IEncoderProperty<double> framerateProperty = encoder.Framerate;
                // Unsupported framerate, width or height fall back to 0, which makes IsValid
                // false.
                Framerate = framerateProperty.IsSupported ? framerateProperty.Value : 0d;

                IEncoderProperty<int> widthProperty = encoder.Width;
                Width = widthProperty.IsSupported ? widthProperty.Value : 0;

                IEncoderProperty<int> heightProperty = encoder.Height;
                Height = heightProperty.IsSupported ? heightProperty.Value : 0;

                IEncoderProperty<VideoEncoding> encodingProperty = encoder.Encoding;
                // An unsupported or NONE encoding falls back to ProRes4444, which has an
                // EncodingQualityMap entry.
                Encoding = (encodingProperty.IsSupported && encodingProperty.Value != VideoEncoding.NONE) ? encodingProperty.Value : VideoEncoding.ProRes4444;
                IsValid = ((Framerate != 0) && (Width != 0) && (Height != 0));

                QualityValues qualityValues;
                Qualities = EncodingQualityMap.TryGetValue(Encoding, out qualityValues) ? qualityValues : null;
                // A null BitrateRange makes every bitrate calculation below return 0 or null.
                BitrateRange = encoder.Bitrate.IsSupported ? encoder.Bitrate.SupportedRange : null;
            }

            public double Framerate { get; private set; }
            public int Width { get; private set; }
            public int Height { get; private set; }
            public VideoEncoding Encoding { get; private set; }

            public QualityValues Qualities { get; private set; }
            public SupportedValueRange<int> BitrateRange { get; private set; }

            public bool IsValid { get; private set; }


            /// <summary>
            /// These bounds only apply to encodings that are neither AVC from a video list nor
            /// HEVC. They can narrow the window but never widen it.
            /// </summary>
            public void SetBitrateFromPTT(int bitrateLow, int bitrateHigh)
            {
                this.bitrateLowFromPTT = bitrateLow;
                this.bitrateHighFromPTT = bitrateHigh;
            }

            /// <summary>
            /// Builds the usable bitrate window, or null when Qualities or BitrateRange is missing.
            /// Example: Avc at 1920x1080 and 25 fps gives thresholds of 362,880 and 12,960,000,
            /// each intersected with BitrateRange. On the AVC-from-list and HEVC paths, max is
            /// replaced outright, not intersected.
            /// </summary>
            private Subrange GetBitrateQualityRanges(object profile = null)
            {
                if ((Qualities != null) && (BitrateRange != null))
                {
                    int min = Math.Max(BitrateRange.Min, GetBitrateForQualityFactor(Qualities.ThresholdLow));
                    int max = Math.Min(BitrateRange.Max, GetBitrateForQualityFactor(Qualities.ThresholdTooHigh));

                    if (isFromVideoList && Encoding == VideoEncoding.Avc)
                    {
                        string profileKey = string.Format("{0}x{1}", Width, Height);
                        int defaultValue = 0;
                        if (H264EncodingMaxBitrateMap.TryGetValue(profileKey, out defaultValue))
                        {
                            max = defaultValue;
                        }
                        else
                        {
                            // A result of -1 from the nearest-size search keeps the
                            // threshold-based max.
                            int closest = EncoderQuality.GetClosestMaxBitrate(Width, Height);
                            max = closest > 0 ? closest : max;
                        }
                    }
                    else if (Encoding == VideoEncoding.Hevc)
                    {
                        string profileKey = string.Format("{0}x{1}", Width, Height);
                        int defaultValue = 0;
                        if (H265EncodingMaxBitrateMap.TryGetValue(profileKey, out defaultValue))
                        {
                            max = defaultValue;
                            // The 8K TV override is checked only after an exact H265 table hit.
                            // profile is used nowhere else in this method.
                            if (profile != null)
                            {
                                try
                                {
                                    // If profile is not a RecodeBaseProfile, the as-cast yields
                                    // null and reading GUID throws. That exception, like any from
                                    // IsHEVC8KTVProfile, is swallowed and the table value stays.
                                    if (JobListVMBase.IsHEVC8KTVProfile((profile as RecodeBaseProfile).GUID))
                                        max = H265Encoding8KTVMaxBitrate;
                                }
                                catch (Exception)
                                {
                                }                                
                                
                            }
                        }
                        else
                        {
                            int closest = EncoderQuality.GetClosestMaxBitrate(Width, Height);
                            max = closest > 0 ? closest : max;
                        }
                    }
                    else
                    {
                        if (bitrateLowFromPTT >= 0)
                        {
                            min = (min > bitrateLowFromPTT) ? min : bitrateLowFromPTT;
                        }

                        if (bitrateHighFromPTT >= 0)
                        {
                            max = (max < bitrateHighFromPTT) ? max : bitrateHighFromPTT;
                        }
                    }

                    return new Subrange(min, max);
                }

                return null;
            }

            double GetAdjustedQualityValue(double qualityValue, OutputSizeTypes defaultOutputSizeType = OutputSizeTypes.Large)
            {
                Subrange subrange = GetBitrateQualityRanges();
                if (subrange == null)
                {
                    return qualityValue;
                }

                double qualityValueMid = (double)(GetBitrateForQualityFactor(GetQualityFactorForQualityPreset(Encoding, defaultOutputSizeType)) - subrange.Min) / (subrange.Max - subrange.Min);
                double factor = 1.0 - qualityValueMid;
                double adjustedQuality = qualityValue;
                if (adjustedQuality <= 0.5)
                {
                    adjustedQuality = adjustedQuality / 0.5 * qualityValueMid;
                }
                else
                {
                    adjustedQuality = qualityValueMid + ((adjustedQuality - 0.5) / 0.5) * factor;
                }

                return adjustedQuality;
            }

            /// <summary>
            /// Maps qualityValue linearly onto the window and rounds to the encoder's step.
            /// Example: window 362,880..12,960,000 at 0.5 gives 6,661,440; with step 1000, integer
            /// division yields 6,661,000. Values outside 0..1 are not clamped.
            /// </summary>
            private int GetBitrateForQualityValueInternal(double qualityValue, object profile = null)
            {
                if (BitrateRange == null)
                {
                    return 0;
                }

                Subrange subrangeQuality = GetBitrateQualityRanges(profile);
                if (subrangeQuality != null)
                {
                    int qualitySteps = subrangeQuality.Max - subrangeQuality.Min;
                    int res = (int)(qualitySteps * qualityValue) + subrangeQuality.Min;

                    int step = BitrateRange.Step;
                    // A zero step would make the rounding below divide by zero, so 0 is returned
                    // instead.
                    if (step == 0)
                    {
                        return 0;
                    }

                    return (res + (step / 2)) / step * step;    // round to step size
                }

                return 0;
            }

            /// <summary>
            /// Returns 0 when the encoder exposes no bitrate range; otherwise it delegates to the
            /// internal conversion.
            /// </summary>
            public int GetBitrateForQualityValue(double qualityValue, OutputSizeTypes defaultOutputSizeType = OutputSizeTypes.Large, object profile = null)
            {
                if (BitrateRange == null)
                {
                    return 0;
                }

                return GetBitrateForQualityValueInternal(qualityValue, profile);
            }

            /// <summary>
            /// Inverse of the bitrate conversion, clamped to 0..1. Example: 6,661,000 in window
            /// 362,880..12,960,000 gives about 0.49997. profile is passed only when max is true, so
            /// the HEVC 8K cap applies only then. If Min equals Max and bitrate equals both, the
            /// result is NaN.
            /// </summary>
            public double GetQualityValueForBitrate(int bitrate, bool max = false, object profile = null)
            {
                Subrange subrange = GetBitrateQualityRanges(max ? profile : null);
                if (subrange != null)
                {
                    if (subrange.Min > bitrate)
                    {
                        return 0.0;
                    }
                    if (subrange.Max < bitrate)
                    {
                        return 1.0;
                    }

                    return (double)(bitrate - subrange.Min) / (subrange.Max - subrange.Min);
                }

                return 0.0;
            }

            public int GetBitrateForQualityFactor(double qualityFactor)
            {
                // The product is truncated toward zero; unsupported dimensions or framerate,
                // stored as 0, give 0.
                return (int)(qualityFactor * Width * Height * Framerate);
            }

            public double GetQualityFactorForBitrate(int bitrate)
            {
                // Zero width, height or framerate give an infinite or NaN result.
                return (double)bitrate / Width / Height / Framerate;
            }
        }

        /// <summary>
        /// Holds a window's bounds; nothing enforces Min ≤ Max.
        /// </summary>
        public class Subrange
        {
            public Subrange(int min, int max)
            {
                Min = min;
                Max = max;
            }

            public int Min { get; private set; }
            public int Max { get; private set; }
            public override string ToString()
            {
                return string.Format("Min: {0}, Max: {1}", Min, Max);
            }
        }

        /// <summary>
        /// Wraps the per-encoding factor array; the indexer uses the enum's integer value, so the
        /// array needs at least four entries.
        /// </summary>
        public class QualityFactors
        {
            double[] _qualityFactors;
            public QualityFactors(double[] qualityFactors)
            {
                _qualityFactors = qualityFactors;
            }

            public double this[QualityFactor qualityFactor]
            {
                get { return _qualityFactors[(int)qualityFactor]; }
            }

            public double Low { get { return this[QualityFactor.Low]; } }
            public double Moderate { get { return this[QualityFactor.Moderate]; } }
            public double Good { get { return this[QualityFactor.Good]; } }
            public double VeryGood { get { return this[QualityFactor.VeryGood]; } }
        }

        public class QualityValues
        {
            public QualityValues(double[] qualityFactors, double thresholdLow, double tresholdTooHigh)
            {
                QualityFactors = new QualityFactors(qualityFactors);
                ThresholdLow = thresholdLow;
                ThresholdTooHigh = tresholdTooHigh;
            }

            public QualityFactors QualityFactors { get; private set; }

            public double ThresholdLow { get; private set; }
            public double ThresholdTooHigh { get; private set; }
        }

        /// <summary>
        /// The values double as array indices, and Default aliases Good (index 2).
        /// </summary>
        public enum QualityFactor
        {
            Low = 0,
            Moderate = 1,
            Good = 2,
            VeryGood = 3,
            Default = Good,
        }

        /// <summary>
        /// Small, Medium, Large and Huge map to Low, Moderate, Good and VeryGood. An encoding
        /// missing from EncodingQualityMap, or any other size type, throws ArgumentException.
        /// </summary>
        public static double GetQualityFactorForQualityPreset(VideoEncoding encoding, OutputSizeTypes quality)
        {
            QualityValues qualityValues;
            if (EncodingQualityMap.TryGetValue(encoding, out qualityValues))
            {
                switch (quality)
                {
                    case OutputSizeTypes.Small:
                        return qualityValues.QualityFactors.Low;
                    case OutputSizeTypes.Medium:
                        return qualityValues.QualityFactors.Moderate;
                    case OutputSizeTypes.Large:
                        return qualityValues.QualityFactors.Good;
                    case OutputSizeTypes.Huge:
                        return qualityValues.QualityFactors.VeryGood;
                    default:
                        throw new ArgumentException("Invalid quality");
                }
            }

            throw new ArgumentException("Invalid encoding");
        }

        /// <summary>
        /// Outputs (0, 0) and returns false for invalid properties. Otherwise it converts both
        /// bitrates with max set, so the HEVC 8K cap can apply.
        /// </summary>
        public static bool GetMinMaxQualityValues(VideoProperties videoProps, Tuple<int, int> minMaxBitrates, out Tuple<double, double> minMaxQualityValues,
            object profile = null)
        {
            minMaxQualityValues = new Tuple<double, double>(0, 0);

            if (!videoProps.IsValid)
            {
                return false;
            }

            minMaxQualityValues = new Tuple<double, double>(videoProps.GetQualityValueForBitrate(minMaxBitrates.Item1, true, profile), videoProps.GetQualityValueForBitrate(minMaxBitrates.Item2, true, profile));
            return true;
        }

        /// <summary>
        /// Intersects the job encoder's supported bitrate range with any master-profile limit for
        /// the profile's encoding. Debug.Assert only fires in debug builds; release builds just
        /// return false.
        /// </summary>
        public static Boolean GetMinMaxBitrates(MediaContentJobVM jobViewModel, VideoProperties videoProps, out Tuple<int, int> minMaxBitrates)
        {
            minMaxBitrates = new Tuple<int, int>(0, 0);

            if (!videoProps.IsValid)
            {
                Debug.Assert(false);
                return false;
            }

            int min = 0;
            int max = 0;

            IEncoderProperty<int> bitrateProperty = jobViewModel.Encoder.Default.Video.Bitrate;
            if (!bitrateProperty.IsSupported)
            {
                return false;
            }

            // The encoding comes from the master profile, not from videoProps.
            VideoEncoding encoding = jobViewModel.CurrentMasterProfileInfo.VideoFormatID.ID;
            SupportedValueRange<int> bitrateRange = bitrateProperty.SupportedRange;
            min = bitrateRange.Min;
            max = bitrateRange.Max;

            if (jobViewModel.CurrentMasterProfileInfo.HasBitrateLimitation(encoding))
            {
                Tuple<int, int> bitrateLimit = jobViewModel.CurrentMasterProfileInfo.GetBitrateLimitation(encoding);
                if (bitrateLimit.Item1 > min)
                {
                    min = bitrateLimit.Item1;
                }
                if (bitrateLimit.Item2 < max)
                {
                    max = bitrateLimit.Item2;
                }
            }

            minMaxBitrates = new Tuple<int, int>(min, max);

            return true;
        }
    }
}

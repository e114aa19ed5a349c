/*
 * Plain data holders grouped into general, audio, video, source-file and timeline sections. They
 * have no behavior: callers set the values, and the field initializers supply the defaults. Frame
 * rates and aspect ratios are stored as numerator and denominator pairs, 60/1 and 1/1 by default.
 */
using System;

namespace SelleVan.Common {
    public class TrackerGeneralSection {

        public string appDataFolder = string.Empty;
        public UInt32 ellemexVideoAppId = 100;
    }

    public class TrackerAudioSection {

        public UInt32 hasUnsupportedAudio = 0;
        public UInt32 channels = 2;
        public UInt32 samplingRate = 48000;
        public UInt32 avgBitRate = 10000;
        public UInt32 avgBytesPerSec = 10;
        public bool hasAudio = true;
        public string audioCodec = "";
    }

    public class TrackerVideoSection {

        public string     path = string.Empty;
        public UInt64   start = 0;
        /// <summary>
        /// 10000 * 60 * 1000 is 600000000, computed in int arithmetic and then widened to UInt64;
        /// it still fits in int.
        /// </summary>
        public UInt64 end = 10000 * 60 * 1000;
        public UInt64 duration = 10000 * 60 * 1000;
        public double zoomRatio = 1;
    }

    public class TrackerSourceFileSection {

        /// <summary>
        /// Width, height and the time fields have no initializer, so they start at 0.
        /// </summary>
        public UInt32 SourceWidth;
        public UInt32 SourceHeight;
        public UInt32 SourceFrameRateNumerator = 60;
        public UInt32 SourceFrameRateDenominator = 1;
        public UInt32 SourcePixelAspectratioNumerator = 1;
        public UInt32 SourcePixelAspectratioDenominator = 1;    
        public UInt64 SourceStart;
        public UInt64 SourceEnd;
        public UInt64 SourceDuration;
        public UInt64 SourceVideoBitrate;
    }

    public class TrackerTimelineSection {

        /// <summary>
        /// Width, height and display aspect start at 0, while the frame rate defaults to 60/1.
        /// </summary>
        public UInt32 width;
        public UInt32 height;
        public UInt32 displayAspectNumerator;
        public UInt32 displayAspectDenominator;
        public UInt32 frameRateNumerator = 60;
        public UInt32 frameRateDenominator = 1;
        public string engineProjectPath = string.Empty;
    }
}

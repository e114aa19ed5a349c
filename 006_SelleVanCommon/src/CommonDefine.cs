/*
 * Plain data classes for media clips, ad detection, imported files, devices, slideshow segments
 * and extended media info. Each is marked for sequential layout with Unicode strings, so its
 * fields keep their declared order for interop marshalling. Some are also marked [Serializable]
 * and [DataContract], so they can be persisted. No type holds logic beyond field defaults and, for
 * AdDetectionInfo, two constructors.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

using Ellemex.License;

namespace SelleVan.Common
{
    /// <summary>
    /// Clip Description
    /// </summary>
    /// <remarks>
    /// Used for Auto Clip Info Cache
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    public sealed class ClipInfo
    {
        public long StartTime;
        public long Duration;
    }

    /// <summary>
    /// Ad Detection Description
    /// </summary>
    /// <remarks>
    /// Used for Ad Detection Info Cache
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    [Serializable]
    public sealed class AdDetectionInfo
    {
        public long StartTime;
        public long Duration;
        public bool IsAd;

        public AdDetectionInfo(long startTime, long duration, bool isAd)
        {
            StartTime = startTime;
            Duration = duration;
            IsAd = isAd;
        }

        /// <summary>
        /// Declaring the three-argument constructor removes the implicit parameterless one, so this
        /// empty constructor is what keeps new AdDetectionInfo() compiling; its fields then hold 0,
        /// 0 and false.
        /// </summary>
        public AdDetectionInfo()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    public sealed class ImportFileInfo
    {
        public string FilePath;
        /// <summary>
        /// Starts at -1 rather than the int default 0, so an instance whose stream id was never
        /// assigned holds -1 and not 0.
        /// </summary>
        public int AudioStreamId = -1;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    public sealed class DeviceInfo
    {
        public string DeviceName;
        public char DriveLetter;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    public sealed class SlideshowSegment
    {
        public string PicturePath;
        /// <summary>
        /// Every new segment gets this fixed duration until a caller overwrites it.
        /// </summary>
        public long Duration = 40000000L;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    [Serializable]
    [DataContract]
    public sealed class UsingFilesInfo
    {
        /// <summary>
        /// DataContractSerializer writes only members marked [DataMember], so a field added here
        /// without the attribute would not be saved.
        /// </summary>
        [DataMember]
        public string OriFilePath;
        [DataMember]
        public string NewFilePath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 0)]
    [Serializable]
    [DataContract]
    public sealed class ExtMediaInfo
    {
        [DataMember]
        public bool HasAudio = false;
        [DataMember]
        public bool HasVideo = false;
        [DataMember]
        public long VideoDuration = -1;
        [DataMember]
        public long AudioDuration = -1;
        [DataMember]
        public bool IsSlideShow = false;
        [DataMember]
        public bool ProtectedByDRM = false;
        /// <summary>
        /// Both collections default to null rather than to empty, so readers must null-check
        /// SlideArray and InterceptedLimitations; SampleFormatType has no initializer and takes its
        /// enum's default.
        /// </summary>
        [DataMember]
        public Collection<SlideshowSegment> SlideArray = null;
        [DataMember]
        public Collection<LicenseLimitationId> InterceptedLimitations = null;
        [DataMember]
        public ExtSampleFormat SampleFormatType;
    }
}

/*
 * Declares export options. ExportType and Format are bit flags, each member a single power of two
 * so values can be OR-combined and tested with masks. TargetSetting groups a target's bitmap size,
 * media subtype GUID, aspect ratio and crop rectangle.
 */
using System;
using System.Windows;

namespace SelleVan
{
    public enum ExportType
    {
        Type_Capture = 0x1,
        Type_ExportToFile = 0x1 << 1,
        Type_ExportToCamera = 0x1 << 2,
        Type_ExportAndEMail = 0x1 << 3,
        Type_ExportAudio = 0x1 << 4,
        Type_ExportToWeb = 0x1 << 5,
        Type_ExportPortraitToFile = 0x1 << 6,
    }

    public enum Format
    {
        Format_None = 0,
        Format_AVI = 0x1,
        Format_DVAVI = 0x1 << 1,
        Format_MPEG1 = 0x1 << 2,
        Format_MPEG2 = 0x1 << 3,
        Format_VCD = 0x1 << 4,
        Format_DVD = 0x1 << 5,
        Format_SVCD = 0x1 << 6,
        /// <summary>
        /// No member uses bit 7, so Format_BDMV is 0x100.
        /// </summary>
        Format_BDMV = 0x1 << 8,
        Format_BDAV = 0x1 << 9,
        Format_ND = 0x1 << 10,
        Format_NDAVC = 0x1 << 11,
        Format_AVC = 0x1 << 12,
        Format_DV = 0x1 << 13,
        Format_HDV1 = 0x1 << 14,
        Format_HDV2 = 0x1 << 15,
        Format_WMV = 0x1 << 16,
        Format_WAV = 0x1 << 17,
        Format_MP3 = 0x1 << 18,
        Format_WMA = 0x1 << 19,
        Format_OGG = 0x1 << 20,
        Format_NDAVCCUDA = 0x1 << 21,
        Format_FLV = 0x1 << 22,
        Format_NDAVCATISTREAM = 0x1 << 23,
        Format_NDAVCINTEL = 0x1 << 24,
        Format_NDAVCULTRAHD = 0x1 << 25,
        Format_NDHEVC = 0x1 << 26,
        /// <summary>
        /// Composite mask of hard-disk targets; it leaves out Format_DV, the audio formats, FLV,
        /// HEVC and the CUDA, ATI stream, Intel and UltraHD NDAVC variants.
        /// </summary>
        Format_HardDisk = Format_AVI | Format_DVAVI | Format_MPEG1 | Format_MPEG2 | Format_VCD | Format_DVD | Format_SVCD
            | Format_BDMV | Format_BDAV | Format_ND | Format_NDAVC | Format_AVC | Format_HDV1 | Format_HDV2 | Format_WMV,
        /// <summary>
        /// Alias with the same value as Format_DVD, so the two cannot be told apart at run time.
        /// </summary>
        Format_DVDVR = Format_DVD,
        /// <summary>
        /// Combines three flags: 0x200 | 0x8 | 0x2 = 0x20A.
        /// </summary>
        Format_BDVR = Format_BDAV | Format_MPEG2 | Format_DVAVI
    }

    public struct TargetSetting
    {
        public int bitmapWidth;
        public int bitmapHeight;
        public Guid subType;
        public double aspect;
        public Rect cropRect;
    }
}

/*
 * Adds video stream properties to IMediaInfo, and Thumbnail is the only settable member in either
 * interface.
 */
using System;
using System.Windows.Media.Imaging;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Resolution = Ellemex.Recode.CommonContracts.Resolution;

namespace Ellemex.Recode.MediaInfo
{
    /// <summary>
    /// Extends <see cref="IMediaInfo"/> with properties specifically 
    /// related to video playback
    /// </summary>
    public interface IVideoMediaInfo : IMediaInfo
    {
        Resolution Resolution { get; }

        Double FrameRate { get; }

        /// <summary>
        /// Redeclares the IMediaInfo Duration with the same type, hiding it; a single public
        /// Duration in an implementing class satisfies both.
        /// </summary>
        TimeSpan Duration { get; }

        BitmapImage Thumbnail { get; set; }

        String VideoCodec { get; }

        Double AspectRatio { get; }

        VideoScanType ScanType { get; }

        BitrateMode VideoBitRateMode { get; }

        Int32 VideoBitRate { get; }

        Int32 VideoMaxBitRate { get; }
    }
}

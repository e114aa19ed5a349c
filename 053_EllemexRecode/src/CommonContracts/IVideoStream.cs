using System;

namespace Ellemex.Recode.CommonContracts
{
    public interface IVideoStream : IItem
    {
        int BitRate { get; }

        double FrameRate { get; }

        Resolution VideoResolution { get; }

        string Codec { get; }

        VideoScanType ScanType { get; }

        double AspectRatio { get; }
    }
}

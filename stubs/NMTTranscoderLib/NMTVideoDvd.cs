// Stand-in for the NMT transcoder COM library: a video DVD opened from a drive or folder.
using System;

namespace NMTTranscoderLib
{
    public interface NMTVideoDvd
    {
        /// <summary>Opens the DVD in a drive or folder (the folder holding VIDEO_TS, or VIDEO_TS itself).</summary>
        void OpenVideoDvd(string path);
        /// <summary>The folder holding VIDEO_TS of the DVD opened.</summary>
        string VideoDvdPath { get; }
    }
}

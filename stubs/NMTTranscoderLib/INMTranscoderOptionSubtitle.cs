// Stand-in for the NMT transcoder COM library: option: subtitles.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderOptionSubtitle
    {
        bool Enabled { get; set; }

        void AddEmbeddedSubtitle(uint index, string subtitlePath, string tag, long beginTime, long endTime, int delay, double fromFramerate, double toFramerate);

        void SetForcedSubtitle(string subtitlePath, long beginTime, long endTime, int delay, double fromFramerate, double toFramerate);

        void GetOutputMode(ref uint outputMode);

        void SetOutputMode(uint outputMode);
    }
}

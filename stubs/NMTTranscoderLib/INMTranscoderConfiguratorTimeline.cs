// Stand-in for the NMT transcoder COM library: a timeline source configurator.
using System;

namespace NMTTranscoderLib
{
    public interface INMTranscoderConfiguratorTimeline
    {
        void PutEnableRotation(bool enable);

        /// <summary>
        /// Adds a timeline (an NEE timeline) as a new item of the transcoder; it is written to one output file.
        /// </summary>
        void AddTimeline(object timeline);
    }
}

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// The video stream of a Blu-ray title.
    /// </summary>
    internal class PttBdVideoStream : PttDvdVideoStream
    {
        public PttBdVideoStream(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous)
            : base(configurator, parent, previous)
        {
        }
    }
}

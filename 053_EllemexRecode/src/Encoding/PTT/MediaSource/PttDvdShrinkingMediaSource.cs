using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT.MediaSource
{
    /// <summary>
    /// A video DVD read for copying onto another DVD (the DVD-to-DVD transcoder, which shrinks the
    /// titles to fit the disc).
    /// </summary>
    public class PttDvdShrinkingMediaSource : PttDvdMediaSource
    {
        public PttDvdShrinkingMediaSource(NMTVideoDvd videoDvd, INMTranscoder transcoder, INMTranscoderItemConfigurator config, string sourcePath)
            : base(videoDvd, transcoder, config, sourcePath)
        {
        }
    }
}

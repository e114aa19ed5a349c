using System.Drawing;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Root of the tree for one Blu-ray source (a disc or a folder holding BDMV). It keeps the
    /// engine's disc object, which gives each title's stream file.
    /// </summary>
    public class PttBdMediaSource : PttDvdMediaSource
    {
        public PttBdMediaSource(NMTVideoBD videoBD, INMTranscoder transcoder, INMTranscoderItemConfigurator config, string sourcePath)
            : base(null, transcoder, config, sourcePath)
        {
            VideoBD = videoBD;
        }

        public NMTVideoBD VideoBD { get; private set; }

        /// <summary>
        /// The disc's picture; null when the disc has none.
        /// </summary>
        public Bitmap Thumbnail { get; set; }
    }
}

using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Cuts the streams of a title down to what the output can hold: the selected streams past
    /// the limit are deselected, in stream order (the first ones stay).
    /// </summary>
    public static class DvdHelper
    {
        public static void RemoveAudiostreamsAutomatically(IItem title, int maxCount)
        {
            foreach (IItem stream in title.Descendants().OfType<IAudioStream>().Where(s => s.Enabled).Skip(maxCount).ToList())
            {
                stream.Enabled = false;
            }
        }

        /// <summary>
        /// With <paramref name="onlyEmbedded"/>, only subtitles written into the output (output
        /// mode Auto, or no mode to choose) count and are deselected; exported ones stay.
        /// </summary>
        public static void RemoveSubtitlesAutomatically(IItem title, int maxCount, bool onlyEmbedded)
        {
            var streams = title.Descendants().OfType<ISubtitleStream>()
                .Where(s => s.Enabled && (!onlyEmbedded || !s.IsSubtitleOutputModeSupported || s.SubtitleOutputMode == SubtitleOutputMode.Auto));
            foreach (IItem stream in streams.Skip(maxCount).ToList())
            {
                stream.Enabled = false;
            }
        }
    }
}

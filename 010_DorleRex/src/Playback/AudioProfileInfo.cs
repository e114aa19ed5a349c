/*
 * Holds supported audio bitrates; the constructor starts the list empty, never null.
 */
using System.Collections.Generic;

namespace DorleRex.Playback
{
    public class AudioProfileInfo
    {
        public List<int> SupportedBitrate { get; set; }

        public AudioProfileInfo()
        {
            SupportedBitrate = new List<int>();
        }

    }
}

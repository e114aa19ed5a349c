using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// The titles of a media source and the settings handed to its streams.
    /// </summary>
    public static class MediaSourceExtensions
    {
        /// <summary>
        /// The titles (stream containers) of the source, in tree order; disabled ones only with
        /// <paramref name="includeDisabled"/>.
        /// </summary>
        public static IEnumerable<IItem> MediaTitles(this IMediaSource mediaSource, bool includeDisabled = false)
        {
            return mediaSource.Descendants().Where(item => item is IStreamContainer && (includeDisabled || item.Enabled));
        }

        /// <summary>
        /// Numbers the streams of each kind among the items from 0, in order.
        /// </summary>
        public static void ReindexStreams(this IEnumerable<IItem> items)
        {
            int video = 0, audio = 0, subtitle = 0;
            foreach (IItem item in items.ToList())
            {
                if (item is IVideoStream)
                {
                    item.Index = video++;
                }
                else if (item is IAudioStream)
                {
                    item.Index = audio++;
                }
                else if (item is ISubtitleStream)
                {
                    item.Index = subtitle++;
                }
            }
        }

        /// <summary>
        /// Gives each audio stream the profile's audio settings. Without <paramref name="overwrite"/>,
        /// a stream that has its own settings keeps them; one whose codec is undefined takes the profile's.
        /// </summary>
        public static void SetDefaultAudioAttributes(this IMediaSource mediaSource, RecodeBaseProfile baseProfile, bool overwrite = true)
        {
            if (mediaSource == null || baseProfile == null)
            {
                return;
            }
            foreach (IAudioStreamWithProfile stream in mediaSource.Descendants().OfType<IAudioStreamWithProfile>())
            {
                if (stream.AudioAttributes != null && !overwrite && stream.AudioAttributes.AudioFormatID.ID != AudioEncoding.Undefined)
                {
                    continue;
                }
                var attributes = new ProfileAudioAttributes();
                attributes.CopyFrom(baseProfile.Audio);
                stream.AudioAttributes = attributes;
            }
        }
    }
}

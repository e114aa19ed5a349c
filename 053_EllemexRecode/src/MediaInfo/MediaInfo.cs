using System;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.MediaInfo
{
    /// <summary>
    /// Information about a media source that is shown to the user. The derived classes fill the
    /// stream and file values; GetPropertyValues takes the title and the duration from the source.
    /// </summary>
    public abstract class MediaInfo : IMediaInfo
    {
        protected MediaInfo(IMediaSource mediaSource)
        {
            MediaSource = mediaSource;
        }

        public IMediaSource MediaSource { get; private set; }

        public string Title { get; protected set; }

        public int AudioChannels { get; protected set; }

        public BitrateMode AudioBitRateMode { get; protected set; }

        public int AudioBitRate { get; protected set; }

        public int AudioMaxBitRate { get; protected set; }

        public int AudioSampleRate { get; protected set; }

        public string AudioCodec { get; protected set; }

        public string FileName { get; protected set; }

        public string FolderPath { get; protected set; }

        public long FileSize { get; protected set; }

        public DateTime LastModified { get; protected set; }

        public TimeSpan Duration { get; protected set; }

        /// <summary>
        /// Takes the title from the source's name (the file name when it has none) and the duration
        /// from its main title.
        /// </summary>
        protected void GetPropertyValues()
        {
            Title = string.IsNullOrEmpty(MediaSource.Name) ? FileName : MediaSource.Name;
            if (MediaSource.MainTitle != null)
                Duration = TimeSpan.FromMilliseconds(MediaSource.MainTitle.Duration);
        }
    }
}

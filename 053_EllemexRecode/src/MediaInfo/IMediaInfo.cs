/*
 * Read-only media properties shared by audio and video: title, audio stream details, source, file
 * location, size, duration and modification time.
 */
using System;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.MediaInfo
{
    /// <summary>
    /// General media info
    /// </summary>
    public interface IMediaInfo
    {
        String Title { get; }

        Int32 AudioChannels { get; }

        BitrateMode AudioBitRateMode { get; }

        int AudioBitRate { get; }

        int AudioMaxBitRate { get; }

        Int32 AudioSampleRate { get; }

        String AudioCodec { get; }

        IMediaSource MediaSource { get; }

        String FileName { get; }

        String FolderPath { get; }

        /// <summary>
        /// Int64 holds sizes beyond the Int32 limit of 2,147,483,647 bytes.
        /// </summary>
        Int64 FileSize { get; }

        TimeSpan Duration { get; }

        System.DateTime LastModified { get; }
    }
}

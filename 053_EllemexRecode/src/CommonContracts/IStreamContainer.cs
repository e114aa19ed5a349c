using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// A title that holds video, audio and subtitle streams.
    /// </summary>
    public interface IStreamContainer : IMediaItem
    {
        IEnumerable<IVideoStream> VideoStreams { get; }

        IEnumerable<IAudioStream> AudioStreams { get; }

        IEnumerable<ISubtitleStream> SubtitleStreams { get; }
    }
}

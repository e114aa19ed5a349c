using System;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// The root of an imported source (file, DVD, Blu-ray): its titles, size and encoder setup.
    /// </summary>
    public interface IMediaSource : IItem, IDisposable
    {
        Uri Uri { get; }

        MediaSourceType SourceType { get; }

        IStreamContainer MainTitle { get; }

        long Duration { get; }

        long CompressedSize { get; }

        bool IsAudioOnly { get; set; }

        void UpdateEstimatedSize();

        void SetEncoderProfile(IEncoderContainer encoderContainer);
    }
}

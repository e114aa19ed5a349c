using System;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.CommonContracts
{
    public interface IAudioStream : IItem
    {
        int BitRate { get; }

        int Channels { get; }

        int SampleRate { get; }

        AudioEncoding Format { get; }

        int InternalIndex { get; }

        long Duration { get; }
    }
}

// Stand-in for MixerLibrary's CoreAudio.CLSCTX (the COM class context of an activation).
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;

    [Flags]
    public enum CLSCTX
    {
        CLSCTX_INPROC_SERVER = 0x1
    }
}

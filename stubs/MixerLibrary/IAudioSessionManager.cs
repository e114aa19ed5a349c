// Stand-in for MixerLibrary's CoreAudio.IAudioSessionManager (Windows Core Audio): the audio sessions of
// an endpoint. The method before GetSimpleAudioVolume is declared to keep the interface's slot order.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("BFA971F1-4D5E-40BB-935E-967039BFBEE4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAudioSessionManager
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetAudioSessionControl([MarshalAs(UnmanagedType.LPArray)] Guid[] audioSessionGuid, uint streamFlags);

        ISimpleAudioVolume GetSimpleAudioVolume([MarshalAs(UnmanagedType.LPArray)] Guid[] audioSessionGuid, uint streamFlags);
    }
}

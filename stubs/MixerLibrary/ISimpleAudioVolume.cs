// Stand-in for MixerLibrary's CoreAudio.ISimpleAudioVolume (Windows Core Audio): the volume and mute of
// an audio session. The methods before SetMute are declared to keep the interface's slot order.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("87CE5498-68D6-44E5-9215-6DA47EF883D8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISimpleAudioVolume
    {
        void SetMasterVolume(float level, [MarshalAs(UnmanagedType.LPArray)] Guid[] eventContext);

        float GetMasterVolume();

        void SetMute([MarshalAs(UnmanagedType.Bool)] bool mute, [MarshalAs(UnmanagedType.LPArray)] Guid[] eventContext);
    }
}

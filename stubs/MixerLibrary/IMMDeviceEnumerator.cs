// Stand-in for MixerLibrary's CoreAudio.IMMDeviceEnumerator (Windows Core Audio): finds audio endpoints.
// The method before GetDefaultAudioEndpoint is declared to keep the interface's slot order.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("A95664D2-9614-4F35-A746-DE8DB63617E6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMMDeviceEnumerator
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object EnumAudioEndpoints(Dataflow dataFlow, uint stateMask);

        IMMDevice GetDefaultAudioEndpoint(Dataflow dataFlow, Role role);
    }
}

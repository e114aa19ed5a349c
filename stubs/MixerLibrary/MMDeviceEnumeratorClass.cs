// Stand-in for MixerLibrary's CoreAudio.MMDeviceEnumeratorClass (the Windows Core Audio device
// enumerator, a COM class): creating it activates the system's enumerator.
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("BCDE0395-E52F-467C-8E3D-C4579291692E")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MMDeviceEnumeratorClass : IMMDeviceEnumerator
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object EnumAudioEndpoints(Dataflow dataFlow, uint stateMask);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern IMMDevice GetDefaultAudioEndpoint(Dataflow dataFlow, Role role);
    }
}

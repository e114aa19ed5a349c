// Stand-in for MixerLibrary's CoreAudio.IMMDevice (Windows Core Audio): an audio endpoint, which
// activates its interfaces (e.g. the session manager).
namespace Elnolin.Features.Playback.MixerLibrary.CoreAudio
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("D666063F-1587-4E43-81F1-B948E807363F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMMDevice
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Activate(ref Guid iid, CLSCTX clsCtx, IntPtr activationParams);
    }
}

/*
 * Lists Direct3D 9 presentation flag bits as unsigned values. They combine with | and go into the
 * uint Flags field of D3DPRESENT_PARAMETERS after a cast.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DPRESENTFLAG values (d3d9types.h).
    /// </summary>
    [Flags]
    public enum D3DPRESENTFLAG : uint
    {
        D3DPRESENTFLAG_LOCKABLE_BACKBUFFER = 0x00000001,
        D3DPRESENTFLAG_DISCARD_DEPTHSTENCIL = 0x00000002,
        D3DPRESENTFLAG_DEVICECLIP = 0x00000004,
        D3DPRESENTFLAG_VIDEO = 0x00000010
    }
}

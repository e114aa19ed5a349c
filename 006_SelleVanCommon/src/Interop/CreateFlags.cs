/*
 * Lists Direct3D 9 device creation behaviour flags, which combine with |. IDirect3D9.CreateDevice
 * takes them as BehaviorFlags, so each value must match its native bit.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DCREATE behaviour flags (d3d9.h).
    /// </summary>
    [Flags]
    public enum CreateFlags
    {
        D3DCREATE_FPU_PRESERVE = 0x00000002,
        D3DCREATE_MULTITHREADED = 0x00000004,
        D3DCREATE_PUREDEVICE = 0x00000010,
        D3DCREATE_SOFTWARE_VERTEXPROCESSING = 0x00000020,
        D3DCREATE_HARDWARE_VERTEXPROCESSING = 0x00000040,
        D3DCREATE_MIXED_VERTEXPROCESSING = 0x00000080
    }
}
